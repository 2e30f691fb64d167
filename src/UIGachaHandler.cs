/*
 * Runs the screen for one gacha entry. OnEnter takes a GachaItem, builds show data from its chase
 * group's loot list, fills the fixed slot widgets and sets up the featured hit prize.
 * RefreshButtons then prices the draw buttons, and Update re-runs it every UPDATE_TIME seconds so
 * promotions and daily discounts stay current. The open buttons check inventory space and funds,
 * disable the buttons and send a request through GluonCGSManager with this object as the
 * CGSCallback. OnCGSSuccess, OnCGSError and OnCGSLogicError receive the reply, and on success the
 * fade is played and OnAlphaOver moves to the result screen. _isInGacha blocks overlapping
 * requests, and the static spin events fire from enableButtons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGachaHandler : MonoBehaviour, IRestartable, CGSCallback
{
    /// <summary>
    /// Static hooks raised by enableButtons: OnSpinStart when the buttons are disabled and
    /// OnSpinEnded when they are enabled again. Restart clears both.
    /// </summary>
    public static Action OnSpinStart;
    public static Action OnSpinEnded;

    /// <summary>
    /// Cap on the player's inventory size. checkInventory refuses any draw once the count reaches
    /// it, and the claim-all path limits its count to the slots left under it.
    /// </summary>
    public const int MAX_GACHA_INVENTORY = 200;

    /// <summary>
    /// Currency codes passed to checkMoney and GluonCGSManager.gacha. checkMoney treats any code
    /// other than TYPE_HC and TYPE_TOKEN as soft currency.
    /// </summary>
    private const int TYPE_TOKEN = 2;
    private const int TYPE_HC = 4;
    private const int TYPE_SC = 3;
    /// <summary>
    /// Values for _receiveStep. OnCGSLogicError stores the raw server error code in the same field,
    /// so values other than these three also appear.
    /// </summary>
    private const int STEP_NO_RECEIVE = -1;
    private const int STEP_OK = -2;
    private const int STEP_ERROR = -3;

    /// <summary>
    /// Seconds between RefreshButtons calls made by UpdateIfDiscount, measured with
    /// Time.realtimeSinceStartup so a paused timeScale does not stop it.
    /// </summary>
    private const int UPDATE_TIME = 60;

    public UIImageButton _backBtn;
    public UIImageButton _open1;
    public UIImageButton _watchVideo;
    public UIImageButton _open10;
    public UIImageButton _openAll;
    public UIGacha _gachaHome;
    public GameObject _buyAll;
    public UILabel _buyAllCount;
    public UILabel _buyAllText;
    public UITexture _buyAllIcon;
    public UILabel _buy10UpText;

	public UILabel _discount1Count;
	public UILabel _discount10Count;
	public UILabel _discount1OffText;
	public UILabel _discount10OffText;

	public TweenAlpha _buyLabelTween;

    private UIGachaItemHandle _showItemUI;
    public Transform _showItemAnchor;
    public GameObject[] _effects;

    public GameObject[] _list10;
    public GameObject[] _list1;

    public UILabel _tokenAmount;

    private string[] _color = new string[5]{ "white", "green", "blue", "[CC00FF]", "golden" };

    public UILabel _open1Cost;

    public UILabel _open10Cost;

    public GameObject _discount1;

    public GameObject _discount10;

    public UITexture _open1TokenIcon;
    public GameObject _open1HcIcon;

    public UITexture _open10TokenIcon;
    public GameObject _open10HcIcon;

    public GameObject _open1ScIcon;
    public GameObject _open10ScIcon;

    public Transform _shinLight;
    public Transform _shinEnd;

	public UILabel _discountText1;
	public UILabel _discountText10;

    private Vector3 _shinStartPos;
    private Vector3 _shinEndPos;

    public GameObject _rollEffect;

    public TweenAlpha _alphaTween;

    private bool _isShin;
    private float _shinSpeed;

    public float _maxScrollSpeed = 30f;

    public float _waitReceiveTime = 2f;

    public float _shinTime = 0.5f;
    public float _afterShinTime = 0.3f;

    /// <summary>
    /// Reply state of the current request. OnCGSSuccess sets STEP_OK before the fade starts, and
    /// OnAlphaOver only goes to the result screen when it still holds that value.
    /// </summary>
    private int _receiveStep = STEP_NO_RECEIVE;

    /// <summary>
    /// Fixed slot widgets. OnFillData1 fills them in order from _datas and passes null to any slot
    /// left over.
    /// </summary>
    public RALNOFENGachaItem[] regularItems;
    public RALNOFENGachaItem bottomItem;

    public GameObject bottomItemPanel;
    public UILabel bottomItemLabel;

    /// <summary>
    /// Slot handles, replaced with a new list on each OnEnter. OnClose walks this list, so it
    /// relies on OnEnter having run first.
    /// </summary>
    private List<UIGachaItemHandle> _items;
    /// <summary>
    /// One entry per listed loot row of the chase group, including question-mark placeholders.
    /// Armor for another class is left out. The list is rebuilt on each OnEnter.
    /// </summary>
    private List<GachaItemShowData> _datas;

    public GameObject[] _shinLines;

    /// <summary>
    /// Holds only the items from the most recent successful draw. It is cleared at the start of
    /// every OnCGSSuccess and exposed to other code through GachaInventory.
    /// </summary>
    private PlayerInventory _gachaInventory;
    public PlayerInventory GachaInventory { get { return _gachaInventory; } }

    /// <summary>
    /// Price and currency code picked by RefreshButtons for each button. DoOpen1 and DoOpen10 pass
    /// them to checkMoney and the server request, and OnCGSSuccess reads the codes to choose which
    /// analytics sink to log.
    /// </summary>
    private int _cost1;
    private int _cost10;
    private int _costType1;
    private int _costType10;

    private GachaItem _gachaItem;

    /// <summary>
    /// Per-part baseline taken from the currently equipped item: its max score and its score. Each
    /// part is filled on its first lookup in setEquipScores and cleared in OnEnter.
    /// </summary>
    private Dictionary<PART, int> _equipScores = new Dictionary<PART, int>();
    private Dictionary<PART, int> _equipMax = new Dictionary<PART, int>();

    private GachaItemShowData _showData;

    /// <summary>
    /// Maps a ten-draw token id to its background effect. Awake fills three keys from
    /// _effects[0..2], and OnEnter falls back to _effects[3], so _effects needs at least four
    /// entries.
    /// </summary>
    private Dictionary<string, GameObject> _effectDict = new Dictionary<string, GameObject>();

    /// <summary>
    /// On TStore and Amazon builds the video button is hidden and its reference set to null. Every
    /// later use of _watchVideo is behind a null check, so this turns the button off for the rest
    /// of the screen's life.
    /// </summary>
    private void Awake()
    {
        if (AJavaTools.Properties.IsBuildTStore() ||
            AJavaTools.Properties.IsBuildAmazon())
        {
            if (_watchVideo != null)
            {
                _watchVideo.gameObject.SetActive(false);
                _watchVideo = null;
            }
        }

        _datas = new List<GachaItemShowData>();
        _gachaInventory = new PlayerInventory();

        _effectDict["token_wood"] = _effects[0];
        _effectDict["token_iron"] = _effects[1];
        _effectDict["token_gold"] = _effects[2];

        RestartManager.Instance.RegisterRestartable(this);
    }

    /// <summary>
    /// Drops all subscribers of the static spin events, so handlers from before a restart are not
    /// called afterwards.
    /// </summary>
    public void Restart()
    {
        OnSpinStart = null;
        OnSpinEnded = null;
    }

    /// <summary>
    /// Releases textures. Show data loses its texture references, then each slot icon and the gacha
    /// icon are unloaded. It iterates _items, so OnEnter must have run at least once.
    /// </summary>
    public void OnClose()
    {
        foreach (GachaItemShowData itemData in _datas)
        {
            itemData._tex = null;
        }

        foreach (UIGachaItemHandle item in _items)
        {
            UIUtils.UnloadTexture(item._icon);
        }

        UIUtils.UnloadTexture(_godIcon);
    }

    // Use this for initialization
    void Start()
    {
        // Shine speed is the x distance divided by _shinTime. For example, a start x of 0 and an
        // end x of 300 with _shinTime 0.5 gives 600 units per second. Update applies it each frame
        // while _isShin is set.
        _shinEndPos = _shinEnd.transform.localPosition;
        _shinStartPos = _shinLight.transform.localPosition;
        _shinSpeed = (_shinEndPos.x - _shinStartPos.x) / _shinTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isShin)
        {
            _shinLight.Translate(new Vector3(_shinSpeed * Time.deltaTime, 0, 0), Space.Self);
        }

        // Runs every frame, but it only rebuilds the buttons once UPDATE_TIME seconds have passed
        // since the last RefreshButtons.
        UpdateIfDiscount();
    }

    /// <summary>
    /// Fills the comparison fields only for items with a positive equipment score and max. Each
    /// value is the item's own value minus that of the item equipped in the same part. An empty
    /// part counts as 0, so the comparison equals the item's own value. Example: a score of 120
    /// against an equipped 100 gives _compareScore 20.
    /// </summary>
    private void setEquipScores(GachaItemShowData gsd)
    {
        if (gsd._item._equipmentScore > 0 && gsd._max > 0)
        {
            if (!_equipScores.ContainsKey(gsd._item._part))
            {
                ItemInventory ii = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetCurrentEqupedItem(gsd._item._part);

                if (ii == null)
                {
                    _equipMax[gsd._item._part] = 0;
                    _equipScores[gsd._item._part] = 0;
                }
                else
                {
                    int mSc = ii.GetMaxScore();
                    _equipMax[gsd._item._part] = mSc;
                    _equipScores[gsd._item._part] = ii.GetScore();
                }
            }
            gsd._compareMax = gsd._max - _equipMax[gsd._item._part];
            gsd._compareScore = gsd._item._equipmentScore - _equipScores[gsd._item._part];
        }
    }

    private bool _has10;
    private bool _hasHit;
    /// <summary>
    /// A hit group id of "0" means the entry has no featured prize. _hasHit then hides the bottom
    /// panel and changes the ten-draw label text.
    /// </summary>
    private void setup10()
    {
        _hasHit = _gachaItem._hit_group != "0";
    }

    /// <summary>
    /// Sets up the featured prize panel in one of three ways: it hides it when there is no hit
    /// group, shows a question mark with a rarity label for random hits, or picks a concrete item
    /// from the hit group using the saved show index.
    /// </summary>
    private void setShowItem()
    {
        if (!_hasHit)
        {
            bottomItemPanel.SetActive(false); ;
            return;
        }

        if (_gachaItem._random_hit)
        {
            bottomItemPanel.SetActive(true);

            _showData = new GachaItemShowData();
            _showData._isQuestion = true;
            _showData._unknownItemRarity = _gachaItem._min_rarity;

            bottomItem.setup(_showData);
            string key = null;

            // Uses one localisation key when the minimum and maximum rarity match and the _MIN key
            // when they differ. Both get the same coloured rarity name as their argument.
            if (_gachaItem._min_rarity == _gachaItem._max_rarity)
            {
                key = "IDS_GACHA_HIT_ITEM_RARITY";
            }
            else
            {
                key = "IDS_GACHA_HIT_ITEM_RARITY_MIN";
            }

            string strRarity = string.Format("{0}{1}[-]", LootObject._colors[_gachaItem._min_rarity], Localization.instance.Get(UIInventory._rare_type_name[_gachaItem._min_rarity]));
            bottomItemLabel.text = string.Format(Localization.instance.Get(key), strRarity);
        }
        else
        {
            bottomItemPanel.SetActive(true);

            // Index saved per gacha id. OnCGSSuccess overwrites it with the server's current_times
            // after each draw.
            int showIdx = PlayerInfoManager.Singleton.AccountProfile.getGachaShowItemIndex(_gachaItem._id);

            GachaGroup gg = DataManager.Instance.GetGachaGroup(_gachaItem._hit_group);

            ItemData itemData = null;

            //刚好到最后几个
            if (showIdx >= gg._lootList.Count - 2)
            {
                int mult = showIdx / (gg._lootList.Count - 2);

                showIdx -= mult * (gg._lootList.Count - 2);

            }

            //从头开始记item
            int count = 0;
            int realIdx = 0;

            // Walks the loot list counting only entries the current role can see, so showIdx
            // counts visible items rather than raw list positions. Armor for another class takes
            // back its count, so it does not use up a slot. Past the list's end the walk goes on from
            // its start.
            while (count <= showIdx)
            {
                itemData = DataManager.Instance.GetItemData(gg._lootList[realIdx % gg._lootList.Count]._itemId);

                if (itemData._type == ItemType.Armor && itemData._class != PlayerInfoManager.Singleton.AccountProfile._curRole)
                {
                    count--;
                }

                count++;
                realIdx++;


            }

            // A null here means the walk above never ran, which happens with a negative showIdx.
            // The panel was already activated and keeps whatever it showed before.
            if (itemData == null)
            {
                return;
            }

            while (itemData._type == ItemType.Armor && itemData._class != PlayerInfoManager.Singleton.AccountProfile._curRole)
            {
                showIdx++;
                itemData = DataManager.Instance.GetItemData(gg._lootList[showIdx]._itemId);
            }

            // Builds show data for the concrete prize. The hit flag is set, and the item is
            // compared with the equipped item through the baselines OnEnter cleared just before.
            _showData = new GachaItemShowData();
            _showData._item = itemData;
            _showData._max = (int)DataManager.Instance.getItemDataMaxScore(itemData);
            _showData._tex = UIUtils.LoadTexture(itemData);
            _showData._isHit = true;

            setEquipScores(_showData);

            bottomItem.setup(_showData);

            // The name appears in the colour of the item's rarity level and closes with NGUI's [-]
            // colour reset.
            bottomItemLabel.text = string.Format("{0}{1}[-]", LootObject._colors[itemData._rareLevel], Utils.GetRoleDependentString(itemData._nameIds)); ;
        }
    }

    /// <summary>
    /// Called from Update. It refreshes the buttons only when the interval has elapsed, so a
    /// promotion that starts or ends shows within UPDATE_TIME seconds.
    /// </summary>
    public void UpdateIfDiscount()
    {
        if (Time.realtimeSinceStartup - _lastUpdateTime > UPDATE_TIME)
        {
            RefreshButtons();
        }
    }

    /// <summary>
    /// First hides every cost widget and stamps the refresh time. It then decides the single-draw
    /// pricing, then the ten-draw or claim-all control, and finally the video button. Because of
    /// this reset, each branch only has to switch on what it uses.
    /// </summary>
    public void RefreshButtons()
    {
        _lastUpdateTime = Time.realtimeSinceStartup;
        _open1TokenIcon.gameObject.SetActive(false);
        _open10TokenIcon.gameObject.SetActive(false);

        _open1HcIcon.SetActive(false);
        _open10HcIcon.SetActive(false);

        _open1ScIcon.SetActive(false);
        _open10ScIcon.SetActive(false);

        _discount1.SetActive(false);
        _discount10.SetActive(false);
        _open10Cost.gameObject.SetActive(true);
        _open1Cost.gameObject.SetActive(true);

        _buyAll.SetActive(false);
        _open10.gameObject.SetActive(false);
        _open1.gameObject.SetActive(true);

        if (_watchVideo != null)
        {
            _watchVideo.gameObject.SetActive(false);
        }

        // Balance of the single-draw token. The same number is compared below against both the
        // single and the ten-draw token counts.
        int tokenAmount = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount(_gachaItem._cost_1_itemId);

        // Token pricing is chosen when the gacha has a token cost and the player either holds
        // enough or has no hard-currency option. A token-only gacha therefore shows its token
        // price even with a short balance, and checkMoney refuses it later. Example: a cost of 1
        // token or 50 HC with a balance of 0 falls through to the HC branch.
        if (_gachaItem._cost_1_itemCount > 0 && tokenAmount >= _gachaItem._cost_1_itemCount //see if token is enough.
            || _gachaItem._cost_1_itemCount > 0 && _gachaItem._cost_1_hc <= 0)
        {
            _costType1 = TYPE_TOKEN;

            _open1TokenIcon.gameObject.SetActive(true);

            UIUtils.UnloadTexture(_open1TokenIcon);
            UIUtils.LoadTexture(_open1TokenIcon, _gachaItem._cost_itemIcon);

            _open1Cost.text = _gachaItem._cost_1_itemCount.ToString();
            _cost1 = _gachaItem._cost_1_itemCount;

        }
        else if (_gachaItem._cost_1_hc > 0)
        {
            // The hard-currency price is picked in this order: promotion, then daily discount,
            // then full price. A discount branch blanks the plain cost, shows the discounted and
            // the original price, and sets _cost1 to the discounted amount that checkMoney will
            // check.
            _costType1 = TYPE_HC;

            if (UIGachaItem.IsPromotion(_gachaItem))
            {
                _discount1.SetActive(true);

                _open1Cost.text = string.Empty;

                _cost1 = _gachaItem._cost_1_hc_discount;
                _discount1Count.text = _gachaItem._cost_1_hc_discount.ToString();
                _discount1OffText.text = _gachaItem._cost_1_hc.ToString();

                string time = UIGachaItem.GetPromotionLeftTime(_gachaItem);
				_discountText1.text = UIGachaItem.GetPromotionDiscountText(time, UIGachaItem.GetPromotionDiscount(_gachaItem, 1));
			}
			else if (UIGachaItem.IsDailyDiscount(_gachaItem, 1))
			{
				_discount1.SetActive(true);

				_open1Cost.text = string.Empty;

				_cost1 = _gachaItem._1st_cost_1_hc;
				_discount1Count.text = _gachaItem._1st_cost_1_hc.ToString();
				_discount1OffText.text = _gachaItem._cost_1_hc.ToString();
				_discountText1.text = UIGachaItem.GetDailyDiscountText(UIGachaItem.GetDailyDiscount(_gachaItem, 1));
            }
            else
            {
                _discount1.SetActive(false);

                _open1HcIcon.SetActive(true);

                _open1Cost.text = _gachaItem._cost_1_hc.ToString();

                _cost1 = _gachaItem._cost_1_hc;
            }
        }
        else
        {
            // Neither a token nor an HC cost is set. The error is logged, and _costType1 and
            // _cost1 keep the values from the previous refresh.
            Debug.LogError("gacha must use token or hc: [" + _gachaItem._id + "]");
        }

        // Entered when the player has enough tokens for a positive ten-draw token cost, or when
        // the ten draw has no HC and no SC price. In the second case with a nonzero token count
        // but a short balance, neither inner branch runs, so the ten button stays hidden.
        if (_gachaItem._cost_10_itemCount > 0 && tokenAmount >= _gachaItem._cost_10_itemCount
            || _gachaItem._cost_10_hc <= 0
            && _gachaItem._cost_10_sc<= 0)
        {
            if (_gachaItem._cost_10_itemCount > 0 && tokenAmount >= _gachaItem._cost_10_itemCount)//see if token is enough.
            {
                _costType10 = TYPE_TOKEN;

                _cost10 = _gachaItem._cost_10_itemCount;

                _open10.gameObject.SetActive(true);
                
                UIUtils.UnloadTexture(_open10TokenIcon);
                UIUtils.LoadTexture(_open10TokenIcon, _gachaItem._cost_itemIcon);

                _open10TokenIcon.gameObject.SetActive(true);

                _open10Cost.text = _gachaItem._cost_10_itemCount.ToString();

                // A gacha with a hit group shows the batch text with a pulsing tween. Otherwise
                // the "claim 10" text shows, with the tween off and alpha reset to 1 so the label
                // is not left at a faded value.
                if (_hasHit)
                {
                    _buy10UpText.text = Localization.instance.Get("IDS_GACHA_BATCH");
                    _buyLabelTween.enabled = true;
                }
                else
                {
                    _buy10UpText.text = string.Format(Localization.instance.Get("IDS_GACHA_CLAIM"), 10);
                    _buyLabelTween.enabled = false;
                    _buy10UpText.alpha = 1;
                }
            }
            else if (_gachaItem._cost_10_itemCount == 0 && tokenAmount > 1)
            {
                // Claim-all is used when the ten-draw token count is zero and the balance is over
                // 1. remainder is the number of free inventory slots under the cap.
                int remainder = MAX_GACHA_INVENTORY - PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory.Count;

                if (tokenAmount > 1 && remainder > 0)
                {
                    _costType10 = TYPE_TOKEN;
                    _buyAll.SetActive(true);

                    UIUtils.UnloadTexture(_buyAllIcon);
                    UIUtils.LoadTexture(_buyAllIcon, _gachaItem._cost_itemIcon);

                    // The claim count is the smallest of 10, the free slots and the balance.
                    // Example: a balance of 25 with 195 items gives 5 free slots, so 5. A balance
                    // of 3 with 50 free slots gives 3.
                    tokenAmount = Mathf.Min(10, Mathf.Min(remainder, tokenAmount));

                    _buyAllCount.text = tokenAmount.ToString();
                    _buyAllText.text = string.Format(Localization.instance.Get("IDS_GACHA_CLAIM"), tokenAmount);

                    _cost10 = tokenAmount;
                }
            }
        }
        else if (_gachaItem._cost_10_hc > 0)
        {
            // Ten-draw HC pricing uses the same promotion, then daily discount, then full price
            // order as the single draw. The label text follows _hasHit just as in the token
            // branch.
            _costType10 = TYPE_HC;

            _open10.gameObject.SetActive(true);
            if (_hasHit)
            {
                _buy10UpText.text = Localization.instance.Get("IDS_GACHA_BATCH");
                _buyLabelTween.enabled = true;
            }
            else
            {
                _buy10UpText.text = string.Format(Localization.instance.Get("IDS_GACHA_CLAIM"), 10);
                _buyLabelTween.enabled = false;
                _buy10UpText.alpha = 1;
            }

			if (UIGachaItem.IsPromotion(_gachaItem))
            {
                _discount10.SetActive(true);

                _open10Cost.text = string.Empty;

                _cost10 = _gachaItem._cost_10_hc_discount;

                _discount10Count.text = _gachaItem._cost_10_hc_discount.ToString();
                _discount10OffText.text = _gachaItem._cost_10_hc.ToString();

                string time = UIGachaItem.GetPromotionLeftTime(_gachaItem);

				_discountText10.text = UIGachaItem.GetPromotionDiscountText(time, UIGachaItem.GetPromotionDiscount(_gachaItem, 10));
			}
			else if (UIGachaItem.IsDailyDiscount(_gachaItem, 10))
			{
				_discount10.SetActive(true);

				_open10Cost.text = string.Empty;
				
				_cost10 = _gachaItem._1st_cost_10_hc;

				_discount10Count.text = _gachaItem._1st_cost_10_hc.ToString();
				_discount10OffText.text = _gachaItem._cost_10_hc.ToString();

				_discountText10.text = UIGachaItem.GetDailyDiscountText(UIGachaItem.GetDailyDiscount(_gachaItem, 10));
			}
            else
            {
                _discount10.SetActive(false);

                _cost10 = _gachaItem._cost_10_hc;

                _open10HcIcon.SetActive(true);

                _open10Cost.text = _gachaItem._cost_10_hc.ToString();
            }
        }
        else
        {
            // No usable ten-draw price was found. The error is logged, and _costType10 and _cost10
            // keep their previous values.
            Debug.LogError("gacha must use token or hc: [" + _gachaItem._id + "]");
        }

        // The video offer is shown only for gachas whose token is the first entry of
        // k_token_names, only at a balance of zero, and only when the ad manager has an offer
        // ready. It stays hidden on builds where Awake nulled the button.
        if (_gachaItem._cost_1_itemId == EW_CONST.k_token_names[0])
        {
            int tokenAmount1 = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount(_gachaItem._cost_1_itemId);

            if (tokenAmount1 == 0)
            {
                CVA.Manager.Instance.SetGetItemsOffer(CVA.PlacementType.Gacha);
                if (CVA.Manager.Instance.hasGetItemsOfferToShow)
                {
                    if (_watchVideo != null)
                    {
                        _watchVideo.gameObject.SetActive(true);
                    }    
                }
            }
        }
    }

    private void setupButtons()
    {
        RefreshButtons();
    }

    /// <summary>
    /// Re-evaluates the buttons, the featured prize and the token counter without rebuilding the
    /// loot list. The equip baselines are not cleared here, so the values cached at OnEnter are
    /// reused.
    /// </summary>
    public void refresh()
    {
        setupButtons();

        setShowItem();

        if (_gachaItem._isHCToken)
        {
            _tokenAmount.text = string.Empty;
        }
        else
        {
            // The counter shows "X" and the balance, plus "/cost" when a draw needs more than one
            // token. Example: a balance of 3 and a cost of 5 shows "X3/5". Gachas paid with HC
            // tokens show no counter.
            string amount = "X" + PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount(_gachaItem._cost_1_itemId);
            if (_gachaItem._cost_1_itemCount > 1)
            {
                amount = amount + "/" + _gachaItem._cost_1_itemCount.ToString();
            }
            _tokenAmount.text = amount;
        }
    }

    public UITexture _godIcon;

    /// <summary>
    /// The order matters. _gachaItem must be set and setup10 must run before setShowItem and
    /// RefreshButtons, because both read _hasHit. The spin counter restarts at zero for each entry
    /// into the screen.
    /// </summary>
    public void OnEnter(GachaItem gi)
    {
        _gachaItem = gi;

        _spinCount = 0;

        setup10();

        foreach (GameObject effect in _effects)
        {
            effect.SetActive(false);
        }

        // The background effect is picked from the ten-draw token id. Unknown ids use the fourth
        // effect.
        if (_effectDict.ContainsKey(gi._cost_10_itemId))
        {
            _effectDict[gi._cost_10_itemId].SetActive(true);
        }
        else
        {
            _effects[3].SetActive(true);
        }

        // Drops texture references held by the old show data before the list is cleared.
        foreach (GachaItemShowData itemData in _datas)
        {
            itemData._tex = null;
        }

        _datas.Clear();

        enableButtons(true);
        _rollEffect.SetActive(false);
        UIUtils.UnloadTexture(_godIcon);
        UIUtils.LoadTexture(_godIcon, "Assets/UI/bundle/Gacha/" + _gachaItem._iconName + ".png");

        if (_gachaItem._isHCToken)
        {
            _tokenAmount.text = string.Empty;
        }
        else
        {
            string amount = "X" + PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount(_gachaItem._cost_1_itemId);
            if (_gachaItem._cost_1_itemCount > 1)
            {
                amount = amount + "/" + _gachaItem._cost_1_itemCount.ToString();
            }
            _tokenAmount.text = amount;
        }

        // Only the chase group supplies the listed loot.
        List<GachaGroup> groupList = new List<GachaGroup>();
        groupList.Add(DataManager.Instance.GetGachaGroup(gi._chase_group));

        // The equip baselines are cleared before setShowItem compares against them, so the featured
        // prize and the loot list below rebuild them for the current profile.
        _equipMax.Clear();
        _equipScores.Clear();

        setShowItem();

        foreach (GachaGroup gg in groupList)
        {
            foreach (GachaLoot gl in gg._lootList)
            {
                GachaItemShowData gsd = new GachaItemShowData();
                // An item id of "0", or an id with no item data, becomes a question-mark
                // placeholder that still takes a slot. Armor for another class is skipped outright
                // and takes no slot.
                if (gl._itemId == "0")
                {
                    gsd._isQuestion = true;

                    _datas.Add(gsd);

                    continue;
                }
                else
                {
                    ItemData itemData = DataManager.Instance.GetItemData(gl._itemId);
                    if (itemData == null)
                    {
                        gsd._isQuestion = true;

                        _datas.Add(gsd);
                        continue;
                    }

                    if (itemData._type == ItemType.Armor && itemData._class != PlayerInfoManager.Singleton.AccountProfile._curRole)
                    {
                        continue;
                    }

                    gsd._item = itemData;

                    gsd._max = (int)DataManager.Instance.getItemDataMaxScore(gsd._item);

                    gsd._tex = UIUtils.LoadTexture(gsd._item);

                    setEquipScores(gsd);

                    _datas.Add(gsd);
                }

            }
        }

        // Detaches textures from the previous slot handles before the list is replaced.
        if (_items != null)
        {
            foreach (UIGachaItemHandle gih in _items)
            {
                gih._icon.mainTexture = null;
            }
        }
        _items = new List<UIGachaItemHandle>();

        // Fills the slots starting from the first show entry, then prices the buttons and checks
        // the tutorial.
        OnFillData(0);

        setupButtons();

        tryShowTutorial();
    }

    /// <summary>
    /// Closes any open tutorial step. While the home screen reports tutorial mode, it turns the
    /// tutorial collider and arrow back on and moves this screen's collider center to z -30.
    /// </summary>
    private void tryShowTutorial()
    {
        _gachaHome.closeTutorial();
        if (_gachaHome._isInTutorial)
        {
            _gachaHome._tutorialCollider.SetActive(true);
            _gachaHome._gachaArrow.SetActive(true);
            _tutorialCollider.center = new Vector3(0, 0, -30);
        }
    }

    public void OnFillData(int index)
    {
        OnFillData1(index);
    }

    /// <summary>
    /// Slot k receives _datas[index + k] until the list runs out, and later slots get null.
    /// Example: 7 entries and 10 slots leave slots 7 to 9 empty. A negative start is stepped up to
    /// 0 by the loop, so it behaves like 0.
    /// </summary>
    public void OnFillData1(int index)
    {

        // Each slot takes the next valid index; a slot past the end of _datas is hidden.
        foreach (RALNOFENGachaItem bgcii in regularItems)
        {
            bool hasShown = false;
            while (!hasShown && index < _datas.Count)
            {
                if (index >= 0 && index < _datas.Count)
                {
                    hasShown = true;
                    bgcii.setup(_datas[index]);

                }
                index++;
            }
            if (!hasShown)
                bgcii.setup(null);
         }
     }

    /// <summary>
    /// Invalidates the ad offer, hides the tutorial helpers, returns to the choice screen, and
    /// unloads the cost icons that RefreshButtons loads again on the next entry.
    /// </summary>
    public void OnClickBack()
    {
        CVA.Manager.Instance.InvalidateGetItemsOffer();
        _gachaHome._tutorialCollider.SetActive(false);
        if (_backButtonTutorialArrow != null)
        {
            _backButtonTutorialArrow.SetActive(false);
        }
        _gachaHome.BackFromChoice();
        SoundManager.Instance.PlaySoundEffect("button_cancel");

        UIUtils.UnloadTexture(_open1TokenIcon);
        UIUtils.UnloadTexture(_open10TokenIcon);
        UIUtils.UnloadTexture(_buyAllIcon);
    }

    /// <summary>
    /// Hides the roll effect. It moves to the results only after a successful reply, so a logic
    /// error code left in _receiveStep keeps the player on this screen.
    /// </summary>
    private void OnAlphaOver()
    {
        _rollEffect.SetActive(false);
        if (_receiveStep == STEP_OK)
        {
            _gachaHome.GotoResultScreen();
        }
    }

    /// <summary>
    /// Marks success first, then replaces _gachaInventory with the returned "items". resetForGacha
    /// receives the "result" list and returns a soft-currency gain, which is logged when positive.
    /// Common rewards and the new gacha_info are applied to the profile before the bookkeeping
    /// below.
    /// </summary>
    public void OnCGSSuccess(CGSMessage msg)
    {
        _receiveStep = STEP_OK;

        _spinCount++;

        _gachaInventory.Clear();

        ArrayList itemsList = (ArrayList)msg.getValue("items");
        _gachaInventory.ChangeItems(itemsList, false, true);

        System.Collections.ArrayList recvList = (System.Collections.ArrayList)msg.getValue("result");

        int diffSC = _gachaInventory.resetForGacha(recvList);

        if (diffSC > 0)
        {
            AnalyticManager.Instance.TrackECO("SC_SOURCE", null, "SC_SOURCE", diffSC,
                _gachaItem._kontagentId, "SC");
        }

        GameManager.Instance.ParseCommonReward(msg.Table, false, "gacha");

        PlayerInfoManager.Singleton.AccountProfile.LoadGachaJson((System.Collections.Hashtable)msg.getValue("gacha_info"));

        // Claim-all skips the discount and tutorial bookkeeping. One returned item counts a
        // single-draw discount use and closes the gacha tutorial step. More items count a ten-draw
        // use. Both uses are recorded only for non-token costs and keyed by the ten-draw token id.
        if (_isOpneAll)
        {

        }
        else if (_gachaInventory._inventory.Count == 1)
        {
            if (_costType1 != TYPE_TOKEN)
            {
                PlayerInfoManager.Singleton.AccountProfile.addGachaDiscount(_gachaItem._cost_10_itemId, 1);
            }

            _gachaHome.closeTutorial();

            TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_gacha_80);
            TutorialTownManager.Instance.SaveAfterCompleteTutorial();
        }
        else
        {
            if (_costType10 != TYPE_TOKEN)
            {
                PlayerInfoManager.Singleton.AccountProfile.addGachaDiscount(_gachaItem._cost_10_itemId, 10);
            }
        }

        // The server's draw count arrives as a double. It becomes the show index that setShowItem
        // reads on the next refresh.
        int gachaIndex = (int)((double)msg.getValue("current_times"));
        PlayerInfoManager.Singleton.AccountProfile.setGachaShowItemIndex(_gachaItem._id, gachaIndex);

        // One result is charged as the single draw and any other count as the ten draw, which
        // decides whether a token sink event is logged.
        bool isToken = false;
        if (recvList.Count == 1)
        {
            if (_costType1 == TYPE_TOKEN)
            {
                isToken = true;
            }
        }
        else
        {
            if (_costType10 == TYPE_TOKEN)
            {
                isToken = true;
            }
        }
        
        int cost = recvList.Count == 1 ? _cost1 : _cost10;

        Guid gachaGuid = Guid.NewGuid();
        string consumeType = string.Empty;
        if (isToken)
        {
            // The logged token count is 1 for a single result and 10 otherwise.
            int count = recvList.Count == 1 ? 1 : 10;
            consumeType = "TC";
            AnalyticManager.Instance.TrackECO("TC_SINK", null, _gachaItem._kontagentId, count,
                _gachaItem._cost_1_itemId, gachaGuid.ToString(), "TC", _spinCount, true);
        }
        
        if (!_isOpneAll)
        {
        }
        
        // Hard-currency sinks are logged only outside claim-all. The amount comes from
        // GameManager.Instance.HCDiff.
        if (!_isOpneAll)
        {
            if (recvList.Count == 1)
            {
                if (_costType1 == TYPE_HC)
                {
                    consumeType = "HC";
                    AnalyticManager.Instance.TrackECO("HC_SINK", null, _gachaItem._kontagentId, GameManager.Instance.HCDiff,
                        _gachaItem._cost_1_itemId, gachaGuid.ToString(), "HC", _spinCount, true);
                }
            }
            else
            {
                if (_costType10 == TYPE_HC)
                {
                    consumeType = "HC";
                    AnalyticManager.Instance.TrackECO("HC_SINK", null, _gachaItem._kontagentId, GameManager.Instance.HCDiff,
                        _gachaItem._cost_1_itemId, gachaGuid.ToString(), "HC", _spinCount, true);
                }
            }
        }

        // Logs one source event per received item. Items without item data use "indefined" tags
        // and zeros. Otherwise infos reads "tag,rarity,fusion,evolution,score".
        foreach (ItemInventory item in _gachaInventory._inventory)
        {
            ItemData itemData = DataManager.Instance.GetItemData(item._itemDataId);

            string category = itemData != null ? itemData._type.ToString() : "indefined";
            string itemTag = itemData != null ? itemData._kontagentId : "indefined";
            string infos = itemTag + ",0,0,0,0";
            if (itemData != null)
            {
                infos = string.Format("{0},{1},{2},{3},{4}", itemTag, itemData._rareLevel, item._fusionLevel, item._evolutionLevel, item.GetScore());
            }
            
            AnalyticManager.Instance.TrackECO("ITEM_SOURCE", "GACHA", itemTag, item._amount,
                category, gachaGuid.ToString(), consumeType, 0, false, infos);
        }

        // Clears the claim-all flag so the next reply is handled as a normal draw.
        _isOpneAll = false;

        SoundManager.Instance.PlaySoundEffect("gacha_scroll");
        
        // Starts the roll effect and fade, and OnAlphaOver follows from the tween. This path does
        // not re-enable the buttons; OnEnter does.
        _rollEffect.SetActive(true);
        _alphaTween.Play(true);
        SoundManager.Instance.PlaySoundEffect("gacha_white");

        _isInGacha = false;
    }

    /// <summary>
    /// Transport failure. The buttons come back, the effect is hidden and another draw is allowed.
    /// _receiveStep is left as it was.
    /// </summary>
    public void OnCGSError(CGSMessage msg)
    {
        enableButtons(true);
        _rollEffect.SetActive(false);

        _isInGacha = false;
    }

    /// <summary>
    /// Stores the server's code as the step, so OnAlphaOver will not open results. It shows the
    /// matching error box and restores the buttons.
    /// </summary>
    public void OnCGSLogicError(string opType, int errorCode)
    {
        _receiveStep = errorCode;
        UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode.ToString(), null);
        enableButtons(true);
        _rollEffect.SetActive(false);

        _isInGacha = false;
    }

    /// <summary>
    /// Returns true when the balance covers the amount. Otherwise it shows the popup for that
    /// currency and returns false. Token balances are read for the ten-draw token id for both
    /// buttons, and any code other than HC or token is checked against soft currency.
    /// </summary>
    private bool checkMoney(int type, int amount)
    {
        if (type == TYPE_HC)
        {
            if (PlayerInfoManager.Singleton.AccountProfile.HardCurrency >= amount)
            {
                return true;
            }

            GluonCGSManager.Instance.popupNotEnoughMoney(true, "Gacha");
            return false;
        }
        else if (type == TYPE_TOKEN)
        {
            if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.getGachaTokenAmount(_gachaItem._cost_10_itemId) >= amount)
            {
                return true;
            }

            UIMessageBoxManager.Instance.ShowMessageBox(
                 Localization.instance.Get(_gachaItem._noTokenInfo),
                 Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"),
                MB_TYPE.MB_OK, null, true);

            return false;
        }
        else
        {
            if (PlayerInfoManager.Singleton.AccountProfile.SoftCurrency >= amount)
            {
                return true;
            }

            GluonCGSManager.Instance.popupNotEnoughMoney(false, "Gacha");
            return false;
        }
    }

    /// <summary>
    /// Deducts locally only for token costs. Other currency codes are left unchanged here.
    /// </summary>
    private void reduceMoney(int type, int amount)
    {
        if (type == TYPE_TOKEN)
        {
            PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.reduceGachaToken(_gachaItem._cost_10_itemId, amount);
        }
    }

    /// <summary>
    /// Blocks the draw with the server-style error box "148" once the inventory holds
    /// MAX_GACHA_INVENTORY items or more.
    /// </summary>
    private bool checkInventory()
    {
        if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory.Count >= MAX_GACHA_INVENTORY)
        {
            UIMessageBoxManager.Instance.ShowCGSErrorMessageBox("148", null);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Re-entry guard. It is set before a request and cleared by every reply handler and by each
    /// failed pre-check.
    /// </summary>
    bool _isInGacha = false;
    /// <summary>
    /// Sends a claim-all request with count -1 and token currency. It runs no inventory or money
    /// check and does not disable the buttons before sending.
    /// </summary>
    public void OnOpenAll()
    {
        if (_isInGacha) { return; }
        _isInGacha = true;
        SoundManager.Instance.PlaySoundEffect("gacha_button");
        _isOpneAll = true;
        GluonCGSManager.Instance.gacha(this, -1, TYPE_TOKEN, _gachaItem._id);
    }

    /// <summary>
    /// Hard-currency draws first ask for confirmation in an OK/Cancel box, whose answer goes to
    /// OnClickOpen1. Other draws go straight through.
    /// </summary>
    public void OnOpen1()
    {
        if (_isInGacha) { return; }
        if (_costType1 == TYPE_HC)
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_CHECK_WHEN_BUY_IAP")
                , string.Empty, MB_TYPE.MB_OKCANCEL, OnClickOpen1, true);
        }
        else
        {
            DoOpen1();
        }
    }

    private void DoOpen1()
    {
        _isInGacha = true;
        SoundManager.Instance.PlaySoundEffect("gacha_button");

        // The inventory check runs first, so with a full inventory no money popup appears. On
        // failure the guard is released at once.
        if (!checkInventory() || !checkMoney(_costType1, _cost1))
        {
            _isInGacha = false;
            return;
        }

        enableButtons(false);
        _rollEffect.SetActive(true);
        // Rewinds the fade so the Play in OnCGSSuccess starts it from the beginning.
        _alphaTween.Reset();
        _gachaHome.HideItemDetails();

        // Tutorial mode sends a dedicated tutorial request instead of a priced draw.
        if (_gachaHome._isInTutorial)
        {
            GluonCGSManager.Instance.tutorialGacha(this);
        }
        else
        {
            GluonCGSManager.Instance.gacha(this, 1, _costType1, _gachaItem._id);
        }
    }

    /// <summary>
    /// Builds the gacha ad offer. If one is ready, it tags it with a fresh GUID, logs the click and
    /// runs it. Otherwise it shows a no-video warning.
    /// </summary>
    private void OnWatchVideo()
    {
        if (_isInGacha) { return; }
        CVA.Manager.Instance.SetGetItemsOffer(CVA.PlacementType.Gacha);
        if (CVA.Manager.Instance.hasGetItemsOfferToShow)
        {
            CVA.Manager.Instance.selectedGetItemsOffer.GenerateGuid();
            System.Guid adGuid = CVA.Manager.Instance.selectedGetItemsOffer.guid;
            string adType = CVA.Manager.Instance.selectedGetItemsOffer.analyticTypeId.ToString();
            AnalyticManager.Instance.TrackAD("AD", "AD_CLICKED", "VIDEO", adGuid, adType, "ADCOLONY");
            CVA.Manager.Instance.RunGetItemsOffer();
        }
        else
        {
            string title = Localization.instance.Get("IDS_MAIL_WARNING");
            string mEssage = Localization.instance.Get("IDS_ADCOLONY_NO_VIDEO");
            UIMessageBoxManager.Instance.ShowMessageBox(mEssage, title, MB_TYPE.MB_OK, null, true);
        }
    }
    
    /// <summary>
    /// Continues a hard-currency single draw only when OK was pressed. Cancel leaves everything
    /// unchanged.
    /// </summary>
    public void OnClickOpen1(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            DoOpen1();
        }    
    }

    public void OnOpen10()
    {
        if (_isInGacha) { return; }
        if (_costType10 == TYPE_HC)
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_CHECK_WHEN_BUY_IAP")
                , string.Empty, MB_TYPE.MB_OKCANCEL, OnClickOpen10, true);
        }
        else
        {
            DoOpen10();
        }
    }

    /// <summary>
    /// Same steps as DoOpen1 with the ten-draw price and code, but without the tutorial request.
    /// </summary>
    private void DoOpen10()
    {
        _isInGacha = true;
        SoundManager.Instance.PlaySoundEffect("gacha_button");

        if (!checkInventory() || !checkMoney(_costType10, _cost10))
        {
            _isInGacha = false;
            return;
        }

        enableButtons(false);
        _rollEffect.SetActive(true);
        _alphaTween.Reset();
        _gachaHome.HideItemDetails();

        GluonCGSManager.Instance.gacha(this, 10, _costType10, _gachaItem._id);
    }
    
    public void OnClickOpen10(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            DoOpen10();
        }
    }

    /// <summary>
    /// Switches the shine lines and the shine light on or off together.
    /// </summary>
    private void activeShine(bool isEnable)
    {
        foreach (GameObject go in _shinLines)
        {
            go.SetActive(isEnable);
        }

        _shinLight.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// Coroutine that polls every half second until a reply changes the step. Success plays the
    /// effect, while STEP_ERROR restores the buttons. Any other server code leaves the buttons as
    /// OnCGSLogicError set them. The guard is cleared in every case.
    /// </summary>
    private IEnumerator startRoll()
    {
        _receiveStep = STEP_NO_RECEIVE;

        enableButtons(false);

        while (_receiveStep == STEP_NO_RECEIVE)
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (_receiveStep == STEP_OK)
        {
            SoundManager.Instance.PlaySoundEffect("gacha_scroll");

            _rollEffect.SetActive(true);
            _alphaTween.Play(true);
            SoundManager.Instance.PlaySoundEffect("gacha_white");
        }
        else if (_receiveStep == STEP_ERROR)
        {
            enableButtons(true);
            _rollEffect.SetActive(false);
        }

        _isInGacha = false;
    }

    /// <summary>
    /// Returns the position in _datas of the first entry whose item id matches, or -1 when none
    /// does. Placeholder entries count toward the position.
    /// </summary>
    private int getRewardIndex(string id)
    {
        int i = 0;
        foreach (GachaItemShowData itemData in _datas)
        {
            if (id == itemData._item._id)
            {
                return i;
            }

            i++;
        }

        return -1;
    }


    public BoxCollider _tutorialCollider;
    public BoxCollider _tutorialColliderBackButton;
    public GameObject _backButtonTutorialArrow;

    /// <summary>
    /// While any tutorial is unfinished, it shows the tutorial collider and the back-button arrow,
    /// and sets the collider centers to z -30 for the back button and z -5 for this screen.
    /// Otherwise it only hides the arrow.
    /// </summary>
    public void TestTutorialArrowForBackButton()
    {
        if (!TutorialTownManager.Instance.IfAllTutorialHaveFinish())
        {
            _gachaHome._tutorialCollider.SetActive(true);
            if (_backButtonTutorialArrow != null)
            {
                _backButtonTutorialArrow.SetActive(true);
            }
            _tutorialColliderBackButton.center = new Vector3(0, 0, -30);
            _tutorialCollider.center = new Vector3(0, 0, -5);
        }
        else
        {
            if (_backButtonTutorialArrow != null)
            {
                _backButtonTutorialArrow.SetActive(false);
            }
        }
    }

    private void OnStopScrollTo()
    {
    }

    public Transform _godAnchor;
    public Transform _lineAnchor;
    public Transform _leftAnchor;
    /// <summary>
    /// Raises OnSpinEnded when enabling and OnSpinStart when disabling, before the buttons are
    /// toggled. The video button is skipped when Awake removed it.
    /// </summary>
    public void enableButtons(bool isEnable)
    {
        if (isEnable)
        {
            if (OnSpinEnded != null)
            {
                OnSpinEnded();
            }
        }
        else
        {
            if (OnSpinStart != null)
            {
                OnSpinStart();
            }
        }
        if (_watchVideo != null)
        {
            _watchVideo.isEnabled = isEnable;
        }
        _open1.isEnabled = isEnable;
        _open10.isEnabled = isEnable;
        _backBtn.isEnabled = isEnable;
        _openAll.isEnabled = isEnable;
    }

    /// <summary>
    /// Number of successful replies since the last OnEnter, passed to the sink analytics.
    /// </summary>
    private int _spinCount = 0;

    /// <summary>
    /// Time of the last RefreshButtons, read by UpdateIfDiscount.
    /// </summary>
    private float _lastUpdateTime;
    /// <summary>
    /// Set by OnOpenAll and cleared at the end of OnCGSSuccess. It selects the claim-all path in
    /// the reply handling.
    /// </summary>
    private bool _isOpneAll;
}
