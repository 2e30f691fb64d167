/*
 * One selectable stage cell: a click reports stageIndex to the owning stages panel, and HighLight
 * tints the background yellow when active and white otherwise.
 */
using UnityEngine;

public class RALNOFENStageCell : MonoBehaviour 
{
    public UILabel labelNickname;
    public UISprite cellBackground;
    public int stageIndex = 0;
    public UIBGCEventStages eventStagesPanel;
    
	void Start () 
    {
	}
	
    public void HighLight(bool isActive)
    {
        if(isActive)
        {
            cellBackground.color = new Color32((byte)255, (byte)255, (byte)0, (byte)255);
        }
        else
        {
            cellBackground.color = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
        }
    }

    private void FillInData()
    {
    }


    private void OnClick()
    {
        // A cell with no panel assigned ignores clicks.
        if(eventStagesPanel != null)
        {
            eventStagesPanel.SetCurrStage(stageIndex);
        }
    }
}
