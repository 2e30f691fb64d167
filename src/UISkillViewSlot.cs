/*
 * A skill-list slot that only serves as a drag source. Holding a press on an unlocked active skill
 * for over 0.3 seconds starts a drag and disables list dragging, while moving first cancels the
 * hold. Releasing without moving, or over no other slot, drops at once, and Replace returning
 * null ends the drag. Each frame a wreath's scale follows the slot's scale.
 */
using UnityEngine;

public class UISkillViewSlot : UISkillSlot
{
    UISkillsHandler _uiSkillHandler;

    bool _dragging;

    public GameObject skillWreath;

    void Start()
    {
        _uiSkillHandler = NGUITools.FindInParents<UISkillsHandler>(gameObject);
    }

    protected override SkillData Replace(SkillData skillData)
    {
        return null;
    }

    bool _pressing;
    float _elapsedTime;

    void OnPress(bool isPressed)
    {
        if (mItem == null)
            return;

        int skillLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSkillLevel(mItem._skillId);

        // NOTE: 레벨이 0이거나 패시브일 경우 드래그가 안되도록 하였다.
        if (skillLevel == 0 || mItem._isPassive)
        {
            return;
        }

        if (isPressed)
        {
            _dragging = false;
            _elapsedTime = 0.0f;
            _pressing = true;
        }
        else
        {
            _pressing = false;

            // A release without movement, or over no other slot, ends any drag the hold started
            // and re-enables list dragging.
            GameObject target = UICamera.currentTouch != null ? UICamera.currentTouch.current : null;
            UISkillSlot slot = NGUITools.FindInParents<UISkillSlot>(target);
            if (!_dragging || slot == null || slot == this)
            {
                OnDrop(null);
            }
        }
    }

    private void OnDrag(Vector2 delta)
    {
        _dragging = true;
        _pressing = false;
    }
  
    protected override void Drag(Vector2 delta)
    {
        base.Drag(delta);
    }

    protected override void OnDrop(GameObject go)
    {
        _dragging = false;
        base.OnDrop(go);
        _uiSkillHandler.EnableDragSkillList(true);
    }

    protected override void Update()
    {
        base.Update();

        if (_pressing)
        {
            _elapsedTime += Time.deltaTime;

            if (_elapsedTime > 0.3f)
            {
                _pressing = false;
                Drag(Vector2.zero);
                _uiSkillHandler.EnableDragSkillList(false);
            }
        }

        // Scale minus 0.5; for example, a slot scale of 1.2 gives a wreath scale of 0.7.
        float coefficientX = transform.localScale.x * 1.0f + (-0.5f);
        float coefficientY = transform.localScale.y * 1.0f + (-0.5f);
        skillWreath.transform.localScale = new Vector3(coefficientX, coefficientY, 1.0f);
    }
}
