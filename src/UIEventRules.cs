/*
 * Tournament rules screen. OnInitialize loads the current tournament's page into the web view and
 * hooks CloseEventUI to the bundle download dialog event. OnClose hides the web view, closes the
 * tournament UI and unhooks that handler. The static _type chooses the tournament and must be set
 * before OnInitialize.
 */
using UnityEngine;

public class UIEventRules : MonoBehaviour
{
    public static TournamentTypes _type = TournamentTypes.Normal;
    
    public LiveOpsWebViewNative _webView;

    void Start()
    {
    }

    public void OnInitialize()
    {
        TournamentData tournament = TournamentManager.Instance.GetCurrentTournament(_type);
        // With no current tournament of _type, the page is not loaded, but the download handler is
        // still hooked.
        if (tournament != null)
        {
            _webView.curContentType = LiveOpsWebViewNative.ContentType.WVN_TOURNAMENT;
            _webView.LoadWebView(tournament._tournamentId);
        }

        //Watch for downloading popup.
        GameObject bundleUI = UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler failedPoup = bundleUI.GetComponent<UIBundleDownloadHandler>();
        failedPoup.OnBundleDownloadDialogUp += CloseEventUI;
    }

    public void OnClose()
    {
        LiveOpsWebViewNative.DeactivateUI();
        UIManager.Instance.CloseUI("UITournament");

        //Anyway, close it here.
        GameObject bundleUI = UIManager.Instance.GetUI("UIBundleDownload");
        UIBundleDownloadHandler failedPoup = bundleUI.GetComponent<UIBundleDownloadHandler>();
        // This matches the += in OnInitialize, so a closed screen no longer reacts to the download
        // dialog.
        failedPoup.OnBundleDownloadDialogUp -= CloseEventUI;
    }

    public void Update()
    {
    }

    public void CloseEventUI()
    {
        UIManager.Instance.CloseUI("UIEventScreen");
        UIManager.Instance.OpenUI("TownHome", null);
    }
}
