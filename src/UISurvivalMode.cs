/*
 * Runs the survival screen. OnInitialize shows panel 0, builds one card per tower and the energy
 * widgets, and subscribes to hard currency changes. When an unlocked card calls TowerSelected, it
 * loads the floor map once, numbers its recyclable tiles by the tower's checkpoint interval
 * starting near the player's record, and switches to panel 1. Each frame, Update moves a tile that
 * scrolls too far past one end to the other end and refreshes energy labels. The static EnterLevel
 * methods read the tower and map kept in static fields, so they work without an instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AssetBundles;

public class UISurvivalMode : MonoBehaviour
{
    public UIGrid _grid;
    public GameObject _towerTemplete;
    public UIDraggablePanel _draggablePanel;
    public string _towerPreviewTexturePathPrefix;
    public string _towerPrefix = "tower_";
    /// <summary>
    /// Tower card instances created by RefreshTowerList; ClearTowerList destroys them.
    /// </summary>
    GameObject[] _items;
    public GameObject[] _panels = new GameObject[2]; // the tower list and the floor map, as the screen's prefab set them
    public GameObject _mapParentNode;
    public string _mapObjectPath = "Assets/UI/SurvivalMap.prefab"; // as the screen's prefab set it
    /// <summary>
    /// Built lazily by InitEndlessList; OnClose destroys the map root and resets both fields so the
    /// next selection rebuilds it.
    /// </summary>
    UIDraggablePanel _endlessPanel = null;
    GameObject _mapObject = null;
    public GameObject _myRankButton;
    public GameObject _topButton;

    /// <summary>
    /// Distance in the map panel's local y from the clip centre; once an end tile passes it, that
    /// tile is moved to the opposite end.
    /// </summary>
    public int _outOfBoundDistance;
    public string _energyUIPath;
    public Transform[] _energyUIParents;
    /// <summary>
    /// These three arrays hold one entry per energy parent that has the matching child, so they can
    /// be shorter than _energyUIParents.
    /// </summary>
    UILabel[] _energyCnts;
    UILabel[] _energyTimer;
    UIImageButton[] _energyButton;
    public UILeaderboardComponent _globalLeaderboard;

    public string _towerNameKey;
    public string _leaderboardKey;
    /// <summary>
    /// Ordered from bottom to top: index 0 is the lowest visible floor, and the last entry is the
    /// highest.
    /// </summary>
    List<UISurvivalModeEndlessItem> _endlessItemList = new List<UISurvivalModeEndlessItem>();

    public GameObject _friendsListPanel;
    public GameObject _friendListGrid;
    public GameObject _friendListItem;
    public UILabel _hcLabel;
    public UILocalize _towerName;
    public GameObject _tutorialCollider;
    /// <summary>
    /// Used as a set keyed by floor index rounded down to a checkpoint; the value is always true.
    /// </summary>
    Hashtable _friendRecordTable = new Hashtable();

    int _selectedTower;
    /// <summary>
    /// Static so that the static EnterLevel overloads can read the tower name and map.
    /// </summary>
    private static string _selectedTowerName = null;
    /// <summary>
    /// Floor spacing between tiles; every tile's LevelIndex is a multiple of it.
    /// </summary>
    int _selectedTowerCheckPoint;
    /// <summary>
    /// Farthest position reached on the selected tower; tiles at or below it are playable.
    /// </summary>
    int _selectedTowerCheckPointRecord;
    int _selectedTowerEnergyCost;
    private static string _selectedTowerMap;

    /// <summary>
    /// Wait box and tower number carried from EnterCertainTower to its callback OnEnteredTower.
    /// </summary>
    private static GameObject _towerMessageBox = null;
    private static int _towerToEnter;

    void OnInitialize()
    {
        int HardCurrency = PlayerInfoManager.Singleton.AccountProfile.HardCurrency;
        _hcLabel.text = Utils.GetSplitNumberString(HardCurrency);
        // Panel 0 is the tower list; TowerSelected switches to panel 1, the floor map.
        GoToPanel(0);
        RefreshTowerList();
        InitEnergyComp();
        // Removed again in OnClose; OnDisable does not unsubscribe.
        PlayerInfoManager.Singleton.AccountProfile._OnHardCurrencyChanged += OnHardCurrencyChanged;

    }

    void ClearTowerList()
    {
        if (_items != null)
        {
            foreach (GameObject item in _items)
            {
                Destroy(item);
            }
        }
        // Reset so a repeated clear does not walk already destroyed objects.
        _items = null;
    }

    void RefreshTowerList()
    {
        ClearTowerList();
        int numOfTowers = TowerManager.Instance.TowerCount;
        _items = new GameObject[numOfTowers];
        for (int i = 0; i < numOfTowers; ++i)
        {
            _items[i] = NGUITools.AddChild(_grid.gameObject, _towerTemplete);
            _items[i].name = _towerTemplete.name + i;
            UISurvivalModeTowerItem item = _items[i].GetComponent<UISurvivalModeTowerItem>();

            // During the BGCBS event, card ids are shifted by 10 while the unlock check still uses
            // i; for example, i = 2 gives id 12, which later selects "tower_12".
            if (LevelManager.Singleton.IsBGCBSEvent)
            {
                item.Init(this, i+10, TowerManager.Instance.IsTowerUnlocked(i));
            }
            else
            {
                item.Init(this, i, TowerManager.Instance.IsTowerUnlocked(i));
            }

        }
        _grid.Reposition();
        // Scrolls the card list back to its start after rebuilding.
        _draggablePanel.SetDragAmount(0, 0, false);
    }

    void InitEndlessList()
    {
        if (_endlessPanel == null)
        {
            GameObject root = AssetBundles.Load(_mapObjectPath, typeof(GameObject)) as GameObject;
            root = NGUITools.AddChild(null, root);
            _mapObject = root;
            _endlessPanel = root.GetComponentInChildren<UIDraggablePanel>();
            UISurvivalModeEndlessItem[] endlessItems = root.GetComponentsInChildren<UISurvivalModeEndlessItem>();
            // Items are placed by _itemIndex, so those values must be exactly 0..count-1 with no
            // repeats.
            UISurvivalModeEndlessItem[] mySortedItems = new UISurvivalModeEndlessItem[endlessItems.Length];
            foreach (UISurvivalModeEndlessItem i in endlessItems)
            {
                mySortedItems[i._itemIndex] = i;
            }
            endlessItems = mySortedItems;

            _endlessItemList.Clear();
            UISurvivalModeEndlessItem prev = null;
            foreach (UISurvivalModeEndlessItem i in endlessItems)
            {
                i._mgr = this;
                _endlessItemList.Add(i);
                // The first tile sits at the origin and each following tile is stacked directly
                // above the one before it.
                i.Reposition(prev);
                prev = i;
            }

            Transform t = root.transform;
            t.parent = _mapParentNode.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            root.layer = _mapParentNode.layer;
            // Lets the panel snap back when dragging ends at floor 0.
            _endlessPanel.onDragFinished = OnFinishDragging;
        }
    }

    void InitEnergyComp()
    {
        // Runs only on the first call; later calls keep the widgets already built.
        if (_energyCnts == null && _energyTimer == null && _energyButton == null)
        {
            GameObject root = AssetBundles.Load(_energyUIPath, typeof(GameObject)) as GameObject;
            List<UILabel> cnts = new List<UILabel>();
            List<UILabel> timers = new List<UILabel>();
            List<UIImageButton> buttons = new List<UIImageButton>();
            foreach (Transform i in _energyUIParents)
            {
                // One copy of the energy prefab is placed under each parent and takes that
                // parent's layer.
                GameObject uiRoot = Instantiate(root) as GameObject;
                Transform t = uiRoot.transform;
                t.parent = i;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                uiRoot.layer = i.gameObject.layer;

                Transform label = t.FindChild("Count");
                if (label != null)
                {
                    UILabel targetLabel = label.gameObject.GetComponent<UILabel>();
                    if (targetLabel != null)
                    {
                        cnts.Add(targetLabel);
                    }
                }
                label = t.FindChild("Timer");
                if (label != null)
                {
                    UILabel targetLabel = label.gameObject.GetComponent<UILabel>();
                    if (targetLabel != null)
                    {
                        timers.Add(targetLabel);
                    }
                }
                label = t.Find("AddEnergy");
                if (label != null)
                {
                    UIButtonMessage target = label.gameObject.GetComponent<UIButtonMessage>();
                    // Sends the AddEnergy button's message to this component; the code assumes a
                    // UIButtonMessage is present on that child.
                    target.target = this.gameObject;
                    UIImageButton targetLabel = label.gameObject.GetComponent<UIImageButton>();
                    if (targetLabel != null)
                    {
                        buttons.Add(targetLabel);
                    }
                }
            }
            _energyCnts = cnts.ToArray();
            _energyTimer = timers.ToArray();
            _energyButton = buttons.ToArray();
        }
    }

    /// <summary>
    /// Only the cards are destroyed here; the map stays until OnClose.
    /// </summary>
    void OnDisable()
    {
        ClearTowerList();
    }

    void OnClose()
    {
        ClearTowerList();
        if (_mapObject != null)
        {
            NGUITools.Destroy(_mapObject);
            _mapObject = null;
            _endlessPanel = null;
        }
        UIManager.Instance.CloseUI("UISurvivalMode");
        PlayerInfoManager.Singleton.AccountProfile._OnHardCurrencyChanged -= OnHardCurrencyChanged;
    }

    public void OnHardCurrencyChanged(int hc)
    {
        _hcLabel.text = Utils.GetSplitNumberString(hc);
    }

    void GoToPanel(int id)
    {
        // Exactly one panel stays active: the one whose position equals id.
        for (int i = 0; i < _panels.Length; ++i)
        {
            _panels[i].SetActive(id == i);
        }
    }

    public void TowerSelected(int id)
    {
        _selectedTower = id;
        InitEndlessList();
        _selectedTowerName = _towerPrefix + _selectedTower;
        _selectedTowerCheckPoint = TowerManager.Instance.GetCheckPointInterval(_selectedTowerName);
        _selectedTowerCheckPointRecord = TowerManager.Instance.GetFarestPositionIndex(_selectedTowerName);
        _selectedTowerEnergyCost = TowerManager.Instance.GetTowerCost(_selectedTowerName);

        _friendRecordTable.Clear();
        List<FriendData> friendsData = TowerManager.Instance.GetFriendFatestPositionDataListInOrder(_selectedTowerName, false);
        foreach (FriendData data in friendsData)
        {
            int pos = data.towerFarsetPositionForSelectedTower;
            // Rounds each friend's best position down to a checkpoint; with interval 10, a
            // position of 27 marks floor 20, whose tile then shows the friend button.
            int step = (pos / _selectedTowerCheckPoint) * _selectedTowerCheckPoint;
            if (!_friendRecordTable.Contains(step))
            {
                _friendRecordTable.Add(step, true);
            }
        }

        // Starts tiles one checkpoint below the record, keeping offset's parity equal to the first
        // tile's _itemIndex. With record 57 and interval 10, offset is 4; if the first tile's
        // index is 0, the parity matches, so the tiles show 40, 50, 60 and so on. With record 5,
        // offset is -1, and since C# gives -1 % 2 = -1, it becomes -2 and is clamped to 0.
        int offset = _selectedTowerCheckPointRecord / _selectedTowerCheckPoint - 1;
        int startIndex = _endlessItemList[0]._itemIndex;
        offset = Mathf.Max(0, offset - Mathf.Abs(startIndex % 2 - offset % 2));
        foreach (UISurvivalModeEndlessItem item in _endlessItemList)
        {
            SetDataToItem(item, offset * _selectedTowerCheckPoint);
            offset++;
        }
        string towerName = string.Format(_towerNameKey, _selectedTower);
        _towerName.key = towerName;
        _towerName.Localize();
        GoToPanel(1);

        // Points every leaderboard list at this tower's board name before ShowTopRank loads it.
        foreach (UILeaderboardComponent.LeaderboardListData data in _globalLeaderboard._listData)
        {
            data._scoreBoardNames = string.Format(_leaderboardKey, _selectedTower);
        }
        ShowTopRank();
    }

    /// <summary>
    /// Sets only the tower name, map and stats; it builds no map and does not change panels.
    /// </summary>
    public void TowerSelectedRALNOFEN(int id, string locationId)
    {
        _selectedTower = id;

        _selectedTowerName = _towerPrefix + _selectedTower;
        _selectedTowerMap = locationId;

        _selectedTowerCheckPoint = TowerManager.Instance.GetCheckPointInterval(_selectedTowerName);
        _selectedTowerCheckPointRecord = TowerManager.Instance.GetFarestPositionIndex(_selectedTowerName);
        _selectedTowerEnergyCost = TowerManager.Instance.GetTowerCost(_selectedTowerName);
    }

    void Update()
    {
        if (_endlessPanel != null)
        {
            if (_endlessPanel.gameObject.activeInHierarchy)
            {
                Vector4 clipRange = _endlessPanel.panel.clipRange;

                // Last entry = top tile; it is moved below the bottom tile once it rises past the
                // limit.
                UISurvivalModeEndlessItem peek = _endlessItemList[_endlessItemList.Count - 1];
                float localPos = _endlessPanel.panel.cachedTransform.InverseTransformPoint(peek.MyTransform.position).y - clipRange.y;
                // LevelIndex > 0 stops tiles being added below floor 0.
                if (localPos > _outOfBoundDistance && _endlessItemList[0].LevelIndex > 0)
                {
                    _endlessItemList.Remove(peek);
                    peek.Insert(_endlessItemList[0]);
                    SetDataToItem(peek, _endlessItemList[0].LevelIndex - _selectedTowerCheckPoint);
                    _endlessItemList.Insert(0, peek);
                }
                else
                {
                    // Otherwise, a bottom tile that has fallen below the limit is moved above the
                    // top tile and numbered one checkpoint higher.
                    peek = _endlessItemList[0];
                    localPos = _endlessPanel.panel.cachedTransform.InverseTransformPoint(peek.MyTransform.position).y - clipRange.y;
                    if (localPos < -_outOfBoundDistance)
                    {
                        _endlessItemList.Remove(peek);
                        peek.Reposition(_endlessItemList[_endlessItemList.Count - 1]);
                        SetDataToItem(peek, _endlessItemList[_endlessItemList.Count - 1].LevelIndex + _selectedTowerCheckPoint);
                        _endlessItemList.Add(peek);
                    }
                }
            }
        }

        // Energy is truncated to an int for display and for the full check.
        int energyPoint = (int)TowerManager.Instance.EnergyPoint;
        foreach (UILabel i in _energyCnts)
        {
            i.text = energyPoint.ToString();
        }
        string nextUpdateTime = Localization.instance.Get("IDS_FULL");
        // At or above max, the timer shows the localized full text and the add-energy buttons are
        // disabled.
        bool isFull = energyPoint >= TowerManager.Instance.MaxEnergyPoint;
        if (!isFull)
        {
            int nextUpdateTimeInSec = TowerManager.Instance.GetNextUpdateEnergyTimeInSeconds();
            nextUpdateTime = UIUtils.GetBattleTimerString(nextUpdateTimeInSec);
        }
        foreach (UILabel i in _energyTimer)
        {
            i.text = nextUpdateTime;
        }
        foreach (UIImageButton i in _energyButton)
        {
            i.isEnabled = !isFull;
        }
    }

    public void OnFinishDragging()
    {

        // At floor 0 no tile exists below, so the panel is pulled back inside its bounds instead
        // of leaving a gap.
        if (_endlessItemList.Count > 0 && _endlessItemList[0].LevelIndex == 0)
        {
            _endlessPanel.RestrictWithinBounds(false);
        }
    }

    void SetDataToItem(UISurvivalModeEndlessItem item, int index)
    {
        // Floors at or below the record are playable; with record 57, floor 50 is passed and floor
        // 60 is not.
        bool passed = _selectedTowerCheckPointRecord >= index;
        item.SetInfo(index, _selectedTowerEnergyCost, passed, _friendRecordTable.Contains(index));
    }

    /// <summary>
    /// Saves the last mission as map + "_" + index before starting; map becomes the tower name, and
    /// level becomes the map.
    /// </summary>
    public static void EnterLevel(string map, string level, int index, bool checkInventory)
    {
        _selectedTowerName = map;
        PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.SaveLastMissonIdToLocal(
            200, "event", "event", map + "_" + index);

        _selectedTowerMap = level;
        EnterLevel(index, checkInventory);
    }

    /// <summary>
    /// Closes this screen, flags the run as an endless level starting at wave index, and loads the
    /// stored tower with the profile's difficulty and the stored map.
    /// </summary>
    public static void EnterLevel(int index, bool checkInventory)
    {
        UIManager.Instance.CloseUI("UISurvivalMode");
        EndlessLevel._isEndlessLevel = true;
        EndlessLevel._isTimeout = false;
        EndlessLevel._towerId = _selectedTowerName;
        EndlessLevel._startWaveIndex = index;
        LevelManager.Singleton.ClearBattleCounter();
        GameManager.Instance.CurrGameMode = GameManager.EW_GAME_MODE.SINGLE;
        LevelManager.Singleton.LoadLevelWithRandomConfig(_selectedTowerName, PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._difficultyLevel, checkInventory, _selectedTowerMap);
    }

    public static void EnterCertainTower(string TowerIndex)
    {
        // Takes the number after the last underscore: "tower_3" gives 3. Convert.ToInt32 throws if
        // that part is not numeric.
        string[] res = TowerIndex.Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);
        _towerToEnter = System.Convert.ToInt32(res[res.Length - 1]);

        string waitString = Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_WAIT");
        _towerMessageBox = UIMessageBoxManager.Instance.ShowMessageBox(waitString, waitString, MB_TYPE.MB_WAITING, null);
        // Assigns the callback, replacing any previous one, then asks the tower manager to enter;
        // OnEnteredTower runs when that finishes.
        TowerManager.Instance.OnEnterTowerCGS = OnEnteredTower;
        TowerManager.Instance.EnterTowerMap();
    }

    public static void OnEnteredTower(bool succeeded)
    {
        if (_towerMessageBox != null)
        {
            UIMessageBoxManager.Instance.CloseMessageBox(_towerMessageBox);
            _towerMessageBox = null;
        }

        // The tower is selected only if entering succeeded and the screen opened.
        if (succeeded && UIManager.Instance.OpenUI("UISurvivalMode"))
        {
            GameObject go = UIManager.Instance.GetUI("UISurvivalMode");
            if (go != null)
            {
                UISurvivalMode uiScript = go.GetComponent<UISurvivalMode>();
                if (uiScript != null)
                {
                    uiScript.TowerSelected(_towerToEnter);
                }
            }
        }
    }

    public void OpenFriendRecord(int wave)
    {
        _friendsListPanel.SetActive(true);
        List<FriendData> friendsData = TowerManager.Instance.GetFriendFatestPositionDataListInOrder(_selectedTowerName, false);
        int counter = 0;
        foreach (FriendData data in friendsData)
        {
            // Lists friends whose best position falls within this floor's checkpoint span; wave 20
            // with interval 10 covers 20 through 29.
            if (data.towerFarsetPositionForSelectedTower >= wave && data.towerFarsetPositionForSelectedTower < wave + _selectedTowerCheckPoint)
            {
                GameObject go = NGUITools.AddChild(_friendListGrid, _friendListItem);
                go.name = _friendListItem.name + counter;
                UIFriendWaveLeaderBoardItem item = go.GetComponent<UIFriendWaveLeaderBoardItem>();
                if (item != null)
                {
                    item.SetData(data,_selectedTowerName,counter);
                }
                ++counter;
            }
        }
        UIGrid grid = _friendListGrid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    public void CloseFriendRecord()
    {
        // Children are gathered into a list first and destroyed afterwards, so the transform is
        // not enumerated while entries are removed.
        List<Transform> items = new List<Transform>();
        foreach (Transform i in _friendListGrid.transform)
        {
            items.Add(i);
        }
        foreach (Transform i in items)
        {
            Destroy(i.gameObject);
        }
        _friendsListPanel.SetActive(false);
    }

    public void OnBuyEnergy()
    {
        // The buy dialog opens only when energy is below max.
        if (TowerManager.Instance.MaxEnergyPoint != (int)TowerManager.Instance.EnergyPoint)
        {
            UIMessageBoxManager.Instance.ShowTowerBuyEnergy();
        }
    }

    /// <summary>
    /// The two buttons swap visibility so that only the other view can be chosen.
    /// </summary>
    void ShowMyRank()
    {
        _myRankButton.SetActive(false);
        _topButton.SetActive(true);
        _globalLeaderboard.ShowMyRank();
    }

    void ShowTopRank()
    {
        _myRankButton.SetActive(true);
        _topButton.SetActive(false);
        _globalLeaderboard.ShowList(LeaderboardTypes.PlayerRankInSurvivalMode);
    }

    void OnClickBuyHC()
    {
        UIMessageBoxManager.Instance.ShowShortcutIAP(null, true);
    }
}
