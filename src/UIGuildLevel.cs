/*
 * Fills the guild level widget: the level number, an XP label, a progress slider and whether the
 * info button group shows. A separate handler opens the levels-info prefab.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/* class */
public class UIGuildLevel : MonoBehaviour
{
	//______________________________________________________________________
	/* define */
	
	
	//______________________________________________________________________
	/* identifier */
	public UILabel			guildXP;
	public UILabel			guildLevel;
	public GameObject		infoButtonGroup;
	public UISlider			levelSlider;
	public GameObject		levelsInfoPrefab;
	
	private bool			_showInfoButton;
	
	//------------------------------------------------------------------------------
	/* init */

	//------------------------------------------------------------------------------
	/* base_function */



	//------------------------------------------------------------------------------
	/* custom_function */
	public void Setup(int xp, int xpToNext, int level, bool showInfo)
	{
		guildLevel.text = level.ToString();
		
		// Equal xp and xpToNext mark the top level. SetupGuildLevelUI passes 0 and 0 when no next
		// level exists, so the widget shows IDS_MAX and a full slider.
		if(xp == xpToNext)
		{
			guildXP.text = Localization.instance.Get("IDS_MAX");
		}
		else
		{
			guildXP.text = string.Format("{0} / {1}", Utils.GetSplitNumberString(xp), Utils.GetSplitNumberString(xpToNext));
		}
		
		if(showInfo)
		{
			infoButtonGroup.SetActive(true);
		}
		else
		{
			infoButtonGroup.SetActive(false);
		}
		
		if(xp == xpToNext)
		{
			levelSlider.sliderValue = 1;
		}
		else
		{
			// Otherwise the fill is the fraction of this level's span: 300 of 1200 gives 0.25.
			levelSlider.sliderValue = (float)xp / (float)xpToNext;
		}
	}
	
	//______________________________________________________________________
	/* callback */

	private void OnGuildLevelsInfo()
	{
		// The prefab is added as a child of the object that holds the MessageBoxCamera, which must
		// exist in the scene or the cast yields null.
		GameObject parent = (GameObject.FindObjectOfType(typeof(MessageBoxCamera)) as MessageBoxCamera).gameObject;
		NGUITools.AddChild(parent, levelsInfoPrefab);
	}
	//______________________________________________________________________
	/* etc */

} /* end of class */
