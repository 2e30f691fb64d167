/*
 * The daily bonus screen ("Daily Bonus"), opened by the town hub when today's bonus is still to be
 * claimed: shows the day's reward (the days the account was active pick the entry) and claims it
 * on the server, which grants it once a server day.
 */
using System.Collections;
using UnityEngine;
using zenmetor.Telbeto;
using Zenmetor.Utils;

public class UIDailyBonus : MonoBehaviour
{
	public static bool _isOpen = false;

	public UILabel _dayLabel;
	public UILabel _rewardLabel;

	private DailyBonusData _reward;
	private bool _claiming = false;

	void OnInitialize()
	{
		_isOpen = true;
		_claiming = false;
		DailyBonusDataList list = DailyBonusManager.instance.CurDailyBonusList;
		_reward = list.dataList.Count > 0 ? list.dataList[PlayerInfoManager.Singleton.AccountProfile._activeDays % list.dataList.Count] : null;
		if (_reward != null)
		{
			_dayLabel.text = _reward.day.ToString();
			_rewardLabel.text = _reward.amount + " " + Utils.GetRoleDependentString(DataManager.Instance.GetItemData(_reward.reward_item_id)._nameIds);
		}
	}

	void OnClaimButtonClick()
	{
		if (!DailyBonusManager.instance.isBonusReady || _reward == null)
		{
			Close();
			return;
		}
		if (_claiming)
		{
			return;
		}
		_claiming = true;
		Hashtable ht = new Hashtable();
		ht.Add("messageType", "daily_bonus");
		ht.Add("op_type", "claim");
		ht.Add("day", _reward.day);
		ht.Add("item_id", _reward.reward_item_id);
		ht.Add("value", Utils.DesEncrypt(_reward.amount.ToString()));
		Utils.CustomGameServerMessage(EW3Json.jsonEncode(ht), GameManager.Instance.CGSID, OnClaimResponse);
	}

	void OnClaimResponse(CustomGameServerMessageMessage cgsmm)
	{
		_claiming = false;
		if (cgsmm.succeeded)
		{
			Hashtable ht = (Hashtable)EW3Json.jsonDecode(cgsmm.response.payload as string);
			AccountProfile account = PlayerInfoManager.Singleton.AccountProfile;
			account._dailyBonusClaimTime = (int)(double)ht["_dailyBonusClaimTime"];
			account._activeDays = (int)(double)ht["_activeDays"];
			GameManager.Instance.ParseCommonReward(ht, true);
			DailyBonusManager.instance.Init();
			SoundManager.Instance.PlaySoundEffect("money_loot");
		}
		else
		{
			string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
			if (!string.IsNullOrEmpty(errorCode))
			{
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode);
			}
		}
		Close();
	}

	void Close()
	{
		_isOpen = false;
		UIManager.Instance.CloseUI("Daily Bonus");
	}
}
