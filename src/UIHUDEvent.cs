/*
 * Fills the home-screen tournament panel from a TournamentData: the localized title and type, the
 * grand-prize name and icon, the account's tournament points, a countdown, and a rank that arrives
 * later from a leaderboard request. Init sets all of this, and Update runs Init again whenever the
 * current Normal tournament's HUD icon path or grand prize id differs from the stored one, so the
 * panel follows a tournament change by itself. The checkbox state is read by ShowEventScreen,
 * which swaps TownHome for UIEventScreen and back.
 */
using UnityEngine;
using System;

public class UIHUDEvent : MonoBehaviour 
{
    //------------------- Declarations -------------------------------
	public UISprite background;
	public UILabel title;
	public UILabel type;
	public UILabel prizeValue;
	public UILabel vpValue;
	public UILabel rankValue;
	public UILabel timeLeftValue;
	public UILabel timeLeftDesc;
	public UICheckbox openEventCheckbox;
    public GameObject eventIcon;
	public UISprite prizeIconBorder;

	/// <summary>
	/// Holds the tournament last passed to Init. Update reads its end time and compares against it,
	/// so Init must run before any Update that gets past the GluonManager check.
	/// </summary>
	private TournamentData _tournData = null;
	/// <summary>
	/// Holds the Minutes value seen at the last label refresh. Init resets it to -1, which forces a
	/// redraw while time remains, because a positive TimeSpan's Minutes is 0..59.
	/// </summary>
	private int _triggerMinutes = -1;

	//------------------- Initialization Methods -------------------------------
	// Use this for initialization
	void Awake()
	{
		// Awake, Start and OnInitialize all clear the checkbox, so the panel always starts with
		// the event screen unselected.
		openEventCheckbox.isChecked = false;
	}

	public void Init(TournamentData tournData)
	{
		_tournData = tournData;

		title.text = Localization.instance.Get(tournData._name);
		type.text = Localization.instance.Get("IDS_"+tournData._actionType);

		// init prize
		prizeValue.text = "-";
		if(tournData._grandPrizeId != null)
		{
			ItemData itemData = DataManager.Instance.ItemDataManager.GetItemData(tournData._grandPrizeId);
			// The prize text stays "-" unless the item exists and its role-dependent name is
			// non-empty.
			if(itemData != null
					 && !string.IsNullOrEmpty(itemData._nameIds)
					 && !string.IsNullOrEmpty(Utils.GetRoleDependentString(itemData._nameIds)))
			{
				prizeValue.text = Utils.GetRoleDependentString(itemData._nameIds);
			}
		}

		// init VP
		vpValue.text = Utils.GetSplitNumberString(PlayerInfoManager.Singleton.AccountProfile.GetTournamentVp(_tournData._tournamentId));

		// init rank
		rankValue.text = "-";

		// init time left 
		DateTime endTime = tournData._endTime;
		DateTime t = TimeUtils.GetPSTDateTime();
		_triggerMinutes = -1;
		// Calling Update here fills the time labels at once instead of on the next frame. When
		// Init was itself called from Update, _tournData now equals the current tournament, so
		// this nested Update does not call Init again.
		Update();	// update

		// get rank
		string lbKey = string.Format("player_{0}_leaderboard", _tournData._tournamentId);
		System.Collections.Generic.List<string> entityIds = new System.Collections.Generic.List<string>();
        entityIds.Add(GluonManager.Instance.AccountName);
        // Asks for the single entry of this account. Only OnGetEntryResponse changes the rank, so
        // "-" stays until a matching reply arrives.
        zenmetor.Telbeto.Gluon.Instance.GetLeaderboardEntries(
			lbKey,
			entityIds,
			zenmetor.Telbeto.EntityType.PLAYER,
			OnGetEntryResponse,
			EW_CONST.GLUON_REQUEST_TIMEOUT
			);

		// update icon
		string path = tournData.iconHudPath;
		// A configured HUD icon path wins. Otherwise the grand prize item's icon for the current
		// role is used, with a border that depends on whether the item is part of a set.
		if(string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(tournData._grandPrizeId))
        {
            ItemData itemData = DataManager.Instance.ItemDataManager.GetItemData(tournData._grandPrizeId);
            if(itemData != null)
            {
                path = itemData.GetIconPath(PlayerInfoManager.Singleton.AccountProfile._curRole);
                UIUtils.SetBorderNoStars(prizeIconBorder, UIUtils.IsSetItem(itemData._id));
            }
		}
		UIStageSelectScreen.LoadTextureIcon(eventIcon, path);
	}

	void Update()
	{
		if (GluonManager.Instance == null)
		{
			return;
		}
		
		// update time left
		TimeSpan ts = _tournData._endTime.Subtract(TimeUtils.GetPSTDateTime());

		// The labels are rewritten only when the minutes component changes, so going from 2h05m to
		// 2h04m triggers one refresh and the frames in between do nothing.
		if(ts.Minutes != _triggerMinutes)
		{
			timeLeftValue.text = TournamentData.GetTimeLeftAsString (TournamentTypes.Normal);
			_triggerMinutes = ts.Minutes;
			timeLeftDesc.text = UIUtils.GetTimeDescString();
		}
		
		
		// check whether data changed
		TournamentData currTournData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
		if(currTournData != null
		   && (currTournData.iconHudPath != _tournData.iconHudPath
		   || currTournData._grandPrizeId != _tournData._grandPrizeId))
		{
			Init (currTournData);
		}
	}
    
    void OnInitialize()
    {
        openEventCheckbox.isChecked = false;
    }

	void Start()
	{
		openEventCheckbox.isChecked = false;
	}
	
	void OnDestroy()
	{
		
	}

	void OnGetEntryResponse(zenmetor.Telbeto.GetLeaderboardEntriesMessage getLeaderboardEntriesMessage)
	{
		if(getLeaderboardEntriesMessage.succeeded)
		{
			System.Collections.Generic.List<zenmetor.Telbeto.RankedLeaderboardEntry> entries = getLeaderboardEntriesMessage.response.entries;
			// The rank is set only for exactly one non-null entry. On failure or any other count
			// the "-" stays.
			if(entries.Count == 1 && entries[0] != null)
			{
				rankValue.text = Utils.GetSplitNumberString(entries[0].entryValueRank);
			}
		}
	}

    private void ShowEventScreen()
    {
        // When checked, TownHome is closed and the event screen opened, but only if a current
        // tournament exists. When unchecked, the reverse happens, and only if the event screen is
        // open.
        if (openEventCheckbox.isChecked)
        {
            if (!UIManager.Instance.IsUIOpened("UIEventScreen"))
            {
                TournamentData tournData = TournamentManager.Instance.GetCurrentTournament(TournamentTypes.Normal);
                if(tournData == null)
                {
                    return;
                }

                UIManager.Instance.CloseUI("TownHome");
                UIManager.Instance.OpenUI("UIEventScreen", null);
            }
        }
        else
        {
            if (UIManager.Instance.IsUIOpened("UIEventScreen"))
            {
                UIManager.Instance.CloseUI("UIEventScreen");
                UIManager.Instance.OpenUI("TownHome", null);
            }
        }
    }
}
