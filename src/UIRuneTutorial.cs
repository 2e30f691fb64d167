using UnityEngine;

/// <summary>
/// Popup explaining runes; OK closes it through the message box manager.
/// </summary>
public class UIRuneTutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClickOK()
    {
        UIMessageBoxManager.Instance.CloseRuneTutorial(gameObject);
    }
}
