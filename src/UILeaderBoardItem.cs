/*
 * Fills one leaderboard row from a ranked entry. SetData computes the absolute rank, sets the
 * rank, name and total labels per LeaderboardTypes, and shows the icon set matching the list
 * category (AP, VP or GS). A row that belongs to the local player or their guild has every UILabel
 * field recolored by reflection.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class UILeaderBoardItem : MonoBehaviour
{

	public UILabel _rankLbl;
    public UILabel _pvpRankLbl;
    public UILabel _nameLbl;
    public UILabel _warriorLbl;
    public UILabel _mageLbl;
    public UILabel _monkLbl;
    public UILabel _totalLbl;
    /// <summary>
    /// Each icon array is shown or hidden as a whole; exactly one category's icons, or none, is
    /// active after SetData.
    /// </summary>
    public GameObject[] _vpIcons;
    public GameObject[] _gsIcons;
    public GameObject[] _apIcons;
    public GameObject _background;
    /// <summary>
    /// Applied to all UILabel fields when the row is the local player's or guild's.
    /// </summary>
    public Color _selectedItemColor = Color.magenta;

    public void SetData(zenmetor.Telbeto.RankedLeaderboardEntry entry, long starIndex, LeaderboardTypes lbType, string gsJson)
    {
        // entryValueRank is relative to the fetched page. For example, entryValueRank 3 with
        // starIndex 21 gives rank 23.
        long rank = entry.entryValueRank + starIndex - 1;
        // Names the object with the rank in hexadecimal, right-aligned to width 16; rank 26
        // becomes "1A" padded with spaces.
        gameObject.name = string.Format("{0,16:X}", rank);
        // Fame rows get no rank text, so _rankLbl keeps whatever it held before.
        if ((lbType != LeaderboardTypes.HallOfFameGuild) &&
            (lbType != LeaderboardTypes.HallOfFamePlayer) &&
            (lbType != LeaderboardTypes.PvpHallOfFamePlayer) &&
            (lbType != LeaderboardTypes.PvpHallOfFameGuild))
        {
            _rankLbl.text = "#" + rank;
        }
        // Default for all types; the fame cases overwrite it with a date.
        _totalLbl.text = entry.value.ToString();

        bool me = false;

        switch (lbType)
        {
            case LeaderboardTypes.PlayerGS:
                _nameLbl.text = entry.extraInfo;
                me = (GluonManager.Instance.AccountName == entry.ownerId);
                // The class labels are cleared first, so a key missing from gsJson leaves that
                // label empty rather than stale.
                if (_mageLbl != null) _mageLbl.text = string.Empty;
                if (_warriorLbl != null) _warriorLbl.text = string.Empty;
                if (_monkLbl != null) _monkLbl.text = string.Empty;
                if (!string.IsNullOrEmpty(gsJson))
                {
                    // gsJson must decode to a JSON object, since the result is cast to Hashtable;
                    // the warrior, mage and monk keys are each optional.
                    Hashtable dict = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(gsJson);
                    if (_warriorLbl != null && dict.ContainsKey("warrior"))
                    {
                        _warriorLbl.text = dict["warrior"].ToString();
                    }
                    if (_mageLbl != null && dict.ContainsKey("mage"))
                    {
                        _mageLbl.text = dict["mage"].ToString();
                    }
                    if (_monkLbl != null && dict.ContainsKey("monk"))
                    {
                        _monkLbl.text = dict["monk"].ToString();
                    }
                }
                break;
            case LeaderboardTypes.PlayerVP:
                _nameLbl.text = entry.extraInfo;
                me = (GluonManager.Instance.AccountName == entry.ownerId);
                break;
            case LeaderboardTypes.PlayerTournament:
                _nameLbl.text = entry.extraInfo;
                me = (GluonManager.Instance.AccountName == entry.ownerId);
                break;
            case LeaderboardTypes.GuildGS:
                _nameLbl.text = entry.ownerId;
                me = (PlayerInfoManager.Singleton.LocalPlayerInfo._guildName == entry.ownerId);
                break;
            case LeaderboardTypes.GuildVP:
                _nameLbl.text = entry.ownerId;
                me = (PlayerInfoManager.Singleton.LocalPlayerInfo._guildName == entry.ownerId);
                break;
            case LeaderboardTypes.GuildTournament:
                _nameLbl.text = entry.ownerId;
                me = (PlayerInfoManager.Singleton.LocalPlayerInfo._guildName == entry.ownerId);
                break;
            // ownerId is split on ';' and the name is the second segment, for example "x;Name"
            // gives "Name"; with no ';' the name is empty. The value is read as a Unix timestamp
            // and shown as a short date.
            case LeaderboardTypes.HallOfFamePlayer:
            case LeaderboardTypes.PvpHallOfFamePlayer:
                string[] arrOfTitleStr = entry.ownerId.Split(';');
                _nameLbl.text = (arrOfTitleStr.Length > 1) ? arrOfTitleStr[1] : string.Empty;
                _totalLbl.text = TimeUtils.ConvertFromUnixTimestamp(entry.value).ToShortDateString();
                break;
            case LeaderboardTypes.HallOfFameGuild:
            case LeaderboardTypes.PvpHallOfFameGuild:
                string[] arrOfGuildName = entry.ownerId.Split(';');
                // Split always returns at least one element, so the first segment is always used;
                // "Guild;x" gives "Guild".
                _nameLbl.text = (arrOfGuildName.Length > 0) ? arrOfGuildName[0] : string.Empty;
                _totalLbl.text = TimeUtils.ConvertFromUnixTimestamp(entry.value).ToShortDateString();
                break;
            // Player rows are matched by comparing the account name with ownerId; guild rows
            // compare the local guild name.
            case LeaderboardTypes.PlayerRankInSurvivalMode:
                _nameLbl.text = entry.extraInfo;
                me = GluonManager.Instance.AccountName.Equals(entry.ownerId);
                break;
            case LeaderboardTypes.PvpPlayerTournamentAp:
                _nameLbl.text = entry.extraInfo;
                me = (GluonManager.Instance.AccountName == entry.ownerId);
                break;
            case LeaderboardTypes.PvpGuildTournamentAp:
                _nameLbl.text = entry.ownerId;
                me = (PlayerInfoManager.Singleton.LocalPlayerInfo._guildName == entry.ownerId);
                break;
            case LeaderboardTypes.PvpPlayerAp:
                _nameLbl.text = entry.extraInfo;
                me = (GluonManager.Instance.AccountName == entry.ownerId);
                break;
            case LeaderboardTypes.PvpGuildAp:
                _nameLbl.text = entry.ownerId;
                me = (PlayerInfoManager.Singleton.LocalPlayerInfo._guildName == entry.ownerId);
                break;
        }

        //==================================================
        // Set AP icon
        //==================================================
        bool isPvP = false;
        // PvP types show the AP icons; fame and survival types show none of the three sets.
        if (lbType == LeaderboardTypes.PvpPlayerAp ||
            lbType == LeaderboardTypes.PvpGuildAp ||
            lbType == LeaderboardTypes.PvpPlayerTournamentAp||
            lbType == LeaderboardTypes.PvpGuildTournamentAp)
        {
            isPvP = true;
        }

        foreach (GameObject icon in _apIcons)
        {
            icon.SetActive(isPvP);
        }

        //==================================================
        // Set VP icon
        //==================================================
        bool isVP = false;
        if (lbType == LeaderboardTypes.PlayerVP ||
            lbType == LeaderboardTypes.GuildVP ||
            lbType == LeaderboardTypes.PlayerTournament ||
            lbType == LeaderboardTypes.GuildTournament)
        {
            isVP = true;
        }

        foreach (GameObject icon in _vpIcons)
        {
            icon.SetActive(isVP);
        }

        //==================================================
        // Set GS icon
        //==================================================
        bool isGs = false;
        if ((lbType == LeaderboardTypes.PlayerGS) ||
            (lbType == LeaderboardTypes.GuildGS))
        {
            isGs = true;
        }

        foreach (GameObject icon in _gsIcons)
        {
            icon.SetActive(isGs);
        }
 
        // Only even ranks touch the background, deactivating it; odd ranks leave its current
        // state.
        if (rank % 2 == 0)
        {
            _background.SetActive(false);
        }

        if (me)
        {
            // Scans all instance fields, public and non-public, and recolors each non-null field
            // whose declared type is exactly UILabel.
            Type t = typeof(UILeaderBoardItem);
            FieldInfo[] infoArr = t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

            foreach (FieldInfo info in infoArr)
            {
                if (info.FieldType.Equals(typeof(UILabel)))
                {
                    UILabel l = (UILabel)info.GetValue(this);
                    if (l != null)
                    {
                        l.color = _selectedItemColor;
                    }
                }
            }
        }
    }
}
