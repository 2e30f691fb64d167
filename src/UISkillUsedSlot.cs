/*
 * An equipped-skill slot that writes a dropped skill into the player's used-skill list at its
 * index and updates the handler's display. If that skill already sits in another slot, the other
 * slot receives this slot's previous skill, or is emptied when this slot was empty. The profile is
 * then flagged for saving.
 */
using System.Collections.Generic;

public class UISkillUsedSlot : UISkillSlot
{
    public int _slotIndex;
    UISkillsHandler _uiSkillHandler;

    void Start()
    {
        _uiSkillHandler = NGUITools.FindInParents<UISkillsHandler>(gameObject);
    }

    protected override SkillData Replace(SkillData skillData)
    {
        // Read before any writes, so the swap uses this slot's previous skill.
        string orderSkillId = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill[_slotIndex];

        //중복 제거
        for (int i = 0; i < 3; ++i)
        {
            string usedSkillId = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill[i];

            // For example, dropping B onto slot 0, which holds A, while B is in slot 2 leaves A in
            // slot 2 and B in slot 0.
            if (i != _slotIndex && usedSkillId == skillData._skillId)
            {
                if (orderSkillId != string.Empty)
                {
                    List<SkillData> usedSkills = DataManager.Instance.GetCurrentUsedSkill();

                    // Finds the data of the previous skill among the used skills so it can be
                    // shown in the other slot.
                    foreach (var skillEntity in usedSkills)
                    {
                        if (skillEntity._skillId == orderSkillId)
                        {
                            _uiSkillHandler.SetSkill(skillEntity, i);
                            PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill[i] = orderSkillId;
                        }
                    }
                }
                else
                {
                    _uiSkillHandler.SetSkill(null, i);
                    PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill[i] = string.Empty;
                }
            }
        }

        if (orderSkillId != skillData._skillId)
        {
            _uiSkillHandler.SetSkill(skillData, _slotIndex);
            PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._usedSkill[_slotIndex] = skillData._skillId;
        }

        PlayerInfoManager.Singleton.SaveFlag = true;

        // Always null, so every drop here ends the drag.
        return null;
    }

    protected override void OnDrop(UnityEngine.GameObject go)
    {
        base.OnDrop(go);
        _uiSkillHandler.EnableDragSkillList(true);
    }
}
