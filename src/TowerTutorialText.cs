/*
 * Tower tutorial dialog: OK enters the level at EnterLevelIndex and then closes the dialog, and
 * the toggle passes its state on to TowerManager.
 */
using UnityEngine;

public class TowerTutorialText : MonoBehaviour 
{
    public int EnterLevelIndex { get; set; }

    private void OnClickOK()
    {
        EndlessLevel._isContinue = false;
        //Add Enter Action.
        UISurvivalMode.EnterLevel(EnterLevelIndex, true);

        //Close.
        UIMessageBoxManager.Instance.CloseTowerTutorialText(this.gameObject);
    }

    private void OnActivateWarn(bool isSelected)
    {
        TowerManager.Instance.SetTowerTutorialFinised(isSelected);
    }
}
