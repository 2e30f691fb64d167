/*
 * The month card: bought as an IAP pack (StoreDataManager._monthCardIAP), it runs thirty days from
 * the purchase (AccountProfile._lastMonthCardTime, Unix seconds), during which the town offers the
 * day's gems once a day (_claimMonthCard). _remaining is the days left; _isOpen puts the card on
 * the currency shop.
 */
using UnityEngine;
using System;

public class UIMonthCard : MonoBehaviour
{
	public const int k_days = 30;

	public static bool _isOpen = true;
	public static int _remaining = 0;
	public static bool _claimMonthCard = false;

	public static void CheckMonthCard()
	{
		AccountProfile account = PlayerInfoManager.Singleton.AccountProfile;
		if (account._lastMonthCardTime <= 0)
		{
			_remaining = 0;
		}
		else
		{
			TimeSpan used = DateTime.UtcNow - TimeUtils.ConvertFromUnixTimestamp(account._lastMonthCardTime);
			_remaining = Mathf.Max(0, k_days - (int)used.TotalDays);
		}
		_claimMonthCard = _remaining > 0;
	}

	// A month card was just bought: it starts now, today's gems not yet claimed.
	public static void PreMonthCard()
	{
		AccountProfile account = PlayerInfoManager.Singleton.AccountProfile;
		account._lastMonthCardTime = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		account._haveClaimMonthCardToday = false;
		CheckMonthCard();
	}

	void OnClose()
	{
		UIManager.Instance.CloseUI("UIMonthCard");
	}
}
