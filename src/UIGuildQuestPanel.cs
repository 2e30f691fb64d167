/*
 * Guild salary panel: show writes the salary label, and the callbacks either credit the returned
 * salary as soft currency with a sound or show a connection error.
 */
using UnityEngine;

public class UIGuildQuestPanel : MonoBehaviour {
    public UILabel _salary;
    public UILabel _quest;
    public UILabel _prayCost;

    public UIButton _salaryBtn;
    public UIButton _prayBtn;
    public UIButton _questBtn;

    private void enableButtons(bool isEnable) {
    }

    public void show() {
        _salary.text = string.Format(Localization.instance.Get("salary: {0}"), GuildManager.Instance.Salary);
        enableButtons(true);
    }

	void Start () {

	}

    void Update() {

    }

    public void onClickSalary() {
        enableButtons(false);
    }

    public void on_guild_salary(CGSMessage msg) {

        // The boxed value must be a double; it is truncated to int, so 12.9 credits 12.
        PlayerInfoManager.Singleton.AccountProfile.AddSoftCurrency((int)(double)msg.getValue("salary"));
        SoundManager.Instance.PlaySoundEffect("money_loot");
        enableButtons(true);
    }

    /// <summary>
    /// Re-enables the buttons after an error, as the success path does.
    /// </summary>
    public void on_guild_salary_error(CGSMessage msg) {
        GluonCGSManager.Instance.popupConnectError();
        enableButtons(true);
    }
}
