/*
 * Shows one item's stats in either an item-details panel or an item-set panel, which occupy the
 * same on-screen spot. Init must run first because it builds the observed item and caches both
 * panel components. The show and click handlers set the panel type, then a coroutine activates the
 * matching panel, guarded by a shared animation flag, and passes the observed item to that panel's
 * Show.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ItemDetailsPanel : MonoBehaviour
{
    public enum INFO_PANEL_TYPE
    {
        ITEM_DETAILS, 
        ITEM_SET_DETAILS, 
    };

	public GameObject detailsPanelObj;
	public GameObject setDetailsPanelObj; 


	UIInventoryDetail _itemDetails;
	UIInventoryItemSetDetail _setDetails;

	ItemInventory _observedItem;
	ItemInventory _comparedItem; 

	INFO_PANEL_TYPE _infoPanelType;

	bool _isInMoveAniamtion;


	/// <summary>
	/// Builds a fresh, unowned copy of the item: no inventory slot (-1), not new, and fusion,
	/// evolution, XP and socket state all zero, so the panels show base stats only.
	/// </summary>
	public void Init(string id)
	{
		_observedItem = new ItemInventory (id, 0);

		_observedItem._inventoryPos = -1;
		_observedItem._isNew = false;
		_observedItem._fusionLevel = 0;
		_observedItem._evolutionLevel = 0;
		_observedItem._fusionXp = 0;
		_observedItem._socketState = 0;
        ItemData data = DataManager.Instance.ItemDataManager.GetItemData(id);
		// Fills the copy's attribute list from the static item data.
		PlayerProfile.CreateAttribute (data, _observedItem._equipAttList);
		

		_itemDetails = detailsPanelObj.GetComponent <UIInventoryDetail> (); 
		_setDetails = setDetailsPanelObj.GetComponent <UIInventoryItemSetDetail> (); 
	}

	/// <summary>
	/// Slides the currently visible panel up to y 550 over half a second, waits for that tween to
	/// finish, then slides the requested panel down from y 550 to y -24.
	/// </summary>
	IEnumerator DoMoveEffectItemInfo(INFO_PANEL_TYPE panelType )
	{
		Vector3 inScreen = new Vector3 ( -74, -24, -11);
		Vector3 outScreen  = new Vector3 ( -74, 550, -11); 
		float time=.5f  ;

		if ( panelType == INFO_PANEL_TYPE.ITEM_DETAILS)
		{
			TweenMoveEffect (setDetailsPanelObj, time, inScreen, outScreen, UITweener.Method.EaseOut);
			yield return new WaitForSeconds (time);
			TweenMoveEffect (detailsPanelObj, time, outScreen, inScreen, UITweener.Method.EaseOut);
		}
		else
		{
			TweenMoveEffect (detailsPanelObj, time, inScreen, outScreen, UITweener.Method.EaseOut);
			yield return new WaitForSeconds (time);
			TweenMoveEffect (setDetailsPanelObj, time, outScreen, inScreen, UITweener.Method.EaseOut);
		}

		yield break;
	}

	public void TweenMoveEffect(GameObject go, float time, Vector3 from, Vector3 to, UITweener.Method method)
	{
		// If the panel is already at the target, the tween is skipped, so a repeated request does
		// not snap the panel back to its start point.
		if (go.transform.localPosition == to)
				return;

		go.transform.localPosition = from;
		TweenPosition tw = TweenPosition.Begin (go, time, to);
		tw.method = method;
	}

	/// <summary>
	/// Puts both panels back at the on-screen spot but hidden, and resets the type so the next show
	/// defaults to item details.
	/// </summary>
	public void ResetItemInfoPanel()
	{
        _infoPanelType = INFO_PANEL_TYPE.ITEM_DETAILS;
		Vector3 inScreen = new Vector3 ( -74, -24, -11);
		Vector3 outScreen  = new Vector3 ( -74, 550, -11); 

		detailsPanelObj.transform.localPosition = inScreen;
		setDetailsPanelObj.transform.localPosition = inScreen; 

		detailsPanelObj.SetActive(false);
		setDetailsPanelObj.SetActive(false);    
	}
	
	void DoShowItemInfo(INFO_PANEL_TYPE panelType)
	{
		StartCoroutine(ShowItemInfo(panelType));
	}



    
 


	/// <summary>
	/// Waits one frame at a time until no other show is in progress, then activates exactly one of
	/// the two panels.
	/// </summary>
	IEnumerator ShowItemInfo(INFO_PANEL_TYPE panelType)
	{
		while (true)
		{
			if (!_isInMoveAniamtion) break;
			yield return  null; 
		}

		_isInMoveAniamtion = true;

		if (panelType == INFO_PANEL_TYPE.ITEM_DETAILS)
		{
            detailsPanelObj.SetActive(true);
			setDetailsPanelObj.	SetActive(false);    
		}
		else
		{
            detailsPanelObj.SetActive(false);
			setDetailsPanelObj.    SetActive(true);    
		}

		_isInMoveAniamtion = false;
	}

	public void OnShowDetail()
	{


		DoShowItemInfo(_infoPanelType);
		_itemDetails.Show(_observedItem);

	 }

    public void ShowItemDetails(string itemid)
    {
        // Init runs even while the flag is set, so the observed item is replaced even when showing
        // is skipped.
        Init(itemid);
        if (!_isInMoveAniamtion)
        {
		
            _infoPanelType = INFO_PANEL_TYPE.ITEM_DETAILS;
            OnShowDetail();
        }
        
    }

    public void HideItemDetails()
    {
        ResetItemInfoPanel();
        
    }

    public void OnClickItemSetInfoButton()
    {
        if (!_isInMoveAniamtion)
        {
            _infoPanelType = INFO_PANEL_TYPE.ITEM_SET_DETAILS;
            // The set panel receives the same base copy built by Init.
            DoShowItemInfo(_infoPanelType);
            _setDetails.Show(_observedItem);
        }
    }

    public void OnClickPreviewButton()
    {
        if (!_isInMoveAniamtion)
        {
            
            _infoPanelType = INFO_PANEL_TYPE.ITEM_DETAILS;
            DoShowItemInfo(_infoPanelType);
        }
    }


}
