/*
 * Holds one account's saved state: settings, hard currency, bag size, VIP and purchase counters,
 * tournament points, gacha state, and three PlayerProfile slots. A slot's array index is the role
 * index used everywhere else: by _curRole, the GS arrays, the "0_"/"1_"/"2_" gacha keys and the
 * per-role discount arrays. Currency changes go through the HardCurrency and SoftCurrency
 * properties so the change delegates fire, and soft currency is stored on the current role's
 * profile. SaveAccountCommonJson and LoadAccountCommonJson round-trip the settings block,
 * LoadAccountServerJson reads VIP and purchase counters, and LoadGachaJson reads gacha state.
 * Static helpers convert lists and dictionaries to and from the ArrayList/Hashtable shapes that
 * EW3Json and SaveObject use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.RuntimeDataProtection;
using Zenmetor.Utils;

[Serializable]
public class AccountProfile
{
    #region declaration/constructor
    /// <summary>
    /// Number of role slots; the constructor, CopyDataFrom and the GS helpers all loop or
    /// range-check against it.
    /// </summary>
    private const int PROFILE_COUNT = 3;

    public string _installVersion = string.Empty;
    public List<string> _saveVersions = new List<string>();  // 每一次版本更新的时候都会在这里加入新的版本信息;

    // Settings
    public bool _music = true;
    public bool _sound = true;
    public bool _localNotification = true;

    // Global common
    public Encrypted<int> _currentHardCurrency = 5;
    public Encrypted<int> _bagSize = 40;
    public int _hackFlag;
    public string _saveVersion;
    public int _bundleProgress;
    public bool _haveRate;
    public bool _haveChangeNickname;
    public int _serverAreaId;
    public bool _serverAreaHaveSelected;
    public bool _haveReviveWithFree;
    public double _lastMonthCardTime;
    public bool _haveClaimMonthCardToday;

    /// <summary>
    /// Index of the active role slot; CurPlayerProfile, SoftCurrency and the gacha show-item keys
    /// all read through it.
    /// </summary>
    public int _curRole;
    /// <summary>
    /// Stays -1 until LoadAccountServerJson reads a _vipLevel value.
    /// </summary>
    public int _vipLevel = -1;
    /// <summary>
    /// Maps tournament id to points. Values may be ints written by SetTournamentVP or doubles from
    /// a decoded table passed to SetTournamentVP(Hashtable), which is why readers go through
    /// ToString and GetInt.
    /// </summary>
    private Hashtable _tournamentVp = new Hashtable();
    public int _lowerIAP;
    public int _activeDays;
    public int _dailyBonusClaimTime;
    public int _vipTime;
    public int _totalIAPTimes;
    public int _firstIAP;
    public int _playTimeStep;
    public float _playTime;

    public bool _first_tutorial_start_PH = true;   // check PH第一次进入tutorial
    public bool _have_chance_change_nickname = true;

    public PlayerProfile[] _playerProfiles = new PlayerProfile[PROFILE_COUNT];      // 最主要的角色信息存储

    /// <summary>
    /// Current and peak gear score per role, indexed like _playerProfiles; the current-role readers
    /// check the range first and fall back to 0.
    /// </summary>
    public int[] _playerGS = new int[PROFILE_COUNT];
    public int[] _playerGSMax = new int[PROFILE_COUNT];

    public AccountProfile()
    {
        // Each slot gets its own profile with _class set to its index, so slots 0, 1 and 2 line up
        // with the mage, warrior and monk defaults in CreateDefault.
        for (int i = 0; i < PROFILE_COUNT; i++)
        {
            _playerProfiles[i] = new PlayerProfile();
            _playerProfiles[i]._class = i;
        }
    }

    /// <summary>
    /// Copies only the settings, hard currency, server area, current role, bag size and each
    /// profile's data. _saveVersions, VIP and purchase counters, tournament points, GS arrays and
    /// gacha state keep their current values. Setting HardCurrency through the property also fires
    /// _OnHardCurrencyChanged if a listener is attached.
    /// </summary>
    public void CopyDataFrom(AccountProfile target)
    {
        _installVersion = target._installVersion;
        _music = target._music;
        _sound = target._sound;
        _localNotification = target._localNotification;
        HardCurrency = target.HardCurrency;
        _haveRate = target._haveRate;
        _serverAreaId = target._serverAreaId;
        _serverAreaHaveSelected = target._serverAreaHaveSelected;
        _haveReviveWithFree = target._haveReviveWithFree;

        _curRole = target._curRole;
        _bagSize = target._bagSize;

        for (int i = 0; i < PROFILE_COUNT; i++)
            _playerProfiles[i].CopyDataFrom(target._playerProfiles[i]);
    }

    /// <summary>
    /// Only the profiles' delegates are cleared; the account's own _OnHardCurrencyChanged and
    /// _OnSoftCurrencyChanged stay attached.
    /// </summary>
    public void ClearProfileDelegate()
    {
        for (int i = 0; i < PROFILE_COUNT; i++)
        {
            _playerProfiles[i].ClearDelegate();
        }
    }
    #endregion

    #region Create & Debug

    public void CreateDefault()
    {
        // Order matters: copying the init account first also copies each profile from the init
        // data, and the per-role CreateDefault calls then apply that role's default equipment and
        // items on top.
        CopyDataFrom(DataManager.Instance._initInformation._accountProfile);
        _playerProfiles[0].CreateDefault(DataManager.Instance._initInformation._defaultEquipment_mage, DataManager.Instance._initInformation._defaultItems_mage);
        _playerProfiles[1].CreateDefault(DataManager.Instance._initInformation._defaultEquipment_warrior, DataManager.Instance._initInformation._defaultItems_warrior);
        _playerProfiles[2].CreateDefault(DataManager.Instance._initInformation._defaultEquipment_monk, DataManager.Instance._initInformation._defaultItems_monk);
    }

    public void ShowDebugInfo()
    {
        for (int i = 0; i < PROFILE_COUNT; i++)
            _playerProfiles[i].ShowDebugInfo();
    }
    class Logger : LoggerSingleton<AccountProfile.Logger>
    {
        public Logger()
        {
            SetLoggerName("Account Profile");
        }
    }

    public static void DebugDictionary(Dictionary<string, int> target, DictionarySave debugSave)
    {
    }
    #endregion

    #region UI callback
    /// <summary>
    /// Unlike GetCurrentGS, there is no range check here: a _curRole outside 0..2 throws
    /// IndexOutOfRangeException, and SoftCurrency reads and writes through this property.
    /// </summary>
    public PlayerProfile CurPlayerProfile
    {
        get { return _playerProfiles[_curRole]; }
    }

    /// <summary>
    /// roleID must be 0..2; any other value throws.
    /// </summary>
    public PlayerProfile GetPlayerProfileByRoleID(int roleID)
    {
        return _playerProfiles[roleID];
    }
    #endregion

    #region player data
    public Int32 BagSize
    {
        get { return (int)_bagSize; }
        set { _bagSize = value; }
    }
    public Hashtable TournamentVp
    {
        get { return _tournamentVp; }
    }

    public void SetTournamentVP(Hashtable ht)
    {
        _tournamentVp = ht;
    }
    /// <summary>
    /// Adds or overwrites, so calling twice with the same id keeps only the later value. The key is
    /// an object while GetTournamentVp looks up by string, so a key stored as the int 7 is not
    /// found by "7".
    /// </summary>
    public void SetTournamentVP(object tournamentId, int vpvalue)
    {
        if (_tournamentVp.ContainsKey(tournamentId))
        {
            _tournamentVp[tournamentId] = vpvalue;
        }
        else
        {
            _tournamentVp.Add(tournamentId,vpvalue);
        }
    }
    public int GetTournamentVp(string tournamentId)
    {
        if (_tournamentVp.ContainsKey(tournamentId))
        {
            // The value is rendered to text and reparsed so that int and double entries read the
            // same way.
            return GetInt(_tournamentVp[tournamentId].ToString());
        }
        return 0;
    }
    public int GetTotalVp()
    {
        return GetTotalVp(_tournamentVp);
    }

    /// <summary>
    /// Sums every entry through GetInt, so an entry that fails to parse adds 0, and an empty table
    /// gives 0.
    /// </summary>
    public static int GetTotalVp(Hashtable table)
    {
        int total = 0;
        foreach (object vpId in table.Keys)
        {
            total += GetInt(table[vpId].ToString());
        }
        return total;
    }
    /// <summary>
    /// Parses as float and rounds to the nearest int, so "12.7" gives 13 and "3" gives 3. On a
    /// parse failure the error is logged and 0 is returned instead of throwing.
    /// </summary>
    public static int GetInt(string data)
    {
        float value = 0;
        try
        {
            value = float.Parse(data);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "  data["+data+"]");
        }
        return Mathf.RoundToInt(value);
    }

    public int GetCurrentGS()
    {
        if (_curRole >= 0 && _curRole < PROFILE_COUNT)
        {
            return _playerGS[_curRole];
        }
        else
            return 0;
    }

    public int GetCurrentGsMax()
    {
        if (_curRole >= 0 && _curRole < PROFILE_COUNT)
        {
            return _playerGSMax[_curRole];
        }
        else
            return 0;
    }

    /// <summary>
    /// Starts from 0, so if every entry is 0 or negative the result is 0; for {120, 340, 90} it is
    /// 340.
    /// </summary>
    public int getMaxGS()
    {
        int result = 0;
        foreach (int gs in _playerGS)
        {
            if (gs > result)
            {
                result = gs;
            }
        }
        return result;
    }

    /// <summary>
    /// Sums the peak of each role, so {100, 0, 250} gives 350.
    /// </summary>
    public int GetTotalMaxGS()
    {
        int result = 0;
        for (int i = 0; i < PROFILE_COUNT; i++)
        {
            result += _playerGSMax[i];
        }

        return result;
    }

    /// <summary>
    /// Falls back to a fixed text for an out-of-range role instead of throwing.
    /// </summary>
    public string GetCurrentRoleName()
    {
        if (_curRole >= 0 && _curRole < PROFILE_COUNT)
            return EW_CONST.ROLE_NAMES[_curRole];
        else
            return "unknown role";
    }

    /// <summary>
    /// An out-of-range role is ignored without any error.
    /// </summary>
    public void SetCurrRoleMaxGS(int maxGS)
    {
        if (_curRole >= 0 && _curRole < PROFILE_COUNT)
            _playerGSMax[_curRole] = maxGS;
    }
    #endregion

    #region Curency

    /// <summary>
    /// Listeners receive the new amount after the change.
    /// </summary>
    public delegate void OnCurrencyChanged(int currency);
    public OnCurrencyChanged _OnHardCurrencyChanged;
    public OnCurrencyChanged _OnSoftCurrencyChanged;

    /// <summary>
    /// Stored in an Encrypted&lt;int&gt;; the setter writes the value first, then notifies with the
    /// stored value read back.
    /// </summary>
    public int HardCurrency
    {
        get { return (int)_currentHardCurrency; }
        set
        {
            _currentHardCurrency = value;
            if (_OnHardCurrencyChanged != null)
                _OnHardCurrencyChanged((int)_currentHardCurrency);
        }
    }

    /// <summary>
    /// Lives on the current role's profile, so switching _curRole changes what this returns. The
    /// listener gets the value that was assigned, not a re-read.
    /// </summary>
    public int SoftCurrency
    {
        get { return CurPlayerProfile.CurrentSC; }
        set
        {
            CurPlayerProfile.CurrentSC = value;
            if (_OnSoftCurrencyChanged != null)
                _OnSoftCurrencyChanged(value);
        }
    }

    /// <summary>
    /// A cost larger than the balance does nothing: no callback and no battle record, so balance 5
    /// and cost 7 leaves 5. Otherwise, during the GAME_BATTLE step, the cost is added to
    /// BattleSummary.Instance.HcCost before the balance drops. For example, 5 minus 3 leaves 2 and
    /// notifies 2.
    /// </summary>
    public void ReduceHardCurrency(int hardCurrency)
    {
        if (HardCurrency - hardCurrency < 0)
            return;
        if (GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_BATTLE)
            BattleSummary.Instance.HcCost += hardCurrency;
        HardCurrency -= hardCurrency;
    }

    /// <summary>
    /// No bound or sign check is made here.
    /// </summary>
    public void AddHardCurrency(int hardCurrency)
    {
        HardCurrency += hardCurrency;
    }

    /// <summary>
    /// Uses the same guard as hard currency: an amount above the current role's balance leaves it
    /// unchanged. No battle cost is recorded for soft currency.
    /// </summary>
    public void ReduceSoftCurrency(int softCurrency)
    {
        if (SoftCurrency - softCurrency < 0)
            return;
        SoftCurrency -= softCurrency;
    }

    public void AddSoftCurrency(int softCurrency)
    {
        SoftCurrency += softCurrency;
    }

    #endregion

    #region Save and Load

    // -----------------------------------------------------------------------
    private void AddCurrentVersion()
    {
        // Records curVersion at most once by a linear scan, so repeated saves under the same
        // curVersion leave _saveVersions unchanged.
        foreach (String version in _saveVersions)
        {
            if (version.Equals(curVersion))
            {
                return;
            }
        }

        _saveVersions.Add(curVersion);
    }

    /// <summary>
    /// Copies into an ArrayList, the shape SaveAccountCommonJson passes to EW3Json.jsonEncode for
    /// lists.
    /// </summary>
    static public ArrayList GetArrayListFromList(List<String> list)
    {
        ArrayList result = new ArrayList();
        foreach (String ss in list)
        {
            result.Add(ss);
        }

        return result;
    }

    static public ArrayList GetArrayListFromList(List<int> list)
    {
        ArrayList result = new ArrayList();
        foreach (int aa in list)
        {
            result.Add(aa);
        }

        return result;
    }

    /// <summary>
    /// Flattens each quest into one array keyed by quest_id: viewed as 1 or 0, the target count,
    /// then five entries per target (type, id, actual, required, var1). A quest with 2 targets
    /// becomes 2 + 2 × 5 = 12 entries. FillQuestProgressList reads this exact order back, so both
    /// must change together.
    /// </summary>
    static public Hashtable GetArrayListFromList(List<QuestProgress> list)
    {
        Hashtable result = new Hashtable();

        foreach (QuestProgress info in list)
        {
            ArrayList arr = new ArrayList();
            arr.Add(info.viewed ? 1 : 0);
            arr.Add(info.target_progress_list.Count);
            foreach (QuestTargetProgress target in info.target_progress_list)
            {
                arr.Add((int)target.target_type);
                arr.Add(target.target_id);
                arr.Add(target.actual_amount.Get());
                arr.Add(target.required_amount.Get());
                arr.Add(target.target_var1);
            }

            result.Add(info.quest_id, arr);
        }

        return result;
    }

    /// <summary>
    /// Clears first, so the list ends up holding exactly the array's items. Every item must be a
    /// string or the cast throws, and a null array throws on iteration after the clear.
    /// </summary>
    static public void FillListString(List<String> list, ArrayList arrayList)
    {
        list.Clear();
        foreach (object obj in arrayList)
        {
            list.Add((String)obj);
        }
    }

    static public void FillListInt(List<int> list, ArrayList arrayList)
    {
        list.Clear();
        foreach (object obj in arrayList)
        {
            // Decoded numbers arrive boxed as double, and unboxing must use the exact type, so
            // each value goes through double before narrowing. A fractional value is truncated, so
            // 3.9 gives 3.
            list.Add((int)(double)obj);
        }
    }

    /// <summary>
    /// Keeps only the keys, parsed as ints; null or empty input leaves the list empty. The keys
    /// must be strings, as decoded JSON object keys are.
    /// </summary>
    static public void FillQuestHistoryList(List<int> list, Hashtable ht)
    {
        list.Clear();
        if (ht == null || ht.Count == 0) return;

        foreach (string key in ht.Keys)
        {
            list.Add(int.Parse(key));
        }
    }

    /// <summary>
    /// Reverses GetArrayListFromList(List&lt;QuestProgress&gt;). The keys come back as strings
    /// because JSON object keys are text, so they are parsed back to quest ids.
    /// </summary>
    static public void FillQuestProgressList(List<QuestProgress> list, Hashtable sourceHt)
    {
        list.Clear();
        if (sourceHt == null || sourceHt.Count == 0) return;

        Hashtable hashtable = sourceHt;
        foreach (string key in hashtable.Keys)
        {
            // index walks the flat array, and the second entry says how many five-entry target
            // groups follow, so an array shorter than that throws on indexing.
            int index = 0;
            ArrayList arr = hashtable[key] as ArrayList;
            QuestProgress temp = new QuestProgress();

            temp.quest_id = int.Parse(key);
            temp.viewed = ((double)arr[index++]) > 0 ? true : false;
            List<QuestTargetProgress> targetList = new List<QuestTargetProgress>();
            int targetSize = (int)((double)arr[index++]);
            for (int j = 0; j < targetSize; ++j)
            {
                QuestTargetProgress target = new QuestTargetProgress();
                target.target_type = (QuestTargetType)((int)((double)arr[index++]));
                target.target_id =((string)arr[index++]);
                target.actual_amount = (Encrypted<int>)((int)((double)arr[index++]));
                target.required_amount = (Encrypted<int>)((int)((double)arr[index++]));
                target.target_var1 =((string)arr[index++]);


                targetList.Add(target);
            }

            temp.target_progress_list = targetList;
            list.Add(temp);
        }
    }

    /// <summary>
    /// Each entry becomes a two-element [key, value] array; FillDictionary reads that pair shape
    /// back.
    /// </summary>
    static public ArrayList GetArrayListFromDictionary(Dictionary<String, int> dictionary)
    {
        ArrayList result = new ArrayList();

        foreach (string key in dictionary.Keys)
        {
            ArrayList subArrayList = new ArrayList();
            subArrayList.Add(key);
            subArrayList.Add(dictionary[key]);
            result.Add(subArrayList);
        }

        return result;
    }

    /// <summary>
    /// Goes one level deeper: each dictionary becomes an array of [key, value] pairs, and the
    /// result is an array of those.
    /// </summary>
    static public ArrayList GetArrayListFromDictionaryList(List<Dictionary<string, int>> list)
    {
        ArrayList result = new ArrayList();

        foreach (Dictionary<string, int> dictionary in list)
        {
            ArrayList subArrayList = new ArrayList();
            foreach (string key in dictionary.Keys)
            {
                ArrayList subArrayList2 = new ArrayList();
                subArrayList2.Add(key);
                subArrayList2.Add(dictionary[key]);
                subArrayList.Add(subArrayList2);
            }

            result.Add(subArrayList);
        }

        return result;
    }

    /// <summary>
    /// Clears first, so a null array yields an empty dictionary; a repeated key in the array makes
    /// Dictionary.Add throw.
    /// </summary>
    static public void FillDictionary(Dictionary<String, int> dictionary, ArrayList arrayList)
    {
        dictionary.Clear();
        if (arrayList != null)
        {
            foreach (object obj in arrayList)
            {
                ArrayList subArrayList = (ArrayList)obj;
                string keyString = (string)subArrayList[0];
                int value = (int)((double)subArrayList[1]);
                dictionary.Add(keyString, value);
            }
        }
    }

    /// <summary>
    /// Builds a fresh dictionary per inner array, so the list's order and count match the array; a
    /// repeated key inside one inner array throws.
    /// </summary>
    static public void FillDictionaryList(List<Dictionary<String, int>> list, ArrayList arrayList)
    {
        list.Clear();
        if (arrayList != null)
        {
            foreach (object obj in arrayList)
            {
                ArrayList subArrayList = (ArrayList)obj;
                Dictionary<string, int> dictionary = new Dictionary<string, int>();
                foreach (object obj1 in subArrayList)
                {
                    ArrayList subArrayList1 = (ArrayList)obj1;
                    string keyString = (string)subArrayList1[0];
                    int value = (int)((double)subArrayList1[1]);
                    dictionary.Add(keyString, value);
                }
                list.Add(dictionary);
            }
        }
    }

    // ---------------------------Gacha related-------------------------------
    public void LoadGachaJson(string json)
    {
        // Decodes and hands off; the cast assumes the top level of the JSON is an object.
        Hashtable table = (Hashtable)EW3Json.jsonDecode(json);
        LoadGachaJson(table);
    }

    public Hashtable _gachaInfo = new Hashtable(); // 每次都保存最新gacha情况

    List<string> _gachaDiscount = new List<string>();

    Dictionary<string, int> _gachaShowItemIndex = new Dictionary<string, int>();

    /// <summary>
    /// Replaces _gachaInfo outright, then rebuilds the discount list, the show-item indexes and the
    /// per-role discount times.
    /// </summary>
    public void LoadGachaJson(Hashtable table)
    {
        _gachaInfo = table;

        // gachaData = { "discount" : [  ], "warrior" : { "epic_equip_random_gacha" : 3, "epic_equip_role_gacha" : 4, "premium_equip_random_gacha" : 4 }, "mage" : { "epic_equip_random_gacha" : 3, "epic_equip_role_gacha" : 3, "premium_equip_random_gacha" : 4 }, "monk" : { "epic_equip_random_gacha" : 3, "epic_equip_role_gacha" : 3, "premium_equip_random_gacha" : 4 } };
        ArrayList discount = (ArrayList)table["discount"];
        // The "discount" array is required: if it is missing, the loop below throws after this
        // clear has already emptied _gachaDiscount.
        _gachaDiscount.Clear();
        foreach (object dis in discount)
        {
            _gachaDiscount.Add(dis.ToString());
        }

        // 把索引记录下来, 存档打开时可以显示有关扭蛋的内容
        _gachaShowItemIndex.Clear();
        // Role tables are read in slot order (0 mage, 1 warrior, 2 monk), and each key gets its
        // slot prefix so getGachaShowItemIndex can find it from _curRole. Keys containing
        // "discount" are skipped here and read separately, so warrior's "epic_equip_role_gacha": 4
        // becomes "1_epic_equip_role_gacha" → 4. The map was just cleared, so Add cannot meet a
        // key left from an earlier load.
        Hashtable mage = (Hashtable)table["mage"];
        if (mage != null)
        {
            foreach (object vKey in mage.Keys)
            {
                if (vKey.ToString().Contains("discount"))
                {
                    continue;
                }
                string keyName = "0_" + vKey.ToString();
                _gachaShowItemIndex.Add(keyName, (int)((double)mage[vKey]));
            }

            // An absent discount entry resets this role's slot to empty, which checkGachaDiscount
            // treats as available. If the whole role table is missing, that role's slots keep
            // their previous values.
            if (mage.ContainsKey("discount_1_gold_gacha"))
            {
                _gachaDiscount1[0] = mage["discount_1_gold_gacha"].ToString();
            }
            else
            {
                _gachaDiscount1[0] = string.Empty;
            }
            if (mage.ContainsKey("discount_10_gold_gacha"))
            {
                _gachaDiscount10[0] = mage["discount_10_gold_gacha"].ToString();
            }
            else
            {
                _gachaDiscount10[0] = string.Empty;
            }
        }

        Hashtable warrior = (Hashtable)table["warrior"];
        if (warrior != null)
        {
            foreach (object vKey in warrior.Keys)
            {
                if (vKey.ToString().Contains("discount"))
                {
                    continue;
                }
                string keyName = "1_" + vKey.ToString();
                _gachaShowItemIndex.Add(keyName, (int)((double)warrior[vKey]));
            }
            if (warrior.ContainsKey("discount_1_gold_gacha"))
            {
                _gachaDiscount1[1] = warrior["discount_1_gold_gacha"].ToString();
            }
            else
            {
                _gachaDiscount1[1] = string.Empty;
            }
            if (warrior.ContainsKey("discount_10_gold_gacha"))
            {
                _gachaDiscount10[1] = warrior["discount_10_gold_gacha"].ToString();
            }
            else
            {
                _gachaDiscount10[1] = string.Empty;
            }
        }
        Hashtable monk = (Hashtable)table["monk"];
        if (monk != null)
        {
            foreach (object vKey in monk.Keys)
            {
                if (vKey.ToString().Contains("discount"))
                {
                    continue;
                }
                string keyName = "2_" + vKey.ToString();
                _gachaShowItemIndex.Add(keyName, (int)((double)monk[vKey]));
            }
            if (monk.ContainsKey("discount_1_gold_gacha"))
            {
                _gachaDiscount1[2] = monk["discount_1_gold_gacha"].ToString();
            }
            else
            {
                _gachaDiscount1[2] = string.Empty;
            }
            if (monk.ContainsKey("discount_10_gold_gacha"))
            {
                _gachaDiscount10[2] = monk["discount_10_gold_gacha"].ToString();
            }
            else
            {
                _gachaDiscount10[2] = string.Empty;
            }
        }
    }

    /// <summary>
    /// 扭蛋折扣时间
    /// </summary>
    string[] _gachaDiscount1 = new string[EW_CONST.ROLE_COUNT];
    /// <summary>
    /// 扭蛋折扣时间
    /// </summary>
    string[] _gachaDiscount10 = new string[EW_CONST.ROLE_COUNT];

    /// <summary>
    /// Returns true when the current role has no stored discount time, or when that time lies
    /// further ahead of server time than the configured cooldown. A time already past gives
    /// negative seconds and so false for any non-negative cooldown.
    /// </summary>
    public bool checkGachaDiscount(bool isBuy1)
    {
        string ss = isBuy1 ? _gachaDiscount1[_curRole] : _gachaDiscount10[_curRole];
        bool result = false;
        if (string.IsNullOrEmpty(ss))
        {
            result = true;
        }
        else
        {
            TimeSpan relativeTime = TimeUtils.ConvertFromStringWithSplit(ss, " -:") - GluonManager.Instance.serverTime;
            int seconds = (int)(relativeTime.TotalSeconds);
            // The config value in hours is multiplied by 3600 and compared with seconds. For example, a
            // config of 2 gives 7200, so a moment 7201 seconds ahead passes.
            if (seconds > (int)DataManager.Instance.CurGlobalConfig.getConfig("gacha_discount_cooldown_hour") * 3600)
            {
                result = true;
            }
        }
        return result;
    }

    // 扭蛋属于特殊打折
    public bool HasGachaDiscount(string id, int count)
    {
        // Returns false when id_count is already recorded and true when it is not; id "a" with
        // count 10 checks "a_10".
        string ss = id + "_" + count;
        foreach (string str in _gachaDiscount)
        {
            if (ss == str)
            {
                return false;
            }
        }
        return true;
    }

    // 完成打折功能
    public void addGachaDiscount(string id, int count)
    {
        // Adds the key only when HasGachaDiscount reports it absent, so this path never records a
        // duplicate.
        if (HasGachaDiscount(id, count))
        {
            string ss = id + "_" + count;
            _gachaDiscount.Add(ss);
        }
    }

    // 默认是0
    public int getGachaShowItemIndex(string gachaId)
    {
        // The key uses the current role's slot number, matching the prefixes written by
        // LoadGachaJson; a missing key returns 0.
        string id = _curRole + "_" + gachaId;
        if (_gachaShowItemIndex.ContainsKey(id))
        {
            return _gachaShowItemIndex[id];
        }
        else
        {
            return 0; // 默认显示第一个图片
        }
    }
    public void setGachaShowItemIndex(string gachaId, int index)
    {
        string id = _curRole + "_" + gachaId;
        // The indexer adds or overwrites, so this works whether or not LoadGachaJson saw the id.
        // It changes only this map; _gachaInfo is not updated.
        _gachaShowItemIndex[id] = index;
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Each SaveAccountCommonJson call appends this to _saveVersions through AddCurrentVersion.
    /// </summary>
    static string curVersion = "2.0.0";

    public string SaveAccountCommonJson()
    {
        // ================================================== Common Account  Information Begin ============================================
        Hashtable hashtable = new Hashtable();
        // Only this settings block is written; currency, bag size, current role, GS, VIP counters
        // and tournament points are not part of this JSON.
        hashtable["_installVersion"] = _installVersion;
        // Runs before the list is copied, so the saved list always includes curVersion.
        AddCurrentVersion();
        hashtable["_saveVersions"] = GetArrayListFromList(_saveVersions);

        hashtable["_music"] = _music;
        hashtable["_sound"] = _sound;
        hashtable["_localNotification"] = _localNotification;

        hashtable["_haveRate"] = _haveRate;
        // The key's spelling differs from the field name. LoadAccountCommonJson reads this same
        // key, so both must change together.
        hashtable["_haveChangedNickname"] = _haveChangeNickname;
        hashtable["_serverAreaId"] = _serverAreaId;
        hashtable["_serverAreaHaveSelected"] = _serverAreaHaveSelected;
        hashtable["_haveReviveWithFree"] = _haveReviveWithFree;
        hashtable["_playTimeStep"] = _playTimeStep;
        hashtable["_playTime"] = _playTime;

        hashtable["_first_tutorial_start_PH"] = _first_tutorial_start_PH;   // check PH第一次进入tutorial
        hashtable["_have_chance_change_nickname"] = _have_chance_change_nickname;
        
        hashtable["_lastMonthCardTime"] = _lastMonthCardTime;
        hashtable["_haveClaimMonthCardToday"] = _haveClaimMonthCardToday;

        String file = EW3Json.jsonEncode(hashtable);
        // ================================================== Common Account  Information End ============================================
        return file;
    }

    public void LoadAccountCommonJson(String jsonstring)
    {
        // Null or empty input is treated as an empty object. With "{}", _installVersion becomes
        // null, _saveVersions is cleared and its read then throws. The catch swallows that, so
        // every later field keeps its current value.
        if (jsonstring == null || jsonstring == string.Empty)
        {
            jsonstring = "{}";
        }
        // ================================================== Common Account  Information Begin ============================================
        try
        {
            Hashtable hashtable = (Hashtable)EW3Json.jsonDecode(jsonstring);

            // These first reads have no null check, so the load stops at the first missing key.
            // The guarded reads further down keep a field's current value when its key is absent.
            _installVersion = (String)hashtable["_installVersion"];
            FillListString(_saveVersions, (ArrayList)hashtable["_saveVersions"]);
            _music = (bool)hashtable["_music"];
            _sound = (bool)hashtable["_sound"];
            _localNotification = (bool)hashtable["_localNotification"];
            _haveRate = (bool)hashtable["_haveRate"];
            _serverAreaId = (int)((double)hashtable["_serverAreaId"]);
            _serverAreaHaveSelected = (bool)hashtable["_serverAreaHaveSelected"];
            _haveReviveWithFree = (bool)hashtable["_haveReviveWithFree"];

            if (hashtable["_haveChangedNickname"] != null)
                _haveChangeNickname = (bool)hashtable["_haveChangedNickname"];

            if (hashtable["_playTimeStep"] != null)
                _playTimeStep = (int)((double)hashtable["_playTimeStep"]);

            if (hashtable["_playTime"] != null)
            {
                _playTime = (float)((double)hashtable["_playTime"]);
                // The loaded play time is also pushed into PluginManager.Instance.PlayTimer, so
                // loading resets that timer to the saved value.
                PluginManager.Instance.PlayTimer = _playTime;
            }

            if (hashtable["_first_tutorial_start_PH"] != null)
                _first_tutorial_start_PH = (bool)hashtable["_first_tutorial_start_PH"];
            if (hashtable["_have_chance_change_nickname"] != null)
                _have_chance_change_nickname = (bool)hashtable["_have_chance_change_nickname"];
            if (hashtable["_lastMonthCardTime"]  != null)
                _lastMonthCardTime = (double)hashtable["_lastMonthCardTime"];
            if (hashtable["_haveClaimMonthCardToday"] != null)
                _haveClaimMonthCardToday = (bool)hashtable["_haveClaimMonthCardToday"];
        }
        catch (Exception)
        {
        }
        // ================================================== Common Account  Information End  ============================================
    }

    public void LoadAccountServerJson(String jsonstring)
    {
        // These fields are read only from this JSON. With "{}", the first cast throws on the
        // missing _activeDays and the exception is swallowed, leaving every field unchanged.
        if (jsonstring == null || jsonstring == string.Empty)
        {
            jsonstring = "{}";
        }
        // ================================================== Common Account  Information Begin ============================================
        try
        {
            Hashtable hashtable = (Hashtable)EW3Json.jsonDecode(jsonstring);

            _activeDays = (int)((double)hashtable["_activeDays"]);
            _dailyBonusClaimTime = (int)((double)hashtable["_dailyBonusClaimTime"]);
            _vipLevel = (int)((double)hashtable["_vipLevel"]);
            _vipTime = (int)((double)hashtable["_vipTime"]);
            _totalIAPTimes = (int)((double)hashtable["_totalIAPTimes"]);
            // _firstIAP and _lowerIAP are optional and reset to 0 when absent, unlike the required
            // fields above.
            if (hashtable["_firstIAP"] != null)
                _firstIAP = (int)((double)hashtable["_firstIAP"]);
            else
                _firstIAP = 0;
            if (hashtable["_lowerIAP"] != null)
                _lowerIAP = (int)((double)hashtable["_lowerIAP"]);
            else
                _lowerIAP = 0;
        }
        catch (Exception)
        {
        }
        // ================================================== Common Account  Information End  ============================================
    }

    // 无论是 列表里面嵌套列表, 还是列表里的key只是String, 保存的格式都是SaveArray
    static public void SaveDictionary(SaveObject saveObject, Dictionary<String, int> dictionary, string name)
    {
        // Each entry is written as an object with "Key" and "Value" fields; LoadDictionary reads
        // those same names.
        SaveArray saveArray = new SaveArray();
        foreach (string key in dictionary.Keys)
        {
            SaveObject dicObj = new SaveObject();
            dicObj["Key"] = key;
            dicObj["Value"] = dictionary[key];
            saveArray.Add(dicObj);
        }

        saveObject[name] = saveArray;
    }

    static public void LoadDictionary(SaveObject saveObject, Dictionary<String, int> dictionary, string name)
    {
        // Clears first, then rebuilds only if the named entry exists. The value is cast straight
        // to int, unlike the JSON helpers that go through double, and a repeated key throws in
        // Add.
        dictionary.Clear();
        if (saveObject[name] != null)
        {
            SaveArray saveArray = (SaveArray)saveObject[name];

            foreach (SaveObject obj in saveArray)
            {
                string keyString = (string)obj["Key"];
                int value = (int)obj["Value"];
                dictionary.Add(keyString, value);
            }
        }
    }

    /// <summary>
    /// Each list element is written under a lowercase "value" field, not the "Key"/"Value" pair
    /// used for dictionaries.
    /// </summary>
    static public void SaveList(SaveObject saveObject, List<string> list, String name)
    {
        SaveArray saveArray = new SaveArray();
        foreach (string str in list)
        {
            SaveObject subObject = new SaveObject();
            subObject["value"] = str;
            saveArray.Add(subObject);
        }

        saveObject[name] = saveArray;
    }

    static public void LoadList(SaveObject saveObject, List<string> list, String name)
    {
        // Clears first, so a missing entry leaves the list empty.
        list.Clear();
        if (saveObject[name] != null)
        {
            SaveArray saveArray = (SaveArray)saveObject[name];

            foreach (SaveObject obj in saveArray)
            {
                list.Add((string)obj["value"]);
            }
        }
    }

    static public void SaveList(SaveObject saveObject, List<int> list, String name)
    {
        SaveArray saveArray = new SaveArray();
        foreach (int num in list)
        {
            SaveObject subObject = new SaveObject();
            subObject["value"] = num;
            saveArray.Add(subObject);
        }

        saveObject[name] = saveArray;
    }

    static public void LoadList(SaveObject saveObject, List<int> list, String name)
    {
        // As in the string version, a missing entry leaves the list empty; values are cast
        // straight to int.
        list.Clear();
        if (saveObject[name] != null)
        {
            SaveArray saveArray = (SaveArray)saveObject[name];

            foreach (SaveObject obj in saveArray)
            {
                list.Add((int)obj["value"]);
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns -1 when no profile has _used set; otherwise it returns _curRole, even if that role
    /// itself is not marked used.
    /// </summary>
    public int LastUsedRole
    {
        get
        {
            bool isUsed = false;
            for (int i = 0; i < PROFILE_COUNT; i++)
            {
                isUsed |= _playerProfiles[i]._used;
            }
            if (isUsed == false)
            {
                return -1;
            }
            return _curRole;
        }
    }

    /// <summary>
    /// A tutorial counts as finished if any role finished it; otherwise NODE_NEW is returned,
    /// whatever other state the roles report.
    /// </summary>
    public int GetTutorialStateOnlyOnce(string tutorialId)
    {
        for (int i = 0; i < EW_CONST.ROLE_COUNT; ++i)
        {
            int state = _playerProfiles[i].GetTutorialStateForOnlyOnce(tutorialId);
            if (state == UIDialogTutorial.EW_S__NodeState.NODE_FINISH)
                return UIDialogTutorial.EW_S__NodeState.NODE_FINISH;
        }

        return UIDialogTutorial.EW_S__NodeState.NODE_NEW;
    }
}
