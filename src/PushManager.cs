/*
 * A MonoBehaviour singleton that registers itself with RestartManager on Awake and holds a push
 * server URL. SendMessage is a coroutine that posts a string as the form field "data" to that URL
 * and yields until the request finishes.
 */
using System.Collections;
using UnityEngine;

//
//--------------------------------------
//
public class PushManager:MonoBehaviour, IRestartable
{
	public string P2P_PUSH_SERVER_URL;
	//--------------------------------------
	// singleton instance
	private static PushManager _instance = null;
	public static PushManager Instance
	{
		get
		{
			// Lookup is lazy and cached; Restart and OnDestroy clear the cache, so the next access
			// searches the scene again.
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PushManager)) as PushManager;
			}
			return _instance;
		}
	}

	//--------------------
	void Awake()
	{
		RestartManager.Instance.RegisterRestartable(this);
	}

    public void Restart()
    {
        _instance = null;
    }

	//------------------------------------
	void OnDestroy()
	{
		// Clears the cache only when this object is the cached one, so destroying a duplicate
		// leaves the live instance in place.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	//------------------------------------
	public void PushMessageToOtherDevice(string strDeviceID, string strMessage)
	{
	}

	//---------------
	IEnumerator SendMessage(string strVal)
	{
		WWWForm form = new WWWForm();
		form.AddField("data", strVal);
		
		using (WWW www = new WWW(P2P_PUSH_SERVER_URL, form))
		{
			yield return www;
		}
	}
}
