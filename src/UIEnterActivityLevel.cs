/*
 * Closes the activity-level dialog and, on entry, loads _levelName as a single-player, non-endless
 * level at the player's difficulty.
 */
using UnityEngine;

public class UIEnterActivityLevel : MonoBehaviour
{
    public int _index;
    public string _levelName;

    public UIEnterActivityLevel()
    {
    }  

    void OnClickClose()
    {
        UIManager.Instance.CloseUI("UIActivityLevel");
    }

    void OnEnterLevel()
    {
        UIManager.Instance.CloseUI("UIActivityLevel");
        // Cleared so that the battle summary treats this run as a normal level.
        EndlessLevel._isEndlessLevel = false;
        GameManager.Instance.CurrGameMode = GameManager.EW_GAME_MODE.SINGLE;
        LevelManager.Singleton.LoadLevelWithRandomConfig(_levelName, PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._difficultyLevel, true, null);
    }
}
