/*
 * Drives the post-battle result screen. Each opening (OnInitialize) fills in the grade, the completion
 * time and the target time for each rank, releases held input, shows the difficulty shield and VP,
 * and picks the normal or endless board. When an endless checkpoint is reached, the savepoint
 * rewards temporarily replace the combat inventory and are browsed in a cover flow that the
 * gesture overrides scroll. A tap then first restores the inventory and plays the unlock
 * animation; only a later tap closes this screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleSummary : GestureProcessor
{
    public GameObject _rewardRoot; //奖励显示需要花费大量时间实例化gameObject，放在不常用情况下必要情况下打开可避免，卡顿等情况首次实例化情况
    public GameObject _particleEffect;
    public UITexture _grade;
    public Texture[] _gradeTextures = new Texture[5]; // one a LEVEL_RANK, as the screen's prefab set them
    public UILabel _completeTime;
    public UILabel[] _standardTime;
    public UILabel _vp;

    public GameObject[] shields = new GameObject[3]; // one a difficulty, as the screen's prefab set them

    public GameObject boardNormalLevel;
    public GameObject boardEndlessLevel1;
    public GameObject boardEndlessLevel2;

    public GameObject savePointHint1;
    public GameObject savePointHint2;

    public GameObject textureLock;

    public UILabel labelCheckpoint;

    /// <summary>
    /// Null unless an endless checkpoint was reached, which is why the gesture and OnDisable paths
    /// check it first.
    /// </summary>
    private NGUICoverFlow _coverFlow;
    private List<ItemInventory> _treasureBoxItemList;    // 宝箱里物品列表
    private List<ItemInventory> _savedBattleInventory;    // 战斗前胜利物品存储
    public UILabel labelItemName;

    /// <summary>
    /// Set in OnInitialize and cleared one second after the first tap; it decides whether a tap
    /// opens the savepoint or leaves the screen.
    /// </summary>
    private bool _isNewCheckpointReached;

    private GestureController _gestureController;

    public UIBattleSummary()
    {
    } 

    void OnInitialize()
    {
        MessageController.Instance.Reset();
        ShowSummary();

        // Without an InputManager the method stops here, so the shields, VP label and boards keep
        // whatever state they had.
        if (InputManager.Instance == null) return;
        List<EWObject> clients = InputManager.Instance.Clients;
        foreach (EWObject client in clients)
            CommandManager.Instance.Send(EWCommand.CMD.INPUT_KEY_RELEASE, (int)0, EW_PARAM_TYPE.INT, client.ObjectID, EWCommand.STATE.RIGHTNOW, true);

        for (int i = 0; i < 3; i++)
        {
            // Only the shield whose index equals the current difficulty is shown; a difficulty
            // outside 0 to 2 shows none.
            if (i == LevelManager.Singleton.CurrentDifficultyLevel)
                shields[i].SetActive(true);
            else
                shields[i].SetActive(false);
        }

        int vp = TournamentManager.Instance.FinishLevelVp;
        if (vp > 0)
            _vp.text = string.Format(Localization.instance.Get("IDS_GET_VP"), vp);
        else
            _vp.text = String.Empty;

        // 生存模式超市到达新的存档点
        _isNewCheckpointReached = false;
        if (EndlessLevel._isEndlessLevel)
        {

            boardNormalLevel.SetActive(false);

            _isNewCheckpointReached = _isNewCheckpointReached = BattleSummary.Instance.NewCheckpointReached;
            if (_isNewCheckpointReached)
            {
                GameManager.Instance.ParseCommonReward(TowerManager.Instance.GetSavepointReward(), true, "savePoint");
                this._treasureBoxItemList = GameManager.Instance.rewardItemList;

                // 奖励要显示战斗时的inventory，这里保存战斗后真正的inventory
                this._savedBattleInventory = PlayerInfoManager.Singleton.CombatInventory._inventory;
                // The reward list stands in for the combat inventory while the carousel is
                // visible; TreasureBoxCallback puts _savedBattleInventory back.
                PlayerInfoManager.Singleton.CombatInventory._inventory = this._treasureBoxItemList;

                savePointHint1.SetActive(true);
                savePointHint2.SetActive(false);

                _particleEffect.SetActive(true);

                _coverFlow = _rewardRoot.GetComponent<NGUICoverFlow>();
                _coverFlow._OnCoverChanged = OnCoverChanged;
                _coverFlow.Initialize();
            }

            // Exactly one endless board is active: board 2 when a checkpoint was reached,
            // otherwise board 1 with its delayed scale animation.
            boardEndlessLevel1.SetActive(!_isNewCheckpointReached);

            if (!_isNewCheckpointReached)
                this.StartCoroutine(ShowTreasureBox());

            boardEndlessLevel2.SetActive(_isNewCheckpointReached);
        }
        else
        {
            boardNormalLevel.SetActive(true);
            boardEndlessLevel1.SetActive(false);
            boardEndlessLevel2.SetActive(false);
        }
    }

    void OnEnable()
    {
        // must set it in OnEnable, otherwise, when user tap again, it will still display
        _rewardRoot.SetActive(true); // 奖励显示需要花费大量时间实例化gameObject，放在不常用情况下必要情况下打开可避免，卡顿等情况首次实例化情况
    }

    public override void ProcessGesture(Gesture.GestureData data, float delta)
    {
        // Each 50 units of delta move the flow by one cover, rounded, so a delta of 120 gives 2.4
        // and thus 2 covers; left-type swipes move forward and right-type swipes move backward.
        int offset = Mathf.RoundToInt(delta/50);

        if (   data.direction == Gesture.Directions.Left
            || data.direction == Gesture.Directions.DownLeft
            || data.direction == Gesture.Directions.UpLeft)
        {
            if (_coverFlow != null)
                _coverFlow.FlowCover(offset);
        }
        else if (   data.direction == Gesture.Directions.Right 
            || data.direction == Gesture.Directions.DownRight
            || data.direction == Gesture.Directions.UpRight)
        {
            if (_coverFlow != null)
                _coverFlow.FlowCover(-offset);
        }
    }

    public override bool ProcessGesture(Gesture.Directions direction, float delta)
    {
        // The step unit here is the controller's minimum amplitude. With an amplitude of 40, a
        // delta of 130 gives an offset of 3, while a delta under half the amplitude rounds to 0
        // and the gesture is reported as not handled.
        int offset = Mathf.RoundToInt(delta / _gestureController._minimumAmplitude);
        if (offset <= 0)
            return false;
        if (direction == Gesture.Directions.Left
            || direction == Gesture.Directions.DownLeft
            || direction == Gesture.Directions.UpLeft)
        {
            if (_coverFlow != null)
                _coverFlow.FlowCover(offset);
            return true;
        }
        else if (direction == Gesture.Directions.Right
            || direction == Gesture.Directions.DownRight
            || direction == Gesture.Directions.UpRight)
        {
            if (_coverFlow != null)
                _coverFlow.FlowCover(-offset);
            return true;
        }
        return false;
    }

    void ShowSummary()
    {
        // The bool overload of ProcessGesture divides by this controller's amplitude, so it has to
        // be fetched before gestures arrive.
        _gestureController = GetComponent<GestureController>();
        UIManager.Instance.CloseUI("HomeUI");
        SoundManager.Instance.PlaySoundEffect("victory");
        LEVEL_RANK rank = BattleSummary.Instance.LevelRank;
        // The LEVEL_RANK value is used directly as an index, so _gradeTextures must follow the
        // enum order.
        _grade.mainTexture = _gradeTextures[(int)rank];

        _completeTime.text = UIUtils.GetBattleTimerString(BattleSummary.Instance.TimeConsumed);
        for (int i = 0; i < _standardTime.Length; i++)
        {
            LEVEL_RANK r = (LEVEL_RANK)i;
            // Label i shows the target time of rank i. The literal placeholder "time" is replaced
            // only once, so running this again leaves the text unchanged.
            _standardTime[i].text = _standardTime[i].text.Replace("time", BattleSummary.Instance.ScoreTime(r));
        }
    }

    public void OnTapToContinue()
    {
        BattleSummary.Instance.CancelPopup();

        // The flag stays set for one second after TreasureBoxCallback runs, so a tap in that
        // window runs the callback again instead of leaving the screen.
        if (_isNewCheckpointReached)
        {
            TreasureBoxCallback();
        }
        else
        {
            UIManager.Instance.CloseUI("BattleSummary");
            UIManager.Instance.OpenUI("BattleRewardsUI", null);
            if (EndlessLevel._isEndlessLevel)
            {
                int towerId = -1;
                // towerId is filled by reference with the tower that the current wave unlocked,
                // and its tip is marked as shown before the message box opens.
                if (TowerManager.Instance.IsAnyNewTowerUnlockByTowerWave(EndlessLevel._towerId, EndlessLevel.CurWaveIndex, ref towerId))
                {
                    TowerManager.Instance.SetTowerUnlockTipShowed(towerId);

                    UIMessageBoxManager.Instance.ShowMessageBox(
                        Localization.instance.Get("IDS_SURVIVE_UNLOCK_NEW_TOWER_DESC1"), Localization.instance.Get("IDS_CONGRATULATION"),
                        MB_TYPE.MB_OK, null, true);
                }
            }
        }
    }

    // click宝箱之后恢复战斗之前的inventory，刷新宝箱，播放开启savapoint的动画。
    private void TreasureBoxCallback()
    {
        // 恢复战斗前的数据
        PlayerInfoManager.Singleton.CombatInventory._inventory = this._savedBattleInventory;

        // Once the inventory is restored, the carousel is detached, emptied and hidden together
        // with its root and particles, and then the unlock animation starts.
        _coverFlow._OnCoverChanged -= OnCoverChanged;
        _coverFlow.Clear();
        _coverFlow.gameObject.SetActive(false);

        _rewardRoot.SetActive(false);
        _particleEffect.SetActive(false);

        savePointHint1.SetActive(false);
        savePointHint2.SetActive(true);

        textureLock.SetActive(true);
        labelCheckpoint.gameObject.transform.parent.gameObject.SetActive(false);
        labelCheckpoint.text = EndlessLevel.CurWaveIndex.ToString();

        this.StartCoroutine(ShowUnlockSavePointAnimation());
    }

    private IEnumerator ShowUnlockSavePointAnimation()
    {
        // The lock stays visible for one second; then the checkpoint number appears and taps begin
        // to leave the screen.
        yield return new WaitForSeconds(1);
        textureLock.SetActive(false);

        labelCheckpoint.gameObject.transform.parent.gameObject.SetActive(true);

        _isNewCheckpointReached = false;
    }

    IEnumerator ShowTreasureBox()
    {
        TweenScale scale = boardEndlessLevel1.GetComponentInChildren<TweenScale>();
        // The scale tween is held off for 1.5 seconds, then reset and re-enabled so that it plays
        // from its start.
        scale.enabled = false;

        yield return new WaitForSeconds(1.5f);
        scale.Reset();
        scale.enabled = true;
    }

    private void OnCoverChanged(int index)
    {
        // An index outside the reward list leaves the previous name and colour in place.
        if (index >= 0 && index < _treasureBoxItemList.Count)
        {
            ItemData itemData = _treasureBoxItemList[index].ItemData;
            labelItemName.text = Utils.GetRoleDependentString(itemData._nameIds) + " x " + _treasureBoxItemList[index]._amount;
            labelItemName.color = UIGlobalSettings.Instance.GetColorByEnum(_treasureBoxItemList[index].DisplayRareLevel);
        }

    }

    void OnDisable()
    {
        if (_coverFlow != null)
        {
            _coverFlow.Clear();
        }
        _particleEffect.SetActive(false); //粒子效果需要时间实例化，放在不常用情况下必要情况下打开可避免，卡顿等情况首次实例化情况
    }
	
	void Update() {
        // The back key acts as a tap only when AndroidBackKeyManager has delegated it, and the
        // flag is reset first so that a single press continues only once.
        if (AndroidBackKeyManager.Instance.handleExternally && Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.LogError("Battle Summary handling tap to continue");
            AndroidBackKeyManager.Instance.handleExternally = false;
            this.OnTapToContinue();
        }
	}
}
