/*
 * The result panel of a gacha draw: an icon and the name of each item won, from the inventory
 * the gacha screen hands over. Its back button returns to the choice panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGachaResult : MonoBehaviour
{
	public UIGrid _grid;
	public GameObject _itemPrefab;
	public UILabel _itemNames;
	public UIButtonMessage _backButton;

	List<GameObject> _items = new List<GameObject>();

	PlayerInventory _myInventory;
	public PlayerInventory MyInventory
	{
		get { return _myInventory; }
		set { _myInventory = value; }
	}

	UIGacha _myUIGacha;
	public UIGacha MyUIGacha
	{
		get { return _myUIGacha; }
		set { _myUIGacha = value; }
	}

	GachaItem _myGachaItem;
	public GachaItem MyGachaItem
	{
		get { return _myGachaItem; }
		set { _myGachaItem = value; }
	}

	void Awake()
	{
		_backButton.target = gameObject;
		_backButton.functionName = "OnBack";
	}

	public void OnEnter()
	{
		OnClose();
		string names = string.Empty;
		foreach (ItemInventory item in _myInventory._inventory)
		{
			GameObject go = NGUITools.AddChild(_grid.gameObject, _itemPrefab, true);
			UIGachaItemHandle handle = go.GetComponent<UIGachaItemHandle>();
			UIUtils.LoadTexture(handle._icon, item.ItemData);
			_items.Add(go);
			names += (names.Length > 0 ? "\n" : string.Empty) + Utils.GetRoleDependentString(item.ItemData._nameIds) + " x" + item._amount;
		}
		_itemNames.text = names;
		_grid.Reposition();
	}

	public void OnClose()
	{
		foreach (GameObject go in _items)
		{
			UIUtils.UnloadTexture(go.GetComponent<UIGachaItemHandle>()._icon);
			NGUITools.Destroy(go);
		}
		_items.Clear();
	}

	void OnBack()
	{
		SoundManager.Instance.PlaySoundEffect("button_cancel");
		_myUIGacha.BackFromResult();
	}
}
