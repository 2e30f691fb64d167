/*
 * Keeps the local account's profiles and a list of other players in the town room, and converts
 * this state to and from the flat name/value player attributes stored on the server. Saving
 * refreshes the table info first, then builds an attribute list from the matchmaking, preview,
 * account-shared and, when allowed, per-role groups, and hands it to GluonManager. Loading walks a
 * server attribute list and routes each known name into the account profile, one of the three role
 * profiles (index 0 mage, 1 warrior, 2 monk) or a GameManager static. Other players come from an
 * asynchronous room query, and their public attributes from a separate asynchronous lookup.
 * SaveManager at the end turns objects into XML strings or files and back, and its Encrypt and
 * Decrypt return their input unchanged.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using zenmetor.Telbeto;
using Zenmetor.Utils;


/// <summary>
/// Unity component used as a single instance through Singleton; it also registers with
/// RestartManager so a game restart can clear that reference.
/// </summary>
public class PlayerInfoManager : MonoBehaviour, IRestartable
{
  /// <summary>
  /// Set only by the first Awake; cleared by Restart, or by OnDestroy of that same instance.
  /// </summary>
  static private PlayerInfoManager _inst = null;

  /// <summary>
  /// Set to null by SendQueryPlayersRequest while a room query is pending, and replaced by a new
  /// list only when the query succeeds, so it stays null after a failed query; the readers below
  /// check for null.
  /// </summary>
  public List<EWPlayerInfo> _loadedPlayerInfo = new List<EWPlayerInfo>();
  bool _saveFlag = false;

  /// <summary>
  /// Both infos are refreshed by UpdateTableInformation; the local one is also filled with the
  /// guild name on load, while the table copy supplies level, class and property to the saved
  /// attributes.
  /// </summary>
  private EWPlayerInfo _localPlayerInfo = new EWPlayerInfo();
  private EWPlayerInfo _localPlayerInfoForTable = new EWPlayerInfo();

  public AccountProfile _accountProfile = new AccountProfile();
  public PlayerInventory _combatInventory = new PlayerInventory();

  public string _queryName = null;

  static public PlayerInfoManager Singleton { get { return _inst; }}

  public PlayerInventory CombatInventory { get { return _combatInventory; } }
  public bool SaveFlag { get { return _saveFlag; } set { _saveFlag = value; } }


  /// <summary>
  /// A second instance removes only this component, not its GameObject, and returns before
  /// registering, so only the first instance is ever known to RestartManager.
  /// </summary>
  void Awake()
  {
      if (_inst != null)
        {
            Destroy(this);
            return;
        }

      _inst = this;
      RestartManager.Instance.RegisterRestartable(this);
    }

  /// <summary>
  /// Clears the static reference only; Singleton returns null until another instance's Awake runs.
  /// </summary>
  public void Restart()
    {
      _inst = null;
    }

    /// <summary>
    /// Clears the reference only when the registered instance is destroyed, so destroying a
    /// duplicate leaves the live one reachable.
    /// </summary>
    void OnDestroy() {
        if(_inst == this) {
            _inst = null;
        }
    }

  /// <summary>
  /// Runs on resume only (pause is false), re-syncing game time with the server; no completion
  /// callback is given.
  /// </summary>
  void OnApplicationPause(bool pause)
    {
      if(pause == false)
        {
          GluonManager.Instance.CalibrateTimeByServerTime(null);
        }
    }

  public AccountProfile AccountProfile
    {
      get { return _accountProfile; }
    }

  public EWPlayerInfo LocalPlayerInfo
    {
      get { return _localPlayerInfo; }
    }

    private class Logger : LoggerSingleton<Logger> {
        public Logger() {
            SetLoggerName("PlayerInfoManager");
        }
    }

    /// <summary>
    /// Counts profiles marked used and maps the count to a label: one gives "1st", two give "2nd",
    /// and any other count, including zero, gives the last string, e.g. three used profiles return
    /// it as well.
    /// </summary>
    public string GetCharacterChosen()
    {
        int num = 0;
        foreach(PlayerProfile profile in AccountProfile._playerProfiles)
        {
            if(profile._used)
                ++num;
        }

        if(num == 1)
        {
            return "1st";
        }
        else if(num == 2)
        {
            return "2nd";
        }
        else
        {
            return "3th";
        }
    }

  /// <summary>
  /// The local player is checked first, then the loaded list in order, returning the first id
  /// match; null when nothing matches or while a room query is pending.
  /// </summary>
  public EWPlayerInfo GetPlayerInfoByID(string id)
    {
      if(_localPlayerInfo._id == id)
        return _localPlayerInfo;

      if(_loadedPlayerInfo != null)
      {
        foreach(EWPlayerInfo player in _loadedPlayerInfo)
        {
          if(player._id == id)
            return player;
        }
      }

      return null;
    }

  /// <summary>
  /// Returns a copy of the loaded list, or null while a room query is pending or after one failed.
  /// </summary>
  public EWPlayerInfo[] GetOtherPlayers()
    {
      if(_loadedPlayerInfo == null)
        return null;
      return _loadedPlayerInfo.ToArray();
    }

  /// <summary>
  /// True as soon as any profile is marked used; false for an empty profile list.
  /// </summary>
  public bool IsPlayerUsed()
    {
      foreach(PlayerProfile profile in AccountProfile._playerProfiles)
      {
        if(profile._used)
          return true;
      }
      return false;
    }

  /// <summary>
  /// Out-of-range ids fall back to role 0, e.g. 5 becomes 0, so the ROLE_NAMES lookup below stays
  /// in bounds.
  /// </summary>
  public void SelectCharacter(int roleId)
    {
      if(roleId < 0 || roleId > 2)
        roleId = 0;

      // Analytics fire only on an actual change, but the table info is refreshed on every call.
      if (_accountProfile._curRole != roleId)
      {
          _accountProfile._curRole = roleId;
          AnalyticManager.Instance.TrackCharacterChoice(EW_CONST.ROLE_NAMES[_accountProfile._curRole]);
      }
      UpdateTableInformation();
    }

  public void UpdateTableInformation()
    {
      _localPlayerInfoForTable.UpdateTableInfo();
      _localPlayerInfo.UpdateTableInfo();
      // Marks the local info as ready even when nothing was downloaded, e.g. after
      // CreateDefaultProfiles.
      _localPlayerInfo._haveDonwloadedData = true;
    }

  /// <summary>
  /// Replaces the whole account profile, then selects its default role so the table info reflects
  /// the new profile.
  /// </summary>
  public void CreateDefaultProfiles()
    {
      _accountProfile = new AccountProfile();
      _accountProfile.CreateDefault();
      SelectCharacter(_accountProfile._curRole);
    }

  /// <summary>
  /// The table info is refreshed before serializing because the matchmaking and preview attributes
  /// read from _localPlayerInfoForTable.
  /// </summary>
  private void UpdateSaveData()
  {
      UpdateTableInformation();
      List<PlayerAttribute> attributes = SerializeAttributesForRole(_accountProfile._curRole);
      GluonManager.Instance.SaveMyAttributes(attributes);
  }

  /// <summary>
  /// Always returns true; the server save is handed off and its outcome is not awaited here.
  /// </summary>
  [ContextMenu("SaveGameData")]
  public bool SaveGameData()
    {
      //attributes
      UpdateSaveData();
      return true;
    }

    /// <summary>
    /// Same path as UpdateSaveData, plus the inventories of all three roles appended as raw JSON
    /// without passing through Encrypt; requires at least three role profiles.
    /// </summary>
    public bool CheatSaveGameData()
    {
       UpdateTableInformation();
       List<PlayerAttribute> attributes = SerializeAttributesForRole(_accountProfile._curRole);

       //save all inventory
       string mage_inventory = _accountProfile._playerProfiles[0].SavePlayerProfileInventoryJson();
       GluonUtils.CreatePlayerAttribute("mage_inventory", mage_inventory, attributes);

       string warrior_inventory = _accountProfile._playerProfiles[1].SavePlayerProfileInventoryJson();
       GluonUtils.CreatePlayerAttribute("warrior_inventory", warrior_inventory, attributes);

       string monk_inventory = _accountProfile._playerProfiles[2].SavePlayerProfileInventoryJson();
       GluonUtils.CreatePlayerAttribute("monk_inventory", monk_inventory, attributes);

       GluonManager.Instance.SaveMyAttributes(attributes);
       return true;
    }

  [ContextMenu("ShowDebugInfo")]
  public void ShowDebugInfo()
  {
      _accountProfile.ShowDebugInfo();
  }

  /// <summary>
  /// Nulls the list first so readers can tell a query is pending, then requests the players of the
  /// town room, passing 30 as the final argument.
  /// </summary>
  public void SendQueryPlayersRequest()
  {
    _loadedPlayerInfo = null;

    Gluon.Instance.GetPlayersInRoom(
      GluonManager.Instance._townRoomName,
      new GetPlayersInRoomMessage.OnResponse(OnGetPlayersInRoonResponse),
      30);
  }

  /// <summary>
  /// On failure nothing is changed, so the list stays null.
  /// </summary>
  private void OnGetPlayersInRoonResponse(GetPlayersInRoomMessage getPlayersInRoomMessage)
  {
      if (getPlayersInRoomMessage.complete == true && getPlayersInRoomMessage.succeeded)
      {
          _loadedPlayerInfo = new List<EWPlayerInfo>();
          List<string> checkIdList = new List<string>();
          // Walks the response from last to first, skipping the local player, entries whose
          // nickname is longer than their id, and repeated nicknames, so of two entries with the
          // same nickname only the later one in the response is kept.
          for (int idx = getPlayersInRoomMessage.response.players.Count - 1; idx >= 0; idx--)
          {
              PlayerInfo info = getPlayersInRoomMessage.response.players[idx];

              if (info.playerId == Gluon.Instance.playerInfo.playerId)
                  continue;

              EWPlayerInfo habitantInfo = new EWPlayerInfo();
              habitantInfo._id = info.playerId;
              habitantInfo.Nickname = info.nickName;

              bool bCustomPlayer = false;

              //Check if there is another pre-create player with same name.
              if (info.nickName.Length > info.playerId.Length)
              {
                  bCustomPlayer = true;
              }

              // checkIdList holds nicknames, not ids; a custom entry is neither added nor
              // recorded.
              if (!checkIdList.Contains(info.nickName) && !bCustomPlayer)
              {
                  checkIdList.Add(info.nickName);
                  _loadedPlayerInfo.Add(habitantInfo);
              }

              // Checked after each non-self entry, so with an NPC count of 2 and three distinct
              // players A, B, C the loop adds C and B and stops; with a count of 0 the first kept
              // entry is still added before the break.
              if (_loadedPlayerInfo.Count >= GameSettings.Instance.LODSettings.GetNPCCount())
              {
                  break;
              }
          }
      }
      else
      {
      }
  }

  /// <summary>
  /// Returns the first level, in config order, whose state for the current profile is NEW_UNLOCK,
  /// or null if there is none.
  /// </summary>
  public string GetNewUnlockLevelName()
  {
      foreach (LevelData info in LevelManager.Singleton.LevelsConfig._levels)
      {
          if (this.AccountProfile.CurPlayerProfile.GetLevelState(info._level) == EW_LEVEL_STATE.NEW_UNLOCK)
          {
              return info._level;
          }
      }
      return null;
  }

    #region attr init
    /// <summary>
    /// Known names are copied into the info and unknown ones ignored; a repeated name overwrites
    /// the earlier value. UpdateCurrentClassData runs once after the loop so it sees the final
    /// level and class; Convert.ToInt32 throws on non-numeric values.
    /// </summary>
    static public void InitializePlayerAttributes(EWPlayerInfo player, List<zenmetor.Telbeto.PlayerAttribute> attributes) {
        foreach(zenmetor.Telbeto.PlayerAttribute itr in attributes) {
            if (itr.name == "level") {
                player._level = Convert.ToInt32(itr.value);
            }
            else if (itr.name == "latest_character") {
                player._class = Convert.ToInt32(itr.value);
            }
            else if (itr.name == "version") {
                player._version = itr.value.ToString();
            }
            else if (itr.name == "property") {
                player.SetProperty(itr.value.ToString());
            }
            else if (itr.name == "guild_name") {
                player._guildName = itr.value.ToString();
            } else if (itr.name == "loginTime") {
                player._lastLoginTime = Convert.ToInt32(itr.value);
            } else if (itr.name == "save_version") {
                player._saveVersion = itr.value.ToString();
            }
        }
        player.UpdateCurrentClassData();
    }

    /// <summary>
    /// Adds the basic and quest-progress JSON for one role; a roleID outside 0 to 2 adds nothing.
    /// Encrypt runs in every case, and needEncrypt only chooses which of the two strings is stored.
    /// </summary>
    void SerializeCharacterIndividualAttributes(List<PlayerAttribute> attributes, int roleID, bool needEncrypt = true)
    {
        if (roleID == 0)
        {
            string mage_basic_profile = _accountProfile._playerProfiles[0].SavePlayerProfileCommonJson();
            string mage_basic_profile_encrypted = SaveManager.Encrypt(mage_basic_profile);
            GluonUtils.CreatePlayerAttribute("mage_basic", needEncrypt ? mage_basic_profile_encrypted : mage_basic_profile, attributes);

            string mage_quest_progress = _accountProfile._playerProfiles[0].SavePlayerProfileQuestJson();
            string mage_quest_progress_encrypted = SaveManager.Encrypt(mage_quest_progress);
            GluonUtils.CreatePlayerAttribute("mage_quest_progress", needEncrypt ? mage_quest_progress_encrypted : mage_quest_progress, attributes);
        }
        else if (roleID == 1)
        {
            string warrior_basic_profile = _accountProfile._playerProfiles[1].SavePlayerProfileCommonJson();
            string warrior_basic_profile_encrypted = SaveManager.Encrypt(warrior_basic_profile);
            GluonUtils.CreatePlayerAttribute("warrior_basic", needEncrypt ? warrior_basic_profile_encrypted : warrior_basic_profile, attributes);

            string warrior_quest_progress = _accountProfile._playerProfiles[1].SavePlayerProfileQuestJson();
            string warrior_quest_progress_encrypted = SaveManager.Encrypt(warrior_quest_progress);
            GluonUtils.CreatePlayerAttribute("warrior_quest_progress", needEncrypt ? warrior_quest_progress_encrypted : warrior_quest_progress, attributes);
        }
        else if (roleID == 2)
        {
            string monk_basic_profile = _accountProfile._playerProfiles[2].SavePlayerProfileCommonJson();
            string monk_basic_profile_encrypted = SaveManager.Encrypt(monk_basic_profile);
            GluonUtils.CreatePlayerAttribute("monk_basic", needEncrypt ? monk_basic_profile_encrypted : monk_basic_profile, attributes);

            string monk_quest_progress = _accountProfile._playerProfiles[2].SavePlayerProfileQuestJson();
            string monk_quest_progress_encrypted = SaveManager.Encrypt(monk_quest_progress);
            GluonUtils.CreatePlayerAttribute("monk_quest_progress", needEncrypt ? monk_quest_progress_encrypted : monk_quest_progress, attributes);
        }
    }

    /// <summary>
    /// Reads level and class from the table copy, so UpdateTableInformation must have run first to
    /// make them current.
    /// </summary>
    void SerializeMatchmakingAttributes(List<PlayerAttribute> attributes)
    {
        GluonUtils.CreatePlayerAttribute("level", _localPlayerInfoForTable._level, attributes);
        GluonUtils.CreatePlayerAttribute("latest_character", _localPlayerInfoForTable._class, attributes);
        GluonUtils.CreatePlayerAttribute("version", AppVersion.GetCurrentVersionString(), attributes);
    }

    void SerializePreviewAttributes(List<PlayerAttribute> attributes)
    {
        GluonUtils.CreatePlayerAttribute("property", _localPlayerInfoForTable.GetProperty(), attributes);
    }

    /// <summary>
    /// device_token is always sent empty; jb_flag is added only on a jailbroken device and
    /// hackflag2 only when the stored flag is positive, so their absence means no flag.
    /// </summary>
    void SerializeAccountSharedAttributes(List<PlayerAttribute> attributes, bool needEncrypt = true)
    {
        string acc_common = _accountProfile.SaveAccountCommonJson();
        string acc_common_encrypted = SaveManager.Encrypt(acc_common);

        GluonUtils.CreatePlayerAttribute("account_shared", needEncrypt ? acc_common_encrypted : acc_common, attributes);
        GluonUtils.CreatePlayerAttribute("role_current", _accountProfile._curRole, attributes);
        GluonUtils.CreatePlayerAttribute("device_token", string.Empty, attributes);
        GluonUtils.CreatePlayerAttribute("plantform", Application.platform.ToString(), attributes);
        GluonUtils.CreatePlayerAttribute("language", LocalizationContainer.CurSystemLang, attributes);
        GluonUtils.CreatePlayerAttribute("language_system", LocalizationInfo.GetLanguage(), attributes);

        GluonUtils.CreatePlayerAttribute("bundle_pregress", _accountProfile._bundleProgress, attributes);

        GluonUtils.CreatePlayerAttribute("timezone", TimeZone.CurrentTimeZone.StandardName, attributes);

        GluonUtils.CreatePlayerAttribute("mage_unlock", GameManager._mageUnlock, attributes);

        if (Integrity.IsJailbroken())
        {
            GluonUtils.CreatePlayerAttribute("jb_flag", 1, attributes);
        }

        if (PlayerInfoManager.Singleton.AccountProfile._hackFlag > 0)
        {
            GluonUtils.CreatePlayerAttribute("hackflag2", PlayerInfoManager.Singleton.AccountProfile._hackFlag, attributes);
        }
    }

    //Serialization: We need two to seperate the sync and async saving.
    public List<PlayerAttribute> SerializeAttributesForRole(int roleID)
    {
        // The matchmaking, preview and account-shared groups are always included; roleID indexes
        // _playerProfiles without a range check, so it must be 0 to 2.
        List<PlayerAttribute> attributes = new List<PlayerAttribute>();
        SerializeMatchmakingAttributes(attributes);
        SerializePreviewAttributes(attributes);
        SerializeAccountSharedAttributes(attributes);

        //don't save if user has empty equiped ID
        bool equipedIdValid = _accountProfile._playerProfiles[roleID].CheckEquipedId();
        // With an invalid equipped id the role's own data is left out, so the server keeps its
        // previous per-role values while the shared groups are still updated.
        if (!equipedIdValid)
        {
            return attributes;
        }

        SerializeCharacterIndividualAttributes(attributes, roleID);
        return attributes;
    }

    //Deserialization.
    public void DeserializeAttributes(List<PlayerAttribute> attributes)
    {
      //init id for stability
      _localPlayerInfoForTable._id = GluonManager.Instance.AccountName;

      // Each known name is routed to its field and unknown names are ignored; a repeated name
      // overwrites the earlier one. No exception is caught here, so a malformed value stops the
      // loop and the later attributes are not applied.
      foreach(PlayerAttribute at in attributes)
      {
        switch(at.name)
        {
          case "account_shared":
          {
            // Account-wide JSON goes through Decrypt before loading, as do the basic, inventory
            // and quest-progress values; tokens, tower, skill and equipment values are parsed as
            // stored.
            string accInfoJson = SaveManager.Decrypt(at.value.ToString());
            _accountProfile.LoadAccountCommonJson(accInfoJson);
            break;
          }

          case "account_server":
          {
            string accInfoJson = SaveManager.Decrypt(at.value.ToString());
            _accountProfile.LoadAccountServerJson(accInfoJson);
            break;
          }

        case "save_version":
        {
            _accountProfile._saveVersion = at.value.ToString();
            break;
        }

          case "hackflag2":
          {
            _accountProfile._hackFlag = Convert.ToInt32(at.value.ToString());
            break;
          }

          case "cheat_flag":
          {
              GameManager._cheatFlag = Convert.ToInt32(at.value.ToString());
              break;
          }

          case "mage_unlock":
          {
              GameManager._mageUnlock = Convert.ToInt32(at.value.ToString());
              break;
          }

          case "hc_current":
          {
              _accountProfile.HardCurrency = Convert.ToInt32(at.value.ToString());
              break;
          }

          case "gacha_info":
          {
              _accountProfile.LoadGachaJson(at.value.ToString());
              break;
          }

          case "bundle_pregress":
          {
              _accountProfile._bundleProgress = Convert.ToInt32(at.value.ToString());
              break;
          }

          case "role_current":
          {
            // Stored without a range check; only SelectCharacter clamps a role to 0 to 2.
            _accountProfile._curRole = Convert.ToInt32(at.value.ToString());
            break;
          }
          
          case "bagsize":
          {
            _accountProfile.BagSize = Convert.ToInt32(at.value.ToString());
            break;
          }
          
          case "tournament_vp":
          {
              // The decoded JSON must be an object, or the Hashtable cast throws.
              _accountProfile.SetTournamentVP((Hashtable)EW3Json.jsonDecode(at.value.ToString()));
              break;
          }

          case "mage_token":
          {
              _accountProfile._playerProfiles[0].LoadGachaTokenJson(at.value.ToString());
              break;
          }

          case "warrior_token":
          {
              _accountProfile._playerProfiles[1].LoadGachaTokenJson(at.value.ToString());
              break;
          }

          case "monk_token":
          {
              _accountProfile._playerProfiles[2].LoadGachaTokenJson(at.value.ToString());
              break;
          }

        case "mage_tower":
        {
            _accountProfile._playerProfiles[0].LoadTowerRewardHistoryCheckpoint(at.value.ToString());
            break;
        }

        case "warrior_tower":
        {
            _accountProfile._playerProfiles[1].LoadTowerRewardHistoryCheckpoint(at.value.ToString());
            break;
        }

        case "monk_tower":
        {
            _accountProfile._playerProfiles[2].LoadTowerRewardHistoryCheckpoint(at.value.ToString());
            break;
        }

          case "mage_xp":
          {
            // Level is recalculated right after the XP is set so the two stay consistent for each
            // role.
            _accountProfile._playerProfiles[0].CurrentXp = Convert.ToInt32(at.value.ToString());
            _accountProfile._playerProfiles[0].RecalculateLevel();
            break;
          }

          case "warrior_xp":
          {
            _accountProfile._playerProfiles[1].CurrentXp = Convert.ToInt32(at.value.ToString());
            _accountProfile._playerProfiles[1].RecalculateLevel();
            break;
          }

          case "monk_xp":
          {
            _accountProfile._playerProfiles[2].CurrentXp = Convert.ToInt32(at.value.ToString());
            _accountProfile._playerProfiles[2].RecalculateLevel();
            break;
          }

          case "mage_sc_current":
          {
            _accountProfile._playerProfiles[0].CurrentSC = Convert.ToInt32(at.value.ToString());
            break;
          }

          case "warrior_sc_current":
          {
            _accountProfile._playerProfiles[1].CurrentSC = Convert.ToInt32(at.value.ToString());
            break;
          }

          case "monk_sc_current":
          {
            _accountProfile._playerProfiles[2].CurrentSC = Convert.ToInt32(at.value.ToString());
            break;
          }

          case "mage_basic":
          {
            string encrypted = at.value.ToString();
            string decrypted = SaveManager.Decrypt(encrypted);
            _accountProfile._playerProfiles[0].LoadPlayerProfileCommonJson(decrypted);
            break;
          }

          case "warrior_basic":
          {
            string encrypted = at.value.ToString();
            string decrypted = SaveManager.Decrypt(encrypted);
            _accountProfile._playerProfiles[1].LoadPlayerProfileCommonJson(decrypted);
            break;
          }

          case "monk_basic":
          {
            string encrypted = at.value.ToString();
            string decrypted = SaveManager.Decrypt(encrypted);
            _accountProfile._playerProfiles[2].LoadPlayerProfileCommonJson(decrypted);
            break;
          }

          case "mage_inventory":
          {
              string decrypted = SaveManager.Decrypt(at.value.ToString());
              _accountProfile._playerProfiles[0].LoadPlayerProfileInventoryJson(decrypted);
              break;
          }

          case "warrior_inventory":
          {
              string decrypted = SaveManager.Decrypt(at.value.ToString());
              _accountProfile._playerProfiles[1].LoadPlayerProfileInventoryJson(decrypted);
              break;
          }

          case "monk_inventory":
          {
              string decrypted = SaveManager.Decrypt(at.value.ToString());
              _accountProfile._playerProfiles[2].LoadPlayerProfileInventoryJson(decrypted);
              break;
          }

          case "mage_quest_progress":
          {
            string encrypted = at.value.ToString();
            string decrypted = SaveManager.Decrypt(encrypted);
            _accountProfile._playerProfiles[0].LoadPlayerProfileQuestProgressJson(decrypted);
            break;
          }

          case "warrior_quest_progress":
          {
            string encrypted = at.value.ToString();
            string decrypted = SaveManager.Decrypt(encrypted);
            _accountProfile._playerProfiles[1].LoadPlayerProfileQuestProgressJson(decrypted);
            break;
          }

          case "monk_quest_progress":
          {
            string encrypted = at.value.ToString();
            string decrypted = SaveManager.Decrypt(encrypted);
            _accountProfile._playerProfiles[2].LoadPlayerProfileQuestProgressJson(decrypted);
            break;
          }

          case "mage_skill":
          {
              string mageSkillJson = at.value.ToString();
              // The decoded JSON must be an array; after the skill state is filled, SetUsedSkill
              // rebuilds the role's active-skill list from it.
              ArrayList mageSkill = (ArrayList)EW3Json.jsonDecode(mageSkillJson);
              global::AccountProfile.FillDictionary(_accountProfile._playerProfiles[0]._skillState, mageSkill);
              SetUsedSkill(0);
              break;
          }

          case "warrior_skill":
          {
              string warriorSkillJson = at.value.ToString();
              ArrayList warriorSkill = (ArrayList)EW3Json.jsonDecode(warriorSkillJson);
              global::AccountProfile.FillDictionary(_accountProfile._playerProfiles[1]._skillState, warriorSkill);
              SetUsedSkill(1);
              break;
          }

          case "monk_skill":
          {
              string monkSkillJson = at.value.ToString();
              ArrayList monkSkill = (ArrayList)EW3Json.jsonDecode(monkSkillJson);
              global::AccountProfile.FillDictionary(_accountProfile._playerProfiles[2]._skillState, monkSkill);
              SetUsedSkill(2);
              break;
          }

          case "mage_equipment":
          {
              string mageEquipmentJson = at.value.ToString();
              ArrayList mageEquipment = (ArrayList)EW3Json.jsonDecode(mageEquipmentJson);
              global::AccountProfile.FillListInt(_accountProfile._playerProfiles[0]._equipmentInfos, mageEquipment);
              break;
          }

          case "warrior_equipment":
          {
            string warriorEquipmentJson = at.value.ToString();
            ArrayList warriorEquipment = (ArrayList)EW3Json.jsonDecode(warriorEquipmentJson);
            global::AccountProfile.FillListInt(_accountProfile._playerProfiles[1]._equipmentInfos, warriorEquipment);
              break;
          }

          case "monk_equipment":
          {
            string monkEquipmentJson = at.value.ToString();
            ArrayList monkEquipment = (ArrayList)EW3Json.jsonDecode(monkEquipmentJson);
            global::AccountProfile.FillListInt(_accountProfile._playerProfiles[2]._equipmentInfos, monkEquipment);
            break;
          }

          //Client Ready for Table.
          case "guild_name":
          {
            // The guild chat room is joined only for a non-empty guild name.
            _localPlayerInfo._guildName = at.value.ToString();
            if(_localPlayerInfo._guildName != string.Empty)
              ChatManager.Instance.JoinGuildRoom(_localPlayerInfo._guildName);
            break;
          }

          case "gearscore":
          {
            // Decoded JSON numbers are doubles, hence the double unbox before the int cast, e.g.
            // 1234.0 becomes 1234. The mage, warrior and monk entries are read unconditionally,
            // while each max entry is optional and stays 0 when absent.
            Hashtable gsTable = (Hashtable)EW3Json.jsonDecode(at.value.ToString());
            _accountProfile._playerGS = new int[3];
            _accountProfile._playerGS[0] = (int)((double)gsTable["mage"]);
            _accountProfile._playerGS[1] = (int)((double)gsTable["warrior"]);
            _accountProfile._playerGS[2] = (int)((double)gsTable["monk"]);
            _accountProfile._playerGSMax = new int[3];
            if (gsTable.Contains("mage_max"))
            {
                _accountProfile._playerGSMax[0] = (int)((double)gsTable["mage_max"]);
            }
            if (gsTable.Contains("warrior_max"))
            {
                _accountProfile._playerGSMax[1] = (int)((double)gsTable["warrior_max"]);
            }
            if (gsTable.Contains("monk_max"))
            {
                _accountProfile._playerGSMax[2] = (int)((double)gsTable["monk_max"]);
            }
            break;
          }
        }
      }

        // Runs after all attributes, so it can override a loaded mage_unlock of 0 with 1 when the
        // mage profile is used or the lock check is off in config; it never sets the value back to
        // 0.
        if (_accountProfile.GetPlayerProfileByRoleID(0)._used == true || (int)DataManager.Instance.CurGlobalConfig.getConfig("is_check_lock_mage") == 0)
        {
            GameManager._mageUnlock = 1;
        }
    }
    #endregion

    //clone skill to used, and for fast fix do it here
    private void SetUsedSkill(int role)
    {
        // Rebuilds the used-skill list from scratch, adding each skill in the state dictionary
        // that is not passive according to the role's skill data.
        _accountProfile._playerProfiles[role]._usedSkill.Clear();
        Dictionary<string, int> skillCopy = _accountProfile._playerProfiles[role]._skillState;
        foreach (KeyValuePair<string, int> pair in skillCopy)
        {
            string sRole = DataManager.GetRoleName(role);

            SkillData data = DataManager.Instance.GetSkillData(sRole, (string)pair.Key, false, false);
            if (false == data._isPassive)
            {
                _accountProfile._playerProfiles[role]._usedSkill.Add(pair.Key);
            }
        }
    }


    /// <summary>
    /// Receives the same list that was passed to getInformation, filled in place when the lookup
    /// succeeds.
    /// </summary>
    public delegate void OnGetInformation(List<EWPlayerInfo> results);
    /// <summary>
    /// An empty list returns through the callback at once without a server request. Otherwise the
    /// ids are sent for the search attributes, and the callback gets the same list whether the
    /// lookup fails or succeeds.
    /// </summary>
    public static void getInformation(List<EWPlayerInfo> players, OnGetInformation onResult)
    {
        //fix for town crash issue.
        if (players.Count == 0) {
            onResult(players);
            return;
        }
        
        List<string> playerNames = new List<string>();
        foreach (EWPlayerInfo info in players)
            playerNames.Add(info._id);
        Gluon.Instance.GetAttributesForPlayers(playerNames, GluonPlayerAttributes.GetAttributesForSearch(), ((message) =>
        {
            if (message.failed)
            {
                onResult(players);
                return;
            }
            // Each returned entry is matched back to its info by player id and filled from its
            // attributes.
            foreach(var playerStats in message.response.playerAndAttributesList)
            {
                //try find match info.
                EWPlayerInfo info = players.Find(x => x._id.Equals(playerStats.playerInfo.playerId));
                InitializePlayerAttributes(info, playerStats.attributes);
            }
            onResult(players);
        }), 30);
    }
}

/// <summary>
/// Turns objects into XML with XmlSerializer, for local files or strings, and reads them back;
/// every public load and save returns null or false on an exception instead of throwing.
/// </summary>
class SaveManager
{
    public SaveManager()
    {
    }


    static byte[] _keyBytes = System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER");
    /// <summary>
    /// With EncryptSaveFile set, the object becomes an XML string passed through Encrypt and is
    /// written as UTF-8 bytes; otherwise StorageManager writes the XML itself. Any exception,
    /// including a write failure, yields false.
    /// </summary>
    public bool SaveToFile(object gameSave, Type saveType, string localSaveFileName)
    {
        //Encrypt for file system safe on iOS
        try
        {
            if (GameSettings.Instance.EncryptSaveFile == true)
            {
                string serializedGameSave = SerializeGameSave(gameSave, saveType, true);
                if (serializedGameSave == null)
                {
                    return false;
                }

                // UTF8Encoding(false) writes no byte-order mark, matching the encoding used by
                // SerializeGameSave.
                UTF8Encoding noEncFormat = new UTF8Encoding(false);
                StorageManager.WriteToLocation(localSaveFileName, localSaveFileName, noEncFormat.GetBytes(serializedGameSave));
            }
            else
            {
                StorageManager.WriteXmlToLocation(localSaveFileName, localSaveFileName, gameSave);
            }
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }  

  /// <summary>
  /// Mirrors SaveToFile and reads the file as it was written under the current EncryptSaveFile
  /// setting; a read, decode or parse failure returns null.
  /// </summary>
  public object LoadFromFile(string saveFileName, Type type)
    {
      object gameSave = null;
        bool decryptEquip = GameSettings.Instance.EncryptSaveFile;

        try
        {
            if (decryptEquip == true)
            {
                XmlSerializer xmlserializer = new XmlSerializer(type);
                try
                {
                    byte[] bytes = StorageManager.ReadFromLocation(saveFileName);
                    string str = System.Text.Encoding.UTF8.GetString(bytes);
                    str = Decrypt(str);
                    StringReader strReader = new StringReader(str);
                    XmlTextReader xmlReader = new XmlTextReader(strReader);
                    // With no resolver, external resources referenced by the XML are not fetched
                    // during parsing.
                    xmlReader.XmlResolver = null;

                    gameSave = xmlserializer.Deserialize(xmlReader);

                    xmlReader.Close();
                    strReader.Close();
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                gameSave = StorageManager.ReadXmlFromLocation(saveFileName, type);
            }
        }
        catch (Exception)
        {
            return null;
        }

        return gameSave;
    }

    /// <summary>
    /// Serializes into a memory stream and decodes its full contents with the BOM-free UTF-8
    /// encoding; exceptions are not caught here but by SaveToFile.
    /// </summary>
    string SerializeGameSave(object gameSave, Type saveType, bool encrypt)
    {
        string resultString = null;
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xmlSerialize = new XmlSerializer(saveType);
        XmlTextWriter xmlWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false));

        xmlSerialize.Serialize(xmlWriter, gameSave);
        // The writer's BaseStream is the same memory stream, and ToArray returns every byte
        // written regardless of the stream position.
        memoryStream = (MemoryStream)xmlWriter.BaseStream;

        //Remove the nameless stuff.
        UTF8Encoding noEncFormat = new UTF8Encoding(false);
        resultString = noEncFormat.GetString(memoryStream.ToArray());

        if (encrypt)
        {
          resultString = Encrypt(resultString);
        }
        return resultString;
    }

    /// <summary>
    /// Returns its input unchanged, so every encrypt flag and Encrypt call in this file leaves the
    /// data as written.
    /// </summary>
    public static string Encrypt(string str)
    {
      return str;
    }

    /// <summary>
    /// Returns its input unchanged, so loaded values reach the JSON and XML parsers exactly as
    /// stored.
    /// </summary>
    public static string Decrypt(string str)
    {
      return str;
    }

    //Serialize for ExitGame & ExitApplication
    public string SaveToByte(object gameSave, Type saveType, bool encrypt)
    {
        // Returns the XML as a string, not as bytes; any serialization exception yields null.
        try
        {
            string resultString = null;
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer xmlSerialize = new XmlSerializer(saveType);
            UTF8Encoding noEncFormat = new UTF8Encoding(false);
            XmlTextWriter xmlWriter = new XmlTextWriter(memoryStream, noEncFormat);

            xmlSerialize.Serialize(xmlWriter, gameSave);
            memoryStream = (MemoryStream)xmlWriter.BaseStream;
            //Remove the nameless stuff.
            resultString = noEncFormat.GetString(memoryStream.ToArray());

            if (encrypt)
            {
                resultString = Encrypt(resultString);
            }

            if (resultString == null)
            {
            }

            return resultString;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Parses an XML string made by SaveToByte with the same type; decrypt should match the flag
    /// used when saving. A parse failure returns null.
    /// </summary>
    public object LoadFromByte(string data, Type type, bool decrypt)
    {
        object gameSave = null;
        try
        {
            string resultString = data;
            if (decrypt)
            {
                resultString = Decrypt(resultString);
            }
            XmlSerializer xmlserializer = new XmlSerializer(type);
            StringReader strReader = new StringReader(resultString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;
            gameSave = xmlserializer.Deserialize(xmlReader);

            if (gameSave == null)
            {
            }

            xmlReader.Close();
            strReader.Close();
        }
        catch (Exception)
        {
            return null;
        }
        return gameSave;
    }
}
