/*
 * Base for drag-and-drop skill slots. A slot mirrors the skill of its linked cell and starts a
 * drag by putting that skill into a static field. On a drop it asks the subclass to Replace it.
 * Whatever Replace returns becomes the new dragged skill, and the cursor icon follows it.
 */
using Zenmetor.AssetBundles;
using UnityEngine;

public abstract class UISkillSlot : MonoBehaviour
{
    public UISkillCell _skillCell;
    public UITexture icon;
    public AudioClip grabSound;
    public AudioClip placeSound;
    public AudioClip errorSound;

    protected SkillData mItem;
    /// <summary>
    /// Static, so all slot instances share a single drag in progress.
    /// </summary>
    protected static SkillData mDraggedItem;

    protected SkillData observedItem
    {
        get { return _skillCell != null ? _skillCell.Skill : null; }
    }

    protected virtual void Drag(Vector2 delta)
    {
        if (mDraggedItem == null && mItem != null)
        {
            mDraggedItem = mItem;
            NGUITools.PlaySound(grabSound);
            UpdateCursor();
        }
    }

    protected virtual void OnDrop(GameObject go)
    {
        if (mDraggedItem == null) return;

        SkillData replaceSkill = Replace(mDraggedItem);

        // The same skill back means the drop was refused. A different skill stays in hand as a
        // swap, and null means the skill was placed.
        if (mDraggedItem == replaceSkill)
        {
            NGUITools.PlaySound(errorSound);
        }
        else if (replaceSkill != null)
        {
            NGUITools.PlaySound(grabSound);
        }
        else
        {
            NGUITools.PlaySound(placeSound);
        }

        mDraggedItem = replaceSkill;
        UpdateCursor();
    }

    protected abstract SkillData Replace(SkillData skillData);

    private void UpdateCursor()
    {
        if (mDraggedItem != null)
        {
            UIDragCursor.Set(mDraggedItem._iconPath1);
        }
        else
        {
            UIDragCursor.Clear();
        }
    }

    protected virtual void Update()
    {
        SkillData item = observedItem;

        if (mItem != item)
        {
            mItem = item;
        }
    }
}
