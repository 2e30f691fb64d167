using UnityEngine;

/// <summary>
/// Inspector class used to drop items into item containers.
/// </summary>
public class UIDragDropContainer : UISkillSlot
{

    public UISkillsHandler _uiSkillHandler;

	/// <summary>
	/// Nothing is put back in this container's place when a skill is dropped here.
	/// </summary>
	protected override SkillData Replace (SkillData skillData)
	{
	    return null;	
	}

    protected override void OnDrop(GameObject go)
    {
        // A null drop is ignored. Dragging in the skill list is enabled again before the base
        // handles the drop.
        if (go != null)
        {
            //has existed. so reenable again
            _uiSkillHandler.EnableDragSkillList(true);
            
            base.OnDrop(go);
        }
    }
}
