/*
 * Represents one floor tile of the scrolling survival map. UISurvivalMode places tiles edge to
 * edge, using Reposition to put a tile above a neighbour or Insert to put it below, and both use
 * the colliders' centres and heights. SetInfo renumbers a tile and sets its locked or playable
 * look. The static _selectedItem means only one tile across the whole map shows as selected; that
 * tile's enter action starts floor LevelIndex + 1 if there is enough energy.
 */
using UnityEngine;

public class UISurvivalModeEndlessItem : MonoBehaviour
{
    public UILabel _levelNumber;
    public UILabel _energyCost;
    public int _itemIndex;
    public TweenScale _externalScale;
    public GameObject _friendListButton;
    public BoxCollider _mainButton;
    public GameObject _unselected;
    public GameObject _selected;
    public GameObject _locked;
    public GameObject _disabled;
    public GameObject _lockedPath;
    public GameObject _unlockedPath;
    public GameObject _groundFloorBorder;
    public GameObject _tutorial;
    public GameObject _tutorial_step2;

    public UISurvivalMode _mgr;

    public int LevelIndex
    {
        get { return _levelIndex; }
    }

    /// <summary>
    /// Cached in Awake; Reposition and Insert read these on both tiles, so both must have run Awake
    /// first.
    /// </summary>
    BoxCollider _boxCollider;
    Transform _myTransform;
    public Transform MyTransform
    {
        get
        {
            return _myTransform;
        }
    }
    int _levelIndex;
    /// <summary>
    /// Shared by all tiles, so selecting one tile deselects the tile selected before it.
    /// </summary>
    static UISurvivalModeEndlessItem _selectedItem = null;
    int _energy;

    void Awake()
    {
        _boxCollider = GetComponent<BoxCollider>();
        _myTransform = transform;
    }

    public void Reposition(UISurvivalModeEndlessItem previous)
    {
        Vector3 pos = Vector3.zero;
        if (previous != null)
        {
            pos = previous._myTransform.localPosition;
            // Places this tile's bottom edge on the previous tile's top edge; a previous tile at y
            // 0 with centre 0 and height 100, and this tile with height 100 and centre 0, gives y
            // 100.
            pos.y = pos.y + previous._boxCollider.center.y + previous._boxCollider.size.y * 0.5f +
                _boxCollider.size.y * 0.5f - _boxCollider.center.y;
        }
        _myTransform.localPosition = pos;
    }

    public void Insert(UISurvivalModeEndlessItem next)
    {
        Vector3 pos = next._myTransform.localPosition;
        // Mirrors Reposition, putting this tile's top edge on the next tile's bottom edge.
        pos.y = pos.y + next._boxCollider.center.y - next._boxCollider.size.y * 0.5f -
            _boxCollider.size.y * 0.5f - _boxCollider.center.y;
        _myTransform.localPosition = pos;
    }

    public void SetInfo(int index, int energy, bool passed, bool friendInfo)
    {
        _levelIndex = index;
        _levelNumber.text = _levelIndex.ToString();
        _energy = energy;
        _energyCost.text = "x"+energy.ToString();
        // A recycled tile now shows another floor, so it drops the selection.
        if (_selectedItem == this)
        {
            _selectedItem = null;
        }
        _mainButton.enabled = passed;
        _disabled.SetActive(!passed);
        _unselected.SetActive(passed);
        _locked.SetActive(!passed);
        // Floor 0 has no path below it and instead shows the ground border.
        _lockedPath.SetActive(!passed && index != 0);
        _unlockedPath.SetActive(passed && index != 0);
        _selected.SetActive(false);
        _externalScale.gameObject.SetActive(false);
        _groundFloorBorder.SetActive(index == 0);
        _friendListButton.SetActive(friendInfo);
    }



    void OnClickExternalButton()
    {
        // Restores the previously selected tile to its unselected, clickable state.
        if (_selectedItem != null)
        {
            _selectedItem._externalScale.gameObject.SetActive(false);
            _selectedItem._unselected.SetActive(true);
            _selectedItem._selected.SetActive(false);
            _selectedItem._mainButton.enabled = true;
        }
        _selectedItem = this;
        _unselected.SetActive(false);
        _selected.SetActive(true);
        // Disables the main button while the tile is selected, and plays the enter popup from its
        // start.
        _selectedItem._mainButton.enabled = false;
        _selectedItem._externalScale.gameObject.SetActive(true);
        _selectedItem._externalScale.Reset();
        _selectedItem._externalScale.Play(true);
        if (_tutorial != null)
        {
            _tutorial.SetActive(false);
        }
    }

    void OnClickEnterLevel()
    {
        // Not enough energy opens the buy dialog instead of starting.
        if((int)TowerManager.Instance.EnergyPoint < _energy)
        {
            UIMessageBoxManager.Instance.ShowTowerBuyEnergy();
            return;
        }
        if (!TowerManager.Instance.IsTowerTutorialFinished())
        {
            // Until the tutorial is finished, the tutorial text is shown for the target floor
            // instead of entering.
            UIMessageBoxManager.Instance.ShowTowerTutorialText(_levelIndex+1);
        }
        else
        {
            EndlessLevel._isContinue = false;
            // The start wave is one past the floor number shown.
            UISurvivalMode.EnterLevel(_levelIndex + 1, true);
        }        
    }

    void OnOpenFriendList()
    {
        _mgr.OpenFriendRecord(_levelIndex);
    }
}
