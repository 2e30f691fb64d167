/*
 * Fills a confirmation dialog for buying or freely upgrading a skill, and runs a caller-supplied
 * action when the player confirms. SetSkillData stores the skill and callback, loads the icon and
 * calls Init. Init fills the rank text, the title, the rank circles and the effect-change text
 * from the skill's upgrade list. While the tutorial arrow is shown, the dialog cannot be closed
 * except through OnPurchase. OnPurchase closes the dialog before invoking the callback.
 */
using System;
using Zenmetor.AssetBundles;
using UnityEngine;

public class UISkillPurchaseConfirm : MonoBehaviour
{
    public UITexture skillIcon;
    public UILabel rankLabel;
    public UILabel deskLabel;
    public GameObject arrow;

    public GameObject activeRankBundle;
    public GameObject passiveRankBundle;
    public UISprite[] activeRanks;
    public UISprite[] passiveRanks;

    SkillData _skillData;
    Action _callBack;

    public void SetSkillData(SkillData skillData, Action callBack, bool tutorialActive, bool isFreeUpgrade)
    {
        _skillData = skillData;
        _callBack = callBack;
        arrow.SetActive(tutorialActive);

        Texture2D texture = AssetBundles.Load(_skillData._iconPath1) as Texture2D;
        skillIcon.mainTexture = texture;

        Init(isFreeUpgrade);
    }

    /// <summary>
    /// Fills the first currentLevel sprites and empties the rest; for example, level 2 with 5
    /// circles fills indices 0 and 1. A level at or above the array length fills every circle.
    /// </summary>
    void UpdateSkillRankCircle(UISprite[] ranks, int currentLevel)
    {
        for (int i = 0; i < ranks.Length; ++i)
        {
            if (i < currentLevel)
                ranks[i].spriteName = "skill_circle01";
            else
                ranks[i].spriteName = "skill_circle00";
        }
    }

    public void RefreshCircles(int skillLevel)
    {
        UISprite[] targetRanks = _skillData._isPassive ? passiveRanks : activeRanks;
        UpdateSkillRankCircle(targetRanks, skillLevel);
    }

    void Init(bool isFreeUpgrade)
    {
        // NOTE: 스킬의 레벨은 업그레이드 비용을 리스트에 저장해두기 때문에 가장 쉽게 쓸 수 있는 비용 리스트의 카운트를 확인해본다.

        SkillUpgradeData upgradeData = DataManager.Instance.GetSkillUpgradeData(_skillData._enemyId, _skillData._skillId);
        // The list holds one entry per level starting at level 0, so a list of 4 entries gives a
        // max level of 3.
        int maxLevel = upgradeData._upgradeDataList.Count - 1;
        int skillLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetSkillLevel(_skillData._skillId);
        string format = Localization.instance.Get("IDS_SKILL_RANK");
        rankLabel.text = string.Format(format, skillLevel, maxLevel); //현재 스킬 레벨 소지량 표시

        Transform titleTransform = transform.FindChild("Panel/Label(Title)");

        if (titleTransform != null)
        {
            UILabel titleLabel = titleTransform.GetComponent<UILabel>();
            if (titleLabel != null)
            {
                if (isFreeUpgrade)
                    titleLabel.text = Localization.instance.Get("IDS_CHECK_WHEN_FREE_SKILL");
                else
                    titleLabel.text = Localization.instance.Get("IDS_CHECK_WHEN_BUY_IAP");
            }
        }

        activeRankBundle.SetActive(!_skillData._isPassive);
        passiveRankBundle.SetActive(_skillData._isPassive);
        RefreshCircles(skillLevel);

        // The next level's values default to 0 and stay 0 at max level, where there is no next
        // entry.
        float param1 = 0f;
        float param2 = 0f;
        if (skillLevel < upgradeData._upgradeDataList.Count - 1)
        {
            UpgradeData data = upgradeData._upgradeDataList[skillLevel + 1];
            param1 = data.param1;
            param2 = data.param2;
        }

        deskLabel.text = string.Empty;
        UpgradeData currentUpgradeData = upgradeData._upgradeDataList[skillLevel];

        // A parameter gets a line only when its value differs from the next level's, formatted as
        // current then next; for example, 10 rising to 15 passes (10, 15) to the localized format.
        if (currentUpgradeData.param1 != param1)
        {
            format = Localization.instance.Get(currentUpgradeData.descForParam1);
            deskLabel.text = string.Format(format, currentUpgradeData.param1, param1) + "\n";
        }

        if (currentUpgradeData.param2 != param2) // NOTE: 업그레이드 하지 않는 스킬의 경우임.
        {
            format = Localization.instance.Get(currentUpgradeData.descForParam2);
            deskLabel.text += string.Format(format, currentUpgradeData.param2, param2);
        }
    }

    public void OnClose()
    {
        // While the tutorial arrow is visible the dialog stays open.
        if (!arrow.activeSelf)
        {
            UIManager.Instance.CloseUI("SkillPurchaseConfirm");
        }
    }

    public void OnPurchase()
    {
        // Hiding the arrow first lets OnClose actually close the dialog during the tutorial.
        arrow.SetActive(false);
        OnClose();

        if (_callBack != null)
        {
            _callBack();
        }
    }
}
