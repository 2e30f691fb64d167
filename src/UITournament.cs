using UnityEngine;

public class UITournament : MonoBehaviour
{
    //store the event type to load.
    public static TournamentTypes _type = TournamentTypes.Normal;
    public LiveOpsWebViewNative _webView;

    public GameObject _closeButton;

	//Display the amount of time to go on the event. 
	public UILabel _time;

	void Start()
    {
        _closeButton.GetComponent<UIButtonMessage>().target = gameObject;
        _closeButton.GetComponent<UIButtonMessage>().functionName = "OnClose";
    }

    /// <summary>
    /// OnInitialize finds no current event when the type is closed or no event is live. The web
    /// view is then left unloaded.
    /// </summary>
    void OnInitialize()
    {
        TournamentData data = TournamentManager.Instance.GetCurrentTournament(_type);
        if (data != null)
        {
			_webView.LoadWebView(data._billBoard_url);
        }
    }
 
    void OnClose()
    {
        LiveOpsWebViewNative.DeactivateUI();
        UIManager.Instance.CloseUI("UITournament");
    }

	//Update our time text when the tournament window is shown. 
	public void Update()
	{
		if(_time != null)
		{			
			TournamentData data = TournamentManager.Instance.GetCurrentTournament(_type);
            if (data != null)
			{
				_time.text = string.Format(Localization.instance.Get("IDS_ENDS_IN"), TimeUtils.GetSurplusTimeString(data._endTime));
			}	
			else
			{
				_time.text = string.Empty;
			}
		}	
	}
}
