/*
 * Entry scene step: on Start it destroys leftover manager objects, selects the production endpoint
 * and loads the Boot scene. The proceedWithEndpoint overloads do the same load with a chosen
 * endpoint and environment number, and the one-argument form passes environment 1.
 */
using UnityEngine;
using zenmetor.Telbeto;

public class PreBoot : MonoBehaviour
{
    /// <summary>
    /// Clearing runs before the level load, so managers left from an earlier pass through this
    /// scene are gone when Boot starts.
    /// </summary>
    void Start()
	{
		//Destroy the Managers on the first load screen
		ClearSingletons();

		GluonManager.CurEndPoint = Endpoint.PROD;
		Application.LoadLevel("Boot");
    }

	void proceedWithEndpoint(Endpoint target, int environmentNumber){
		GluonManager.CurEndPoint = target;
		GluonManager.currentEnvironmentNumber = environmentNumber;
		
		Application.LoadLevel("Boot");
	}

	void proceedWithEndpoint(Endpoint target){
		proceedWithEndpoint(target, 1);
	}
	
    // Update is called once per frame
	void Update () 
	{

	}

	void OnGUI(){		
	}
	
	void ClearSingletons()
	{
		// Each lookup destroys the whole game object holding the first instance found, so only one
		// instance per type is removed.
		GameLauncher GLparent = FindObjectOfType(typeof(GameLauncher)) as GameLauncher;
		if(GLparent != null)
		{
			DestroyObject(GLparent.gameObject);
		}
		GluonManager GMparent = FindObjectOfType(typeof(GluonManager)) as GluonManager;
		if(GMparent != null)
		{
			DestroyObject(GMparent.gameObject);
		}
		EW3DownloadManager DLparent = FindObjectOfType(typeof(EW3DownloadManager)) as EW3DownloadManager;
		if(DLparent != null)
		{
			DestroyObject(DLparent.gameObject);
		}
		UIMessageBoxManager MBparent = FindObjectOfType(typeof(UIMessageBoxManager)) as UIMessageBoxManager;
		if(MBparent != null)
		{
			DestroyObject(MBparent.gameObject);
		}
		AppLoading ALparent = FindObjectOfType(typeof(AppLoading)) as AppLoading;
		if(ALparent != null)
		{
			DestroyObject(ALparent.gameObject);
		}
		Localization LZparent = FindObjectOfType(typeof(Localization)) as Localization;
		if(LZparent != null)
		{
			DestroyObject(LZparent.gameObject);
		}
	}
}
