/*
 * Each frame, shows an icon and a localized full label while the current player's inventory is
 * full, and hides both when it isn't or no player info manager exists.
 */
using UnityEngine;

public class CheckIcon : MonoBehaviour {

	public GameObject _icon;
	public GameObject _text;
	UILabel _label;

	// Use this for initialization
	void Start () {
		_label = _text.GetComponent<UILabel> ();
	}
	
	// Update is called once per frame
	void Update () {

		bool full = (PlayerInfoManager.Singleton != null) && PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.IsInventoryFull();
		if (full) {
			_label.text = Localization.instance.Get("IDS_FULL");
			_icon.SetActive (full);
			_text.SetActive (full);
		} else {
			_icon.SetActive (full);
			_text.SetActive (full);
		}
	}
	

}
