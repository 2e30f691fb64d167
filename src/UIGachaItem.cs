/*
 * One gacha of the gacha list (prefab tile): its name, icon and one-draw price, a sign while it
 * is on promotion or daily discount, and the tutorial arrow. A touch picks it. The static
 * helpers price the promotion (a time window with its own HC prices) and the daily discount
 * (the first HC draw of a kind each day), for the tile and for the choice panel.
 */
using UnityEngine;
using System;

public class UIGachaItem : MonoBehaviour
{
	public UILabel _name;
	public UITexture _icon;
	public UILabel _price;
	public GameObject _discount;
	public GameObject _arrow;

	UIGacha _myUIGacha;
	public UIGacha MyUIGacha
	{
		get { return _myUIGacha; }
		set { _myUIGacha = value; }
	}

	GachaItem _myGachaItem;
	public GachaItem MyCachaItem
	{
		get { return _myGachaItem; }
		set { _myGachaItem = value; }
	}

	public void Refresh()
	{
		_name.text = Localization.instance.Get(_myGachaItem._nameIds);
		UIUtils.UnloadTexture(_icon);
		UIUtils.LoadTexture(_icon, "Assets/UI/bundle/Gacha/" + _myGachaItem._iconName + ".png");
		if (_myGachaItem._cost_1_hc > 0)
		{
			_price.text = (IsPromotion(_myGachaItem) ? _myGachaItem._cost_1_hc_discount
				: IsDailyDiscount(_myGachaItem, 1) ? _myGachaItem._1st_cost_1_hc : _myGachaItem._cost_1_hc).ToString();
		}
		else
		{
			_price.text = _myGachaItem._cost_1_itemCount.ToString();
		}
		_discount.SetActive(IsPromotion(_myGachaItem) || IsDailyDiscount(_myGachaItem, 1));
	}

	void OnClick()
	{
		SoundManager.Instance.PlaySoundEffect("button_normal");
		_myUIGacha.OnSelectGachaItem(_myGachaItem);
	}

	public static bool IsPromotion(GachaItem item)
	{
		if (!item._isPromotion || string.IsNullOrEmpty(item._PromotionStart) || string.IsNullOrEmpty(item._PromotionEnd))
		{
			return false;
		}
		return TimeUtils.IsBetweenTime(TimeUtils.GetPSTDateTime(), item._PromotionStart, item._PromotionEnd);
	}

	public static string GetPromotionLeftTime(GachaItem item)
	{
		return TimeUtils.GetSurplusTimeString(TimeUtils.ConvertFromStringWithSplit(item._PromotionEnd, ","));
	}

	// Percent off the HC price of a 1 or 10 draw.
	public static int GetPromotionDiscount(GachaItem item, int count)
	{
		return count == 1 ? PercentOff(item._cost_1_hc_discount, item._cost_1_hc) : PercentOff(item._cost_10_hc_discount, item._cost_10_hc);
	}

	public static string GetPromotionDiscountText(string leftTime, int discount)
	{
		return string.Format(Localization.instance.Get("IDS_GACHA_PROMOTION_DISCOUNT"), discount, leftTime);
	}

	// The first HC draw of each kind is cheaper until it is used (AccountProfile keeps which are).
	public static bool IsDailyDiscount(GachaItem item, int count)
	{
		return item._isDailyDiscount && PlayerInfoManager.Singleton.AccountProfile.HasGachaDiscount(item._id, count);
	}

	public static int GetDailyDiscount(GachaItem item, int count)
	{
		return count == 1 ? PercentOff(item._1st_cost_1_hc, item._cost_1_hc) : PercentOff(item._1st_cost_10_hc, item._cost_10_hc);
	}

	public static string GetDailyDiscountText(int discount)
	{
		return string.Format(Localization.instance.Get("IDS_GACHA_DAILY_DISCOUNT"), discount);
	}

	static int PercentOff(int price, int fullPrice)
	{
		return fullPrice > 0 ? 100 - price * 100 / fullPrice : 0;
	}
}
