/*
 * Tapping the item slides the cover-flow carousel to _itemIndex, which Awake resets to 0 until
 * something sets it.
 */
using UnityEngine;

public class UIRewardItemHandler : MonoBehaviour
{

	public NGUICoverFlow _coverFlow;
	public int _itemIndex;

	void Awake()
	{
		_itemIndex = 0;
	}


	void Start ()
	{
	
	}
	
	void OnClick()
	{
		_coverFlow.MoveSlider(this._itemIndex);
	}
}
