/*
 * Drives a panel that sockets a rune into one inventory item: the "base" widgets show the item as
 * it is, the "result" widgets preview it with the chosen rune, and the cost, server request and
 * animation are handled here. Enter stores the item and resets the panel, ShowItem fills both
 * sides, and Ready accepts the rune selection and refreshes the preview and cost.
 * OnClickAddRuneButton checks the player's soft currency, stores the request fields and registers
 * the sender with ConnectManager, then starts animation step 1 at once. Step 1 loops on
 * _isInsertingRune, which the success response clears, while a refused response stops all
 * coroutines and calls Reset. _insertRuneList, _isInsertingRune and the _send_ fields are the
 * state these paths share.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using zenmetor.Telbeto;
using Zenmetor.AssetBundles;
using Zenmetor.Utils;

public class UIInsertRune : MonoBehaviour
{
    #region exported properties

    /// <summary>
    /// Base widgets show the item before insertion; SetBaseObjectStatus hides them all together and
    /// shows baseItemMask instead.
    /// </summary>
    public UITexture baseIcon;
    public UISprite baseIconBG;
    public UISprite baseIconBorder;
    public UISprite baseRuneBorder;
    public UITexture baseRuneIcon;
    public UILabel baseName;
    public UILabel baseAttribute1;
    public UILabel baseAttribute2;
    public UILabel baseAttribute3;
    public UILabel baseAttribute4;
    public UITexture baseAttributeRuneIcon;
    public GameObject baseItemMask;
    public GameObject baseBlinkingStar;

    /// <summary>
    /// Result widgets show the preview with the selected rune; SetResultObjectStatus(false) tints
    /// resultIcon to 0.2 grey and shows resultItemMask.
    /// </summary>
    public UITexture resultIcon;
    public UISprite resultIconBG;
    public UISprite resultIconBorder;
    public UISprite resultRuneBorder;
    public UITexture resultRuneIcon;
    public UILabel resultName;
    public UILabel resultAttribute1;
    public UILabel resultAttribute2;
    public UILabel resultAttribute3;
    public UILabel resultAttribute4;
    public UITexture resultAttributeRuneIcon;
    public GameObject resultItemMask;
    public GameObject resultBlinkingStar;

    public TweenAlpha whiteBoardTweener;
    public UILabel coinsNeeded;
    /// <summary>
    /// runeEffects play during step 1 while the server answer is awaited, completeItemEffects after
    /// the flying rune lands; Reset deactivates both sets.
    /// </summary>
    public GameObject[] runeEffects;
    public GameObject[] completeItemEffects;
    public UIImageButton buttonBack;
    public UIImageButton buttonAddRune;

    /// <summary>
    /// The select-rune button is dimmed and its collider turned off during insertion; Reset turns
    /// them back on.
    /// </summary>
    public GameObject _blackMaskAll;
    public UITexture _selectedRuneIcon;
    public GameObject _selectRuneButton;
    #endregion
    #region private members

    private UIInventory _uiInventory;
    private UIInventoryItem _currentItem;
    /// <summary>
    /// Indexed by the item's DisplayRareLevel; filled by Enter, so Enter must run before ShowItem
    /// reads it.
    /// </summary>
    private Color[] _nameColors;
    /// <summary>
    /// True from PreSendInsertRuneRequest until a success response or Reset; it blocks repeated add
    /// clicks and keeps animation step 1 looping.
    /// </summary>
    private bool _isInsertingRune;
    /// <summary>
    /// Kept in fields because ConnectManager invokes the argument-free DoSendInsertRuneRequest,
    /// which reads them back to build the request.
    /// </summary>
    private int _send_inventoryPos;
    private string _send_runeId;
    
    #endregion
    /// <summary>
    /// Holds the chosen rune; Ready keeps it at zero or one entry, and every reader uses index 0.
    /// </summary>
    private List<UIInventoryItem> _insertRuneList = new List<UIInventoryItem>();
    /// <summary>
    /// Static, so one flag serves all instances: any code may set it, and the next Update of an
    /// instance refreshes the coin label and clears it.
    /// </summary>
    public static bool isNeedUpdateSCLabel = false;

    #region properties

    public UIInventory UIInventory
    {
        get
        {
            return _uiInventory;
        }
        set
        {
            _uiInventory = value;
        }
        
    }

    public UIInventoryItem CurrentItem
    {
        get
        {
            return _currentItem;
        }
    }
    #endregion

    #region public methods

    void Update()
    {
        if(isNeedUpdateSCLabel)
        {
            isNeedUpdateSCLabel = false;
            UpdateCoinsLabel(); 
        }
    }
    
    /// <summary>
    /// Destroys the glow clones made by UpdateItemPropertiesDisplayResultPanel so they do not
    /// outlive the panel.
    /// </summary>
    void OnDisable()
    {
        ResetLightRuneAtt();
    }

    public void OnClickBackButton()
    {
		// Back is ignored while the inventory is moving out.
		if(UIInventory._isMovingOut)
			return;
        UIInventory.OnEnterPreviewFromFusionOrInsertRune();
    }

    public void OnClickSelectRuneButton()
    {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        UIInventory.OnEnterFusionOrInsertRuneSelect(UIInventory.STATE.RUNE);
    }
    
    /// <summary>
    /// Cost is floor(evolution socketing cost × rune socketing cost); with 120 and 1.5 that is 180.
    /// Nothing happens when no rune is selected or while a request is still being answered.
    /// </summary>
    private void OnClickAddRuneButton()
    {
        if(_insertRuneList.Count > 0 && !_isInsertingRune)
        {
            EvolutionData curEvolutionData = DataManager.Instance.GetEvolutionData(_insertRuneList[0].ObservedItem);
            RuneData curRuneData = _insertRuneList[0].ObservedItem.ItemRuneData;
            int coinNeeded = Mathf.FloorToInt(curEvolutionData._socketingSc * curRuneData._socketingSc);
            // Cost is an integer after flooring, so with a cost of 180 a balance of exactly 180 is
            // enough.
            bool isEnough = PlayerInfoManager.Singleton._accountProfile.SoftCurrency >= coinNeeded;

            if(isEnough)
            {
                var itemInventory = _insertRuneList[0].ObservedItem;          
                // Sends the target item's inventory position and the rune's item data id.
                PreSendInsertRuneRequest(_currentItem.ObservedItem._inventoryPos, itemInventory._itemDataId);
                // The animation starts before any answer; step 1 holds until the response clears
                // _isInsertingRune.
                StartCoroutine(DoInsertRuneAnimationStep1());
            }
            else
            {
                // With too few coins an OK/Cancel box is shown; SCMessageBoxCallBack handles the
                // choice.
                UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_SC_NOT_ENOUGH_TIP"), 
                    string.Empty, 
                    MB_TYPE.MB_OKCANCEL, 
                    SCMessageBoxCallBack, 
                    true);
            }
        }
    }

    private void SCMessageBoxCallBack(ID_BUTTON buttonID)
    {
        // Only OK opens the coin purchase flow; every other button does nothing.
        switch(buttonID)
        {
            case ID_BUTTON.ID_OK:
                // After a purchase the coin label is rebuilt so its red tag can drop once the
                // balance covers the cost.
                UIInventory.OnScButton(new UIStoreGold.OnIAPFinish(BuyCallback));
            break;
            default:
            break;
        }
    }

    private void BuyCallback()
    {
        UpdateCoinsLabel();    
    }

    #endregion

    #region generate server request

    public void PreSendInsertRuneRequest(int inventoryPos, string runeId)
    {
        _isInsertingRune = true;
        _send_inventoryPos = inventoryPos;
        _send_runeId = runeId;
        // Sending is handed to ConnectManager, which calls DoSendInsertRuneRequest; nothing is
        // sent directly from here.
        ConnectManager.Instance.RegisterHandler(DoSendInsertRuneRequest, true);
    }

    public void DoSendInsertRuneRequest()
    {
        SendInsertRuneRequest(_send_inventoryPos, _send_runeId);
    }

    public void SendInsertRuneRequest(int inventoryPos, string runeId)
    {
        // The request is a Hashtable encoded to JSON with messageType, op_type, inventoryPos and
        // itemId keys; the answer arrives in OnInsertRuneResponse.
        Hashtable data = new Hashtable();
        data.Add("messageType", "rune_socket");
        data.Add("op_type", "socket");
        data.Add("inventoryPos", inventoryPos);
        data.Add("itemId", runeId);
        string ssNext = EW3Json.jsonEncode(data);
        Utils.CustomGameServerMessage(ssNext, GameManager.Instance.CGSID, OnInsertRuneResponse);
    }

    void OnInsertRuneResponse(CustomGameServerMessageMessage cgsmm)
    {
        // Success clears _isInsertingRune and the animation goes on. A refused request stops the
        // animation and puts the panel back; an unanswered one keeps step 1 waiting for the retry.
        if (zenmetor.Telbeto.GluonResponseStatus.SUCCESS == cgsmm.response.status)
        {
            _isInsertingRune = false;
            // The ACK passes the same delegate that was registered, alongside the success flag and
            // empty error fields.
            ConnectManager.Instance.SendACK(DoSendInsertRuneRequest, true, string.Empty, string.Empty, string.Empty);
            // The payload is decoded to a Hashtable and handed to ParseCommonReward.
            Hashtable hashRet = (Hashtable)EW3Json.jsonDecode(cgsmm.response.payload.ToString());
            GameManager.Instance.ParseCommonReward(hashRet);

            // Applies the result locally first, then the item widget redraws its rune image.
            RealDoInsertRune();
            _currentItem.UpdateRuneImage();
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if(string.IsNullOrEmpty(errorCode))
            {
                // Without an error code the ACK goes out with false and the code "99999", and the
                // panel is left as it is.
                ConnectManager.Instance.SendACK(DoSendInsertRuneRequest, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                // With an error code the error is shown, inventory attributes are downloaded
                // again, and StopAllCoroutines halts whichever animation step runs before Reset
                // restores the idle panel.
                ConnectManager.Instance.SendACK(DoSendInsertRuneRequest, true,  errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);
                GluonManager.Instance.DownloadInventoryAttributes();
                StopAllCoroutines();
                Reset();
            }
        }
    }

    private void RealDoInsertRune()
    {
        // Consumes the selected items, rebuilds and refreshes the inventory list, then disables
        // the add button and clears the cost so the same rune cannot be inserted twice.
        UIInventory.UseFusionOrInsertRuneItems();
        UIInventory.UpdateScrollList(true);
        UIInventory.RefreshScrollList();     
        buttonAddRune.isEnabled = false;
        coinsNeeded.text = string.Empty;
    }
    #endregion
    #region animation

    IEnumerator DoInsertRuneAnimationStep1()
    {
        // Back and the base widgets are hidden so the panel cannot be left mid-animation; step 2
        // brings back back.
        buttonBack.gameObject.SetActive(false);
        SetBaseObjectStatus(false);

        _selectRuneButton.GetComponent<TweenAlpha>().enabled = false;
        _selectRuneButton.GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
        _selectRuneButton.collider.enabled = false;

        SoundManager.Instance.PlaySoundEffect("Evolving");

        foreach(GameObject go in runeEffects)
        {
            go.SetActive(true);
            EffectPlay(go);
        }

        // The do-while waits at least one second even if the answer already came, then checks the
        // flag once per second.
        do
        {
            yield return new WaitForSeconds(1.0f);
        }while(_isInsertingRune);

        foreach(GameObject go in runeEffects)
        {
            // Stops and clears each effect's particles while leaving the objects active.
            go.SetActive(true);
            EffectStop(go);
        }
        
        // Step 2 runs as its own coroutine, which StopAllCoroutines also ends.
        StartCoroutine(DoInsertRuneAnimationStep2());
    }

    IEnumerator DoInsertRuneAnimationStep2()
    {
        // A clone of the selected rune icon does the flying; the original is hidden right after.
        GameObject gObj = NGUITools.AddChild(gameObject, _selectedRuneIcon.gameObject, true);
        gObj.transform.localScale = _selectedRuneIcon.transform.localScale;

        // The clone is placed at resultRuneIcon's world position to read that spot in its own
        // local space as endPos, then moved back to the start.
        gObj.transform.position = resultRuneIcon.transform.position;
        Vector3 endPos = gObj.transform.localPosition;
        gObj.transform.position = _selectedRuneIcon.transform.position;

        _selectedRuneIcon.gameObject.SetActive(false);

        Vector3 startPos = gObj.transform.localPosition;
        // startPos is added to the lerp result as well: start (0,0,0), end (100,0,0) gives mid
        // (61.8,80,0); start (10,0,0), end (110,0,0) gives lerp 71.8 plus 10, so mid (81.8,80,0).
        Vector3 midPos = startPos + Vector3.Lerp(startPos, endPos, 0.618f) + Vector3.up * 80;

        float firstStepTime = 0.4f;
        // Stage one lasts 0.4 s easing out to midPos, scale 180 and 179 degrees; stage two lasts
        // 0.25 s easing in to endPos, scale 28 and 359 degrees.
        TweenPosition.Begin(gObj, firstStepTime, midPos).method = UITweener.Method.EaseOut;
        TweenScale.Begin(gObj, firstStepTime, Vector3.one * 180).method = UITweener.Method.EaseOut;
        TweenRotation.Begin(gObj, firstStepTime, Quaternion.Euler(0, 0, 180 - 1)).method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(firstStepTime);

        // Once the rune is halfway, the result widgets lose their dark tint and back returns.
        SetResultObjectStatus(true);
        buttonBack.gameObject.SetActive(true);

        float secondStepTime = 0.25f;
        TweenPosition.Begin(gObj, secondStepTime, endPos).method = UITweener.Method.EaseIn;
        TweenScale.Begin(gObj, secondStepTime, Vector3.one * 28).method = UITweener.Method.EaseIn;
        TweenRotation.Begin(gObj, secondStepTime, Quaternion.Euler(0, 0, 360 - 1)).method = UITweener.Method.EaseIn;
        yield return new WaitForSeconds(secondStepTime);

        SoundManager.Instance.StopSoundEffect("Evolving");
        SoundManager.Instance.PlaySoundEffect("Evolve_finish");

        yield return new WaitForSeconds(0.1f);
        // The clone is destroyed 0.1 s after landing, then the completion effects play; the final
        // one-second wait ends the coroutine with nothing after it.
        NGUITools.Destroy(gObj);

        foreach(GameObject go in completeItemEffects)
        {
            go.SetActive(true);
            EffectPlay(go);
        }

        yield return new WaitForSeconds(1.0f);
    }
    #endregion

    /// <summary>
    /// Stops, disables emission and clears every ParticleSystem found by GetComponentsInChildren,
    /// which includes one on obj itself.
    /// </summary>
    public static void EffectStop(GameObject obj)
    {
        ParticleSystem[] particals = obj.GetComponentsInChildren<ParticleSystem>();

        foreach(ParticleSystem partical in particals)
        {
            partical.Stop();
            partical.enableEmission = false;
            partical.Clear();
        }
    }

    /// <summary>
    /// Does the same stop and clear, then turns emission back on and plays with a 0.001 s start
    /// delay, so each effect restarts from empty.
    /// </summary>
    public static void EffectPlay(GameObject obj)
    {
        ParticleSystem[] particals = obj.GetComponentsInChildren<ParticleSystem>();

        foreach(ParticleSystem partical in particals)
        {
            partical.Stop();
            partical.enableEmission = false;
            partical.Clear();
            
            partical.enableEmission = true;

            partical.startDelay = 0.001f;
            partical.Play();
        }
    }

    #region public methods

    /// <summary>
    /// Enter only stores the item, fetches the name colours and resets; ShowItem fills the
    /// displays.
    /// </summary>
    public void Enter(UIInventoryItem uIInventoryItem)
    {
        _currentItem = uIInventoryItem;

        _nameColors = UIInventory._detailPanel.GetComponent<UIInventoryDetail>()._nameColor;

        Reset();
    }

    /// <summary>
    /// Returns the panel to idle: flag and selection cleared, mask hidden, select button lit and
    /// clickable, all effects off; used by Enter and on a refused response.
    /// </summary>
    private void Reset()
    {
        _isInsertingRune = false;
        _insertRuneList.Clear();
        SetMaskAll(false, true);
        UpdateSelectRuneIconAndButton();
        
        // The empty-list path of UpdateSelectRuneIconAndButton leaves an active icon active, so
        // the icon is hidden here.
        _selectedRuneIcon.gameObject.SetActive(false);
        buttonBack.gameObject.SetActive(true);
        whiteBoardTweener.gameObject.SetActive(false);        

        coinsNeeded.text = string.Empty;
        
        _selectRuneButton.collider.enabled = true;

        _selectRuneButton.GetComponent<UISprite>().color = Color.white;
        _selectRuneButton.GetComponent<TweenAlpha>().enabled = true;

        foreach(GameObject go in runeEffects)
        {
            go.SetActive(false);
        }

        foreach(GameObject go in completeItemEffects)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// hideMask wins and just deactivates the mask; otherwise the mask fades over one second from
    /// alpha 0 to 0.8 when activeMask is true, or from 0.8 to 0.
    /// </summary>
    public void SetMaskAll(bool activeMask, bool hideMask)
    {
        if(hideMask)
        {
            _blackMaskAll.SetActive(false);
        }
        else
        {
            _blackMaskAll.SetActive(true);

            if(activeMask)
            {
                TweenColor maskTween = _blackMaskAll.GetComponent<TweenColor>();
                if(maskTween != null)
                {
                    // An existing tween's colour is set first so the fade starts from a known
                    // alpha.
                    maskTween.color = new Color(0, 0, 0, 0);
                }

                TweenColor.Begin(_blackMaskAll, 1.0f, new Color(0, 0, 0, 0.8f));
            }
            else
            {
                TweenColor maskTween = _blackMaskAll.GetComponent<TweenColor>();
                if(maskTween != null)
                {
                    maskTween.color = new Color(0, 0, 0, 0.8f);
                }

                TweenColor.Begin(_blackMaskAll, 1.0f, new Color(0, 0, 0, 0));
            }
        }
    }

    /// <summary>
    /// Only a selection of exactly one item is kept; with zero or two items the list stays empty,
    /// the add button is disabled and the preview is not refreshed.
    /// </summary>
    public void Ready(List<UIInventoryItem> newItems)
    {   
        _insertRuneList.Clear();
        if(newItems.Count == 1)
        {
            _insertRuneList.AddRange(newItems);

            UpdateSelectRuneIconAndButton();
            UpdateItemPropertiesDisplayResultPanel();

            buttonAddRune.isEnabled = true;
            UpdateCoinsLabel();
        }
        else
        {
            buttonAddRune.isEnabled = false;
        }    
    }

    private void UpdateCoinsLabel()
    {         
        if(_insertRuneList.Count == 1)
        {
            EvolutionData curEvolutionData = DataManager.Instance.GetEvolutionData(_insertRuneList[0].ObservedItem);
            RuneData curRuneData = _insertRuneList[0].ObservedItem.ItemRuneData;
            int coinNeeded = Mathf.FloorToInt(curEvolutionData._socketingSc * curRuneData._socketingSc);
            bool isEnough = PlayerInfoManager.Singleton._accountProfile.SoftCurrency >= coinNeeded;
        
            // The first argument is "[ff0000]", the NGUI red colour tag, when coins are short and
            // empty otherwise; the second is the cost.
            coinsNeeded.text = string.Format(Localization.instance.Get("IDS_COINS_NEEDED"), isEnough ? string.Empty : "[ff0000]" , coinNeeded);       
        }
    }

    /// <summary>
    /// With a rune chosen: icon shown and loaded, add button enabled, select button dimmed with its
    /// alpha tween stopped.
    /// </summary>
    private void UpdateSelectRuneIconAndButton()
    {
        if(_insertRuneList.Count > 0)
        {
            ItemInventory item = _insertRuneList[0].ObservedItem;
            if(!_selectedRuneIcon.gameObject.activeSelf)
                _selectedRuneIcon.gameObject.SetActive(true);
            UIUtils.LoadRuneTexture(_selectedRuneIcon, item.ItemData);

            buttonAddRune.isEnabled = true;

            _selectRuneButton.GetComponent<TweenAlpha>().enabled = false;
            _selectRuneButton.GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
        }
        else
        {
            if(!_selectedRuneIcon.gameObject.activeSelf)
                _selectedRuneIcon.gameObject.SetActive(false);
            buttonAddRune.isEnabled = false;
        }
    }

    /// <summary>
    /// Fills the selection screen's labels without touching _insertRuneList: left blank, right the
    /// cost or "0".
    /// </summary>
    public void UpdateInfoWhenSelectItem(List<UIInventoryItem> itemList, UILabel leftInfo, UILabel rightInfo, UILabel selectedInfo)
    {
        leftInfo.text = string.Empty;
        rightInfo.text = "0";      

        if(itemList.Count > 0)
        {
            ItemInventory item = itemList[0].ObservedItem;            
            EvolutionData curEvolutionData = DataManager.Instance.GetEvolutionData(item);
            RuneData curRuneData = item.ItemRuneData;
            int totalCoin = Mathf.FloorToInt(curEvolutionData._socketingSc * curRuneData._socketingSc);
            rightInfo.text =   totalCoin.ToString();
        }
        else if(!_selectedRuneIcon.gameObject.activeSelf)
        { 
            _selectedRuneIcon.gameObject.SetActive(false);        
        }

        if(selectedInfo != null)
        {
            // With one item picked this reads the localized word, a space, then "1/1".
            selectedInfo.text = Localization.instance.Get("IDS_SELECTED") + " " + itemList.Count.ToString() + "/1";
        }
    }

    /// <summary>
    /// Resets the inventory's pick list only when no rune has been taken; a chosen rune is kept.
    /// </summary>
    public void Cancel()
    {
        if(_insertRuneList.Count == 0)
        {
            UIInventory.ResetFusionOrInsertRuneList();
        }
    }

  
    /// <summary>
    /// Replaces the current item and redraws both sides; it relies on _nameColors set by Enter.
    /// </summary>
    public void ShowItem(UIInventoryItem item)
    {
        _currentItem = item;
        UpdateItemDisplay();
        UpdateItemPropertiesDisplay();
    }

    #endregion

    #region private methods
    /// <summary>
    /// just called once
    /// </summary>
    private void UpdateItemDisplay()
    {
        UIInventoryItem uiInventoryItem = _currentItem;

        SetBaseObjectStatus(true);
        SetResultObjectStatus(false);

        baseIcon.mainTexture = UIUtils.LoadTexture(uiInventoryItem.ObservedItem.ItemData);
        resultIcon.mainTexture = baseIcon.mainTexture;
        UIUtils.SetBorder(baseIconBorder, uiInventoryItem.ObservedItem._evolutionLevel, UIUtils.IsSetItem(uiInventoryItem.ObservedItem.ItemData));
        UIUtils.SetBorder(resultIconBorder, uiInventoryItem.ObservedItem._evolutionLevel, UIUtils.IsSetItem(uiInventoryItem.ObservedItem.ItemData));

        // The first active one of the item's first five background sprites supplies the background
        // for both icons; if none is active neither changes.
        for(int i = 0; i < 5; ++i)
        {
            UISprite obj = uiInventoryItem._backgrounds[i];

            if(obj.gameObject.activeSelf)
            {
                baseIconBG.spriteName = obj.spriteName;
                resultIconBG.spriteName = obj.spriteName;
                break;
            }            
        }
    }

    //first call; after evolution update
    private void UpdateItemPropertiesDisplay()
    {
        ItemInventory item = _currentItem.ObservedItem;

        // The display rare level must be a valid index into _nameColors.
        int displayRareLevel = item.DisplayRareLevel;

        baseName.text = Utils.GetRoleDependentString(item.ItemData._nameIds);
        baseName.color = _nameColors[displayRareLevel];

        resultName.text = baseName.text;
        resultName.color = _nameColors[displayRareLevel];
        
        UpdateItemPropertiesDisplayBasePanel();
        UpdateItemPropertiesDisplayResultPanel();
    }

    //the status of orgin item
    private void UpdateItemPropertiesDisplayBasePanel()
    {
        ItemInventory item = _currentItem.ObservedItem;

        // At most four attributes are shown; tempAttributesCount ends as the index of the last
        // shown label, or 0 when none is.
        List<string> attributeDisplay1 = item.GetAttributesForInsertRune_1();
        UILabel[] attributeLabelGround1 = { baseAttribute1, baseAttribute2, baseAttribute3, baseAttribute4 };

        int tempAttributesCount = 0;
        for(int i = 0; i < 4; ++i)
        {
            attributeLabelGround1[i].gameObject.SetActive(i < attributeDisplay1.Count);
            
            if(i < attributeDisplay1.Count)
            {                   
                attributeLabelGround1[i].text = attributeDisplay1[i];

                tempAttributesCount = i;
            }
        }

        //refresh rune status 
        if(item._socketState == 2)
        {
            baseRuneIcon.gameObject.SetActive(true);
            baseAttributeRuneIcon.gameObject.SetActive(true);

            UIUtils.RefreshRune(item, baseRuneBorder.gameObject, baseRuneIcon, null);
            UIUtils.LoadRuneTexture(baseAttributeRuneIcon, item.RuneItemData);
            // The label's lineWidth is set to 0 while its size is read and restored afterwards.
            int lineWidthTemp = attributeLabelGround1[tempAttributesCount].lineWidth;
            attributeLabelGround1[tempAttributesCount].lineWidth = 0;
            Vector3 temp = baseAttributeRuneIcon.transform.localPosition;
            // x = label x − half the label's scaled width − half the icon's scaled width; label at
            // 50, width 100, icon width 20 gives 50 − 50 − 10 = −10.
            temp.x = attributeLabelGround1[tempAttributesCount].transform.localPosition.x - attributeLabelGround1[tempAttributesCount].relativeSize.x * attributeLabelGround1[tempAttributesCount].cachedTransform.localScale.x/2  - baseAttributeRuneIcon.relativeSize.x * baseAttributeRuneIcon.cachedTransform.localScale.x/2;
            temp.y = attributeLabelGround1[tempAttributesCount].transform.localPosition.y;
            baseAttributeRuneIcon.transform.localPosition = temp;
            attributeLabelGround1[tempAttributesCount].lineWidth = lineWidthTemp;
        }
        else
        {
            if(item._socketState== 1)
            {
                UIUtils.RefreshRune(item, baseRuneBorder.gameObject, null, null);
            }
            
            baseRuneIcon.gameObject.SetActive(false);   
            baseAttributeRuneIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Glow clones parented under the select button's parent, destroyed by ResetLightRuneAtt.
    /// </summary>
    private  GameObject lightRuneAttLabel = null;
    private GameObject lightRuneIcon = null;

    void ResetLightRuneAtt()
    {
        NGUITools.Destroy(lightRuneIcon);
        lightRuneIcon = null;
        NGUITools.Destroy(lightRuneAttLabel);
        lightRuneAttLabel = null;
    }

    /// <summary>
    /// The previewed rune is the selected one first, else an already socketed rune (state 2), else
    /// none.
    /// </summary>
    private void UpdateItemPropertiesDisplayResultPanel()
    {
        ItemInventory item = _currentItem.ObservedItem;

        ItemData runeItemData = null;
        RuneData runeData = null;
        if(_insertRuneList.Count > 0)
        {
            runeItemData = _insertRuneList[0].ObservedItem.ItemData;
            runeData = _insertRuneList[0].ObservedItem.ItemRuneData;
        }
        else if(item._socketState == 2)
        {
            runeItemData = item.RuneItemData;
            runeData = item.MyRuneData;
        }

        // runeData may be null here, when no rune is selected or socketed.
        List<string> attributeDisplay2 = item.GetAttributesForInsertRune_2(runeData);
        UILabel[] attributeLabelGround2 = { resultAttribute1, resultAttribute2, resultAttribute3, resultAttribute4 };
        int tempAttributesCount = 0;
        for(int i = 0; i < 4; ++i)
        {
            attributeLabelGround2[i].gameObject.SetActive(i < attributeDisplay2.Count);
            
            if(i < attributeDisplay2.Count)
            {
                
                attributeLabelGround2[i].text = attributeDisplay2[i];

                tempAttributesCount = i;
            }
        }

        resultRuneIcon.gameObject.SetActive(runeData != null);
        resultAttributeRuneIcon.gameObject.SetActive(runeData != null);
        
        if(runeData != null)
        {
            UIUtils.RefreshRune(item, resultRuneBorder.gameObject, resultRuneIcon, runeItemData);                      
            UIUtils.LoadRuneTexture(resultAttributeRuneIcon, runeItemData);

            int lineWidthTemp = attributeLabelGround2[tempAttributesCount].lineWidth;
            attributeLabelGround2[tempAttributesCount].lineWidth = 0; 
            Vector3 temp = resultAttributeRuneIcon.transform.localPosition;
            temp.x = attributeLabelGround2[tempAttributesCount].transform.localPosition.x - attributeLabelGround2[tempAttributesCount].relativeSize.x * attributeLabelGround2[tempAttributesCount].cachedTransform.localScale.x / 2 - resultAttributeRuneIcon.relativeSize.x * resultAttributeRuneIcon.cachedTransform.localScale.x / 2;
            temp.y = attributeLabelGround2[tempAttributesCount].transform.localPosition.y;
            resultAttributeRuneIcon.transform.localPosition = temp;
            attributeLabelGround2[tempAttributesCount].lineWidth = lineWidthTemp;

            //effect
            //in resource panel, when btn_select rune has been pressed
            if(_insertRuneList.Count > 0)
            {
                // Old clones are destroyed first so repeated Ready calls do not stack them.
                ResetLightRuneAtt();

                GameObject fatherObj = _selectRuneButton.transform.parent.gameObject;
                
                //rune icon effect
                lightRuneIcon = NGUITools.AddChild(fatherObj, resultAttributeRuneIcon.gameObject, true);               
                lightRuneIcon.transform.position = resultAttributeRuneIcon.transform.position;
                lightRuneIcon.transform.localPosition = new Vector3(lightRuneIcon.transform.localPosition.x, lightRuneIcon.transform.localPosition.y, -10);
                lightRuneIcon.transform.localScale = resultAttributeRuneIcon.transform.localScale;

                //label attribute effect
                lightRuneAttLabel = NGUITools.AddChild(fatherObj, attributeLabelGround2[tempAttributesCount].gameObject, true);
                lightRuneAttLabel.transform.position = attributeLabelGround2[tempAttributesCount].transform.position;
                lightRuneAttLabel.transform.localPosition = new Vector3(lightRuneAttLabel.transform.localPosition.x, lightRuneAttLabel.transform.localPosition.y, -13);
                lightRuneAttLabel.transform.localScale = attributeLabelGround2[tempAttributesCount].transform.localScale;
                
            }
        }
        else
        {
            UIUtils.RefreshRune(item, resultRuneBorder.gameObject, null, null);
        }
    }

    /// <summary>
    /// All base widgets switch together, with the mask in the opposite state.
    /// </summary>
    private void SetBaseObjectStatus(bool state)
    {
        baseName.gameObject.SetActive(state);
        baseIcon.gameObject.SetActive(state);
        baseIconBG.gameObject.SetActive(state);
        baseIconBorder.gameObject.SetActive(state);
        baseAttribute1.gameObject.SetActive(state);
        baseAttribute2.gameObject.SetActive(state);
        baseAttribute3.gameObject.SetActive(state);
        baseAttribute4.gameObject.SetActive(state);
        baseRuneBorder.gameObject.SetActive(state);
        baseRuneIcon.gameObject.SetActive(state);
        baseAttributeRuneIcon.gameObject.SetActive(state);

        baseItemMask.SetActive(!state);

        if(_currentItem.ObservedItem.IsCanEvolution() && state)
        {
            // Star x is −12.2 plus 12.1 per evolution level, y 51.5 above the border: level 2
            // gives (12.0, 51.5).
            baseBlinkingStar.transform.localPosition = baseIconBorder.transform.localPosition + new Vector3(-12.2f, 51.5f, 0)
                + Vector3.right * 12.1f * _currentItem.ObservedItem._evolutionLevel;

            baseBlinkingStar.GetComponent<TweenAlpha>().Reset();

            baseBlinkingStar.SetActive(true);
        }
        else
        {
            baseBlinkingStar.SetActive(false);
        }
    }

    private void SetResultObjectStatus(bool state)
    {
        // Unlike the base side, the result star shows for any evolvable item whatever the state.
        if(_currentItem.ObservedItem.IsCanEvolution())
        {
            resultBlinkingStar.transform.localPosition = resultIconBorder.transform.localPosition + new Vector3(-12.2f, 51.5f, 0)
                + Vector3.right * 12.1f * _currentItem.ObservedItem._evolutionLevel;

            resultBlinkingStar.GetComponent<TweenAlpha>().Reset();

            resultBlinkingStar.SetActive(true);
        }
        else
        {
            resultBlinkingStar.SetActive(false);
        }

        resultItemMask.SetActive(!state);

        if(!state)
        {
            resultIcon.color = new Color(0.2f, 0.2f, 0.2f);
        }
        else
        {
            resultIcon.color = new Color(1, 1, 1);
        }
    }
    #endregion
}
