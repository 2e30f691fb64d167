/*
 * Global test switches and counters kept as static fields, so any code can read or set them
 * without an instance; the behaviour itself adds only a per-instance item list and filter string.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global behaviour cheat manager is just for test.
/// </summary>
public class CheatManager : MonoBehaviour 
{
    public static bool showDamageForEachAttack = false;
    public static bool showCalculationProcessOfAttack = false;
    public static string _dpsInfo = string.Empty;	
    public static bool _chargeWithNoKeyHold = false;
    public static bool _clientCheck = true;
    public static bool _showAttackInfo = false;
    public static bool _lockCamera = false;
    public static int _flashMode = 0;
    public static float _cheatTouch = 10f; // cheat touch value
    public static bool showBattleHud = true;
    public static float _netDelay = -0.3f;
    public static bool _gachaShowId = false;
    public static bool _dpsCount = false;
    public static int _hitCount = 0;
    public static float _hitTime = 0;
    public static float _damageTotal = 0;
    /// <summary>
    /// Only these two fields belong to each instance; they start as an empty list and an empty
    /// string.
    /// </summary>
    private List<ItemData> _filteredItemList = new List<ItemData>();
    private string _itemsFilter = string.Empty;
    public static bool enemiesEnabled = true;

    public static bool isCheckSplashText = false;

    public static bool isShowLoadingInCheat = false;
    public static int  loadingTipIndex = 0;

    /// <summary>
    /// Has no initializer, so it is null until assigned.
    /// </summary>
    public static List<string> loadingTipList;
    public static bool allowedDeferredCamera = false;
}
