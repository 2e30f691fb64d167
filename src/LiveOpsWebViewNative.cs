/*
 * Places one native web view over the screen area that a box collider covers, as seen by the UI
 * camera, and loads one of three addresses from the download manager instance. The view is kept in
 * a static field, so all instances share a single view. Loading a new page disposes the previous
 * view first, and the static DeactivateUI and VisibleWebView act on whichever view is current.
 * Start loads a page at once when autoLoad is set.
 */
using UnityEngine;
using AJavaTools;

public class LiveOpsWebViewNative : MonoBehaviour
{

    public enum ContentType
    {
        WVN_SERVERNEWS,
        WVN_TOURNAMENT,
        WVN_EVENTLIST
    }

    public BoxCollider rangeBox;
    public Camera UICamera;
    public bool autoLoad = true;

    bool isUIActived;

    public ContentType curContentType;

    /// <summary>
    /// Shared by every instance and null while no view exists.
    /// </summary>
    static AJavaTools.WebView _webView = null;

    // Use this for initialization
    void Start()
    {
        if (autoLoad)
            LoadWebView(string.Empty);
    }

    /// <summary>
    /// url only fills the format placeholder of the tournament address and is ignored for the other
    /// content types.
    /// </summary>
    public void LoadWebView(string url)
    {
        float adjustScale = 1.0f;
        Vector3 rangeMax = UICamera.WorldToScreenPoint(rangeBox.transform.position);

        Vector3 boxMax = new Vector3(rangeBox.transform.position.x + rangeBox.bounds.size.x / 2, rangeBox.transform.position.y + rangeBox.bounds.size.y / 2);
        Vector3 boxScreenMax = UICamera.WorldToScreenPoint(boxMax);

        Vector3 boxMin = new Vector3(rangeBox.transform.position.x - rangeBox.bounds.size.x / 2, rangeBox.transform.position.y - rangeBox.bounds.size.y / 2);
        Vector3 boxScreenMin = UICamera.WorldToScreenPoint(boxMin);

        float rectBoxW = (boxScreenMax.x - boxScreenMin.x) / Screen.width;
        float rectBoxH = (boxScreenMax.y - boxScreenMin.y) / Screen.height;

        string localstring = string.Empty;
        // The content type decides the height stretch, 1.4 for news and tournament and 1.2 for the
        // event list, while the width stays unchanged.
        switch (curContentType)
        {
            case ContentType.WVN_SERVERNEWS:
                localstring = EW3DownloadManager.Instance.ServerNewsAddress;
                adjustScale = 1.4f;
                break;
            case ContentType.WVN_TOURNAMENT:
                localstring = string.Format(EW3DownloadManager.Instance.TournamentAddress, url);
                adjustScale = 1.4f;
                break;
            case ContentType.WVN_EVENTLIST:
                localstring = EW3DownloadManager.Instance.EventListAddress;
                adjustScale = 1.2f;
                break;
        }

        // The corners keep the box's z so that the projection to screen points happens at the
        // box's depth.
        Vector3 boxMinNew = new Vector3(rangeBox.transform.position.x - rangeBox.bounds.size.x / 2, rangeBox.transform.position.y - rangeBox.bounds.size.y / 2, rangeBox.transform.position.z);
        Vector3 boxMaxNew = new Vector3(rangeBox.transform.position.x + rangeBox.bounds.size.x / 2, rangeBox.transform.position.y + rangeBox.bounds.size.y / 2, rangeBox.transform.position.z);

        boxMinNew = UICamera.WorldToScreenPoint(boxMinNew);
        boxMaxNew = UICamera.WorldToScreenPoint(boxMaxNew);

        float pos_x = boxMinNew.x;

        rectBoxW = boxMaxNew.x - boxMinNew.x;
        rectBoxH = boxMaxNew.y - boxMinNew.y;

        // Unity screen y grows upward, so the box's top edge is turned into a distance from the
        // top of the screen: with a screen height of 1080 and a top edge at 900 the result is 180.
        float pos_y = Screen.height - boxMaxNew.y;



        // Only the height grows and the top edge stays fixed, so the view extends downward: a box
        // 300 px tall becomes 420 px at 1.4.
        rectBoxH *= adjustScale;

        if (_webView != null)
        {
            DeactivateUI();
        }

        _webView = AJavaTools.Internet.CreateWebView();
        _webView.LoadUrl(localstring);
        _webView.ViewRect = new Rect(pos_x, pos_y, rectBoxW, rectBoxH);

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Hides the view before disposing it and clears the field, so a second call does nothing.
    /// </summary>
    public static void DeactivateUI()
    {
        if (_webView != null)
        {
            _webView.Visible = false;
            _webView.Dispose();
            _webView = null;
        }
    }

    public static void VisibleWebView(bool isVisible)
    {
        if (_webView != null)
        {
            _webView.Visible = isVisible;
        }
    }

}
