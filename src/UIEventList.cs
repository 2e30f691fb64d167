/*
 * Wraps a native web view of events. LoadView starts it, DidFinishLoadView reveals the overlay UI,
 * and destruction deactivates the native view and asks the message box manager to close the list.
 */
using UnityEngine;

public class UIEventList : MonoBehaviour
{
    public GameObject _webView;
    public GameObject _ui;

    private void Start()
    {
    }

    private void OnDestroy()
    {
        Close();
    }

    private void Update()
    {
    }

    private void Close()
    {
        LiveOpsWebViewNative.DeactivateUI();
        if (UIMessageBoxManager.Instance != null)
        {
            UIMessageBoxManager.Instance.CloseEventList(this.gameObject);
        }
    }

    public void LoadView()
    {
        _webView.GetComponent<LiveOpsWebViewNative>().LoadWebView(string.Empty);
    }

    public void SetNativeCamera(Camera camera)
    {
        _webView.GetComponent<LiveOpsWebViewNative>().UICamera = camera;
    }

    public void DidFinishLoadView()
    {
        _ui.SetActive(true);
    }
}
