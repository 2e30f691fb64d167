/*
 * Fills one prize slot from a GachaItemShowData. Null data hides the slot. An unrevealed mystery
 * item shows only a rarity-coloured background and the question anchor. Any other item shows its
 * rarity background and icon texture and, for equipment not yet hit, an up or down max-comparison
 * marker. Taps open or close the detail panel of the owning UIGacha.
 */
using UnityEngine;
public class RALNOFENGachaItem : MonoBehaviour
{
    public UILabel _max;
    public UITexture _icon;
    public GameObject _questAnchor;
    public UISprite _iconBg;
    public UISprite _border;
	public UISprite _highlight;
    public ItemData _itemData;
    private bool _isActive = false; //selected
    public UIGacha _gacha;
	/// <summary>
	/// Starts true so a slot tapped before setup only hides the details.
	/// </summary>
	private bool _isMystery = true;
	// Use this for initialization
	void Start ()
	{
		_isActive = false;
    }
    void Update()
    {

    }
    public void setup(GachaItemShowData data)
    {
        // Selection is reset on every setup, but the highlight sprite itself only changes through
        // SetSelected.
        _isActive = false;
        _isMystery = false;
        if(data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

		_itemData = data._item;

        if(data._item != null)
        {
            UIUtils.SetBorderNoStars(_border, UIUtils.IsSetItem(data._item));
        }
        else
        {
            UIUtils.SetBorderNoStars(_border, false);
        }

        // For a mystery slot the background comes from the unknown rarity index, not the item, and
        // the method returns before the icon or texture is touched.
        if (data._isQuestion  && !data._isHit)
        {
			_questAnchor.SetActive(true);
            _iconBg.spriteName = UIGlobalSettings._colorSprites[data._unknownItemRarity];
            _icon.gameObject.SetActive(false);
			_max.text = string.Empty;
			_isMystery = true;
			return;
        }
		else
		{
        _questAnchor.SetActive(false);
        // data._item is read here without a null check, so a non-mystery entry must carry an item.
        _iconBg.spriteName = UIGlobalSettings._colorSprites[data._item._rareLevel];

        if (ItemInventory.IsEquipment(data._item))
        {
			string posStr = data._item._equipmentScore + " ";
			if(data._compareScore > 0)
				posStr += ItemInventory.GetUpString(data._compareScore.ToString());
			else if(data._compareScore < 0)
				posStr += ItemInventory.GetDownString(Mathf.Abs(data._compareScore).ToString());
        }
        else
        {
        }

        if (ItemInventory.IsEquipment(data._item) && !data._isHit)
        {
            string maxStr = string.Empty ;
			// A comparison of zero leaves the label empty; the sign picks the up or down string
			// and only the magnitude is printed.
			if(data._compareMax > 0)
                                maxStr += ItemInventory.GetUpString(data._compareMax.ToString());
			else if(data._compareMax < 0)
                                maxStr += ItemInventory.GetDownString(Mathf.Abs(data._compareMax).ToString());
            _max.text = maxStr;
        }
        else
        {
            _max.text = string.Empty;
        }
        _icon.gameObject.SetActive(true);
        _icon.mainTexture = data._tex;

		}

    }

    void OnSelectItem()
    {
		if(_isMystery) {
			_gacha.HideItemDetails();
			return ;
		}
        // _isActive only changes in setup and SetSelected, so this toggle works only if the owner
        // calls SetSelected when it shows or hides details.
        if (!_isActive)
        {
			_gacha.ShowItemDetails(this);
        }
        else
        {
			_gacha.HideItemDetails();
        }
    }

    void OnDeselectItem()
    {
        _gacha.HideItemDetails();
    }

    public void SetSelected(bool isActive)
    {
        if (isActive)
        {
            _isActive = true;
           _highlight.gameObject.SetActive(true);
        }
        else
        {
            _isActive = false;
            _highlight.gameObject.SetActive(false);
        }
    }
}
