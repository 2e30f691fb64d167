using System;

public class UIReviveBase : GestureProcessor
{
	public UILabel		_reviveButton;
	public UISprite		_hcIcon;
	public UILabel		_revivePotion;

	/// <summary>
	/// Shows one revive option: when the player holds any "potion_revive" items, only the potion
	/// label with the count; otherwise only the hard-currency button and icon, with the cost from
	/// the current level's data. For example, 3 potions formats the potion text with 3 and hides
	/// the button and icon.
	/// </summary>
	protected void InitReviveButton()
	{
		PlayerInventory curInventory	= PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory;
		int potionCount					= curInventory.GetItemCount("potion_revive");

		int currLevel				= PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
		PLevelData currentLevelData	= DataManager.Instance.GetCurrentClassLevelData(currLevel);
		if(potionCount > 0)
		{
			string formatString			= Localization.instance.Get("IDS_REVIVE_POTION_REVIVE");
			_reviveButton.gameObject.SetActive(false);
			_hcIcon.gameObject.SetActive(false);
			_revivePotion.gameObject.SetActive(true);
			_revivePotion.text = string.Format(formatString, potionCount);
		}
		else
		{
			string formatString			= Localization.instance.Get("IDS_REVIVE_HC_REVIVE");
			_reviveButton.gameObject.SetActive(true);
			_reviveButton.text			= string.Format(formatString, currentLevelData._reviveHc);
			_hcIcon.gameObject.SetActive(true);
			_revivePotion.gameObject.SetActive(false);
		}
	}

	

	/// <summary>
	/// Pays for a revive with a potion first and with hard currency second. If neither is possible,
	/// it only shows a message box, and OnClickCallback handles the reply.
	/// </summary>
	protected void OnRevive(Action onPostRevive)
	{
		bool reviveSuccess = false;

		PlayerInventory curInventory	= PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory;
		int potionCount					= curInventory.GetItemCount("potion_revive");
		int currLevel					= PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel;
		PLevelData currentLevelData		= DataManager.Instance.GetCurrentClassLevelData(currLevel);

		if(potionCount > 0)
		{
			ItemInventory revivePotion	= curInventory.GetItem("potion_revive");
			// The attributes string stays empty if the item or its item data is missing; it is
			// passed as the last analytics argument.
			string attributes = string.Empty;
			if (revivePotion != null)
			{
				ItemData data = DataManager.Instance.GetItemData(revivePotion._itemDataId);
				if (data != null)
				{
					attributes = string.Format("{0},{1},{2},{3},{4}", data._kontagentId, data._rareLevel, revivePotion._fusionLevel, revivePotion._evolutionLevel, revivePotion.GetScore());
				}
			}
			curInventory.RemoveItem("potion_revive", 1);
			reviveSuccess				= true;
			// Potion revives add to RpCost, while currency revives add to ReviveUsed below.
			BattleSummary.Instance.RpCost++;

			Guid guid = System.Guid.NewGuid();
			AnalyticManager.Instance.TrackECO("ITEM_SINK", "SACRIFICE", "potion_revive", 1, "potion_revive", guid.ToString(), string.Empty, 0, false, attributes);
		}
		else if(PlayerInfoManager.Singleton.AccountProfile.HardCurrency >= currentLevelData._reviveHc)
		{
			PlayerInfoManager.Singleton.AccountProfile.ReduceHardCurrency(currentLevelData._reviveHc);
			Guid id	= System.Guid.NewGuid();
			AnalyticManager.Instance.TrackECO("HC_SINK", null, "revive", currentLevelData._reviveHc, "revive", id.ToString(), "HC", 0, true);
			BattleSummary.Instance.ReviveUsed++;
			reviveSuccess				= true;
		}
		else
		{
			string msg = Localization.instance.Get("IDS_HC_NOT_ENOUGH");
			UIMessageBoxManager.Instance.ShowMessageBox(msg, string.Empty, MB_TYPE.MB_OKCANCEL, OnClickCallback, true);
		}

		// After a payment, the revive UI closes. In single mode, the home UI opens and a REVIVE
		// command for the local player's object is sent right away. The caller's callback runs
		// last, and only when the revive was paid.
		if(reviveSuccess)
		{
			UIManager.Instance.CloseUI("BattleReviveUI");
			if (GameManager.Instance.CurrGameMode == GameManager.EW_GAME_MODE.SINGLE)
			{
				UIManager.Instance.OpenUI("HomeUI", null);
				CommandManager.Instance.Send( EWCommand.CMD.REVIVE, null, EW_PARAM_TYPE.NONE, null, EW_PARAM_TYPE.NONE, null, EW_PARAM_TYPE.NONE,
					ObjectManager.Instance.GetMyActionController().ObjectID, EWCommand.STATE.RIGHTNOW, true );
			}
			if(onPostRevive != null)
			{
				onPostRevive();
			}
		}
	}

	/// <summary>
	/// OK on the not-enough-currency box opens the purchase shortcut; Cancel does nothing.
	/// </summary>
	public void OnClickCallback(ID_BUTTON buttonID)
	{
		switch(buttonID)
		{
			case ID_BUTTON.ID_OK:
				UIMessageBoxManager.Instance.ShowShortcutIAP (null, true);
				break;
			case ID_BUTTON.ID_CANCEL:
				break;
		}
	}
}
