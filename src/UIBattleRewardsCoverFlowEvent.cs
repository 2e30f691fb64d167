/*
 * Builds the battle-reward carousel from the loot dictionary. Initialize sizes the flow to the
 * loot count, then LoadImages builds one parent object per loot entry and passes control to the
 * base class. Each parent holds an icon, a rarity backdrop, an optional marker and a count label.
 * MoveSlider then tweens every entry toward its slot around the selected index. Entries in photos
 * and the indices stored in their handlers follow the same enumeration order, so the two must stay
 * aligned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBattleRewardsCoverFlowEvent : NGUICoverFlow {
	public GameObject _itemPrefab;
	public string[] _itemBgSprites;
	public string[] _consumableBgSprites;
	public Shader _transparentShader;

	public override void Initialize() {
		// MoveSlider loops over photosCount entries of photos, so this value must equal the number
		// of objects LoadImages adds.
		photosCount = BattleSummary.Instance.GetLootInfos().Count;
		base.Initialize();
	}

	public override void Clear() {
		foreach(Transform child in transform) {
			GameObject.Destroy(child.gameObject);
		}
		base.Clear();
	}

	/// <summary>
	/// Returns the bundled texture, or a default icon from EquipmentAssembler when the first load
	/// yields null; the result is null if both loads fail.
	/// </summary>
	public static Texture2D LoadTexture(string path) {
		int curIndex = PlayerInfoManager.Singleton.AccountProfile._curRole;
		Texture2D texture = Zenmetor.AssetBundles.AssetBundles.Load(path) as Texture2D;
		if(texture == null) {
			string defaultPath = EquipmentAssembler.Singleton.GetDefaultIcons(path);
			if(defaultPath != null) {
				texture = Zenmetor.AssetBundles.AssetBundles.Load(defaultPath, typeof(Texture2D)) as Texture2D;
			}
		}
		return texture;
	}

	protected override void LoadImages() {
		int count = 0;
		// count tracks the position of each key in this enumeration and becomes both the handler
		// index and the index in photos.
		foreach(object itemId in (IEnumerable)BattleSummary.Instance.GetLootInfos().Keys) {
			GameObject child = new GameObject("Item");

			ItemData item = DataManager.Instance.ItemDataManager.GetItemData(itemId.ToString());
			string path1 = item.GetIconPath(PlayerInfoManager.Singleton.AccountProfile._curRole);
			Texture texture = LoadTexture(path1);

			GameObject mainChild = GameObject.CreatePrimitive(PrimitiveType.Cube);
			mainChild.renderer.material.mainTexture = texture;
			mainChild.renderer.material.shader = _transparentShader;
			mainChild.transform.parent = child.transform;
			mainChild.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			mainChild.transform.localPosition = new Vector3(0, 1, 0);

			// _rareLevel indexes both backdrop arrays directly, so each array needs an entry for
			// every rarity level; types that cannot evolve use the consumable backdrop.
			string path2 = _itemBgSprites[item._rareLevel];
			if(!UIUtils.IsCanEvolution(item._type)) {
				path2 = _consumableBgSprites[item._rareLevel];
			}
			Texture bgTexture = Zenmetor.AssetBundles.AssetBundles.Load(path2) as Texture;
			GameObject bgChild = GameObject.CreatePrimitive(PrimitiveType.Cube);
			bgChild.renderer.material.mainTexture = bgTexture;
			bgChild.renderer.material.shader = _transparentShader;
			bgChild.transform.parent = child.transform;

			// The collider sits on the backdrop so taps reach the UIRewardItemHandler attached
			// below.
			BoxCollider col = bgChild.AddComponent<BoxCollider>();
			col.center = new Vector3(0, 2, 0);

			UIRewardItemHandler handler = bgChild.AddComponent<UIRewardItemHandler>();
			handler._coverFlow = this;
			handler._itemIndex = count;

			// The marker is added only while the battle is unfinished and sits 0.1 further along z
			// than the icon.
			if(!BattleSummary.Instance.IsFinish) {
				Texture texture1 = LoadTexture("Assets/UI/bundle/Shop/exclamationmark_red.png");
			
				GameObject child1 = GameObject.CreatePrimitive(PrimitiveType.Cube);
				child1.renderer.material.mainTexture = texture1;
				child1.renderer.material.shader = _transparentShader;
				child1.transform.parent = child.transform;
				child1.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				child1.transform.localPosition = new Vector3(0, 1, 0.1f);
			}

			photos.Add(child);
			NGUITools.SetLayer(child, gameObject.layer);
			child.transform.eulerAngles = new Vector3(-90, 0, 0);
			child.transform.localScale = new Vector3(0.5f, 0.5f, -0.5f);
			child.transform.localPosition = new Vector3(0, 0, 0);
			child.transform.parent = gameObject.transform;

			GameObject itemObj = Instantiate(_itemPrefab) as GameObject;
			itemObj.transform.parent = child.transform;
			UILabel lbl = itemObj.GetComponentInChildren<UILabel>();
			// The label shows the looted quantity, e.g. a value of 3 becomes "x3".
			lbl.text = "x" + BattleSummary.Instance.GetLootInfos()[itemId].ToString();
			count ++;
		}

		base.LoadImages();
	}

	protected override void OnCoverFlowed(int index) {
		base.OnCoverFlowed(index);
	}

	public override void MoveSlider(int id) {
		// Reselecting the current item starts no tweens.
		if(currentIndex == id) {
			return;
		}

		currentIndex = id;   
		OnCoverFlowed(currentIndex);

		// move the photos
		for(int i = 0; i < photosCount; i ++) {
			float tx = transform.position.x;
			float tz = transform.position.z;
			float degY = 0;

			int count = 4;
			// Offsets are clamped to four slots, e.g. with id 2 the item at i 9 gets index 4,
			// sharing x with the item at i 6 but pushed 10 further in z.
			int index = Mathf.Clamp(i - id, -count, count);
			tx += MARGIN_X * index;

			// left
			if(i < id) { 
				tx -= ITEM_W * 0.2f;
				// Side items take an absolute depth of three quarters of ITEM_W, not one relative
				// to this transform.
				tz = ITEM_W * 3 / 4;
				degY = -30;
			// right
			} else if(i > id) { 
				tx += ITEM_W * 0.2f;
				tz = ITEM_W * 3 / 4;
				degY = 30;
			// middle
			} else {
				tx = tx;
				tz = 0;
				degY = 0;
			}

			if(Mathf.Abs(i - id) > count) {
				tz += 10;
			}

			GameObject o = photos[i];
			float ty = o.transform.position.y;

			Vector3 eularAngles = o.transform.eulerAngles;

			// Each move and rotation tween runs for one second, keeping the item's current height.
			iTween.MoveTo(o, new Vector3(tx, ty, tz), 1.0f);
			iTween.RotateTo(o, new Vector3(eularAngles.x, degY, eularAngles.z), 1.0f);                       
		}

   }
}
