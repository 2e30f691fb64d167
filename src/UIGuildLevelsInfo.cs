/*
 * Builds the guild level table and the progress bar for the member's guild. Start creates one row
 * per configured level, highlights the guild's current level, stripes odd-numbered rows and
 * repositions the grid. It then works out the progress within the current level and passes it to
 * UIGuildLevel.Setup. OnClose clears the rows and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuildLevelsInfo : MonoBehaviour
{
	public UIGuildLevel uiGuildLevel;
	public UIGrid entryGrid;
	public GameObject itemPrefab;
	public GameObject draggablePanel;
	private List<UIGuildLevelTableItem> _levelTableItems;

	// Use this for initialization
	void Start ()
	{
		_levelTableItems = new List<UIGuildLevelTableItem>();

		// The count starts at 1, so the first, third, fifth and later odd rows get the background.
		int i=1;

		foreach (GuildLevelSetting glSet in DataManager.Instance.GuildsData.guildLevelsList)
		{
			GameObject item = NGUITools.AddChild(entryGrid.gameObject, itemPrefab, true);
			item.SetActive(true);
			UIGuildLevelTableItem itemManager = item.GetComponent<UIGuildLevelTableItem>();
			// A missing level attribute counts as 0, so no row is highlighted unless a level 0 is
			// configured.
			int curlevel = 0;
			if (GuildManager.Instance.getAttribute("level")!=null)
				curlevel = int.Parse(GuildManager.Instance.getAttribute("level").ToString());

			itemManager.Init (glSet.guildLevel, 
			                  glSet.reqContribution, 
			                  glSet.maxMembers, 
			                  glSet.gachaLevel,
			                  curlevel == glSet.guildLevel? true: false, 
			                  i%2 >0? true: false);

			_levelTableItems.Add (itemManager);
			i++;
		}

		// Repositioning happens after all rows are added, so the grid lays them out in one pass.
		entryGrid.Reposition ();

		int level = 0;
		if (GuildManager.Instance.getAttribute("level")!=null)
			level = int.Parse(GuildManager.Instance.getAttribute("level").ToString());

		int contributions = 0;
		if (GuildManager.Instance.getAttribute("contributions")!=null)
			contributions = int.Parse(GuildManager.Instance.getAttribute("contributions").ToString());

		// Progress is measured from the current level's requirement. For example, if the current
		// level needs 1000, the next needs 3000, and contributions are 1800, then cont is 800 and
		// cont2 is 2000. With no next level, both stay 0.
		int cont = 0, cont2 =0;
		GuildLevelSetting NextSetting = DataManager.Instance.GuildsData.GetNextLevelSetting(level);
		if (NextSetting!=null)
		{
			GuildLevelSetting curSetting = DataManager.Instance.GuildsData.getSettingByLevel(level);

			cont = contributions - curSetting.reqContribution;
			cont2 = NextSetting.reqContribution - curSetting.reqContribution;
		}
		
        uiGuildLevel.Setup(cont, cont2, level, false);
	}

	void OnClose()
	{
			ResetEntryList();
			
			NGUITools.Destroy(gameObject);
	}

	public void ResetEntryList()
	{
			// Children are copied to a list first because detaching them while enumerating the
			// transform would change the collection. Each child is detached before its deferred
			// Destroy so the grid stops counting it at once.
			List<Transform> childToBeDestroyList = new List<Transform>();
			foreach (Transform item in entryGrid.transform)
			{
				childToBeDestroyList.Add(item);
			}
			foreach (Transform child in childToBeDestroyList)
			{
				child.parent = null;
				NGUITools.Destroy (child.gameObject);
			}
			childToBeDestroyList.Clear();
		
		// Only when the panel is active are its clip range x and local x reset to 0, so the next
		// fill starts at the origin.
		if (this.gameObject.activeInHierarchy)
		{
			UIPanel thepanel = GetComponent<UIPanel>();
			Vector4 clipRange = thepanel.clipRange;
			clipRange.x = 0;
			thepanel.clipRange = clipRange;
			
			Vector3 pos = thepanel.transform.localPosition;
			pos.x = 0;
			thepanel.transform.localPosition = pos;
			

		}
		
		
	}
}
