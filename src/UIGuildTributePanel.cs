/*
 * show prepares the gacha widget for the guild gacha; clicking closes Guild and opens Gacha.
 */
using UnityEngine;

public class UIGuildTributePanel : MonoBehaviour {

    public UIGacha guildGacha;

    public void show() {
        guildGacha.OnInitializeSpecificGacha("guild");
        guildGacha.HideItemDetails();
    }

    void OnClickGacha() {
        UIManager.Instance.CloseUI("Guild");
        UIManager.Instance.OpenUI("Gacha");
    }
}
