/*
 * Creates every dialog as a child of the shared message-box camera and keeps the open ones in a
 * list used as a stack. The last entry is the current box, and each Close method removes its entry
 * from the list before destroying the object. Standard boxes are re-spaced in depth on each open
 * so every box has its own z. Alerts and the event list are given fixed depths instead. The gold
 * store shortcut is built once, reused afterwards, and never entered in the list. The static
 * instance is looked up lazily and cleared on restart and on destruction, so the next access
 * searches the scene again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIMessageBoxManager : MonoBehaviour, IRestartable
{
	/// <summary>
	/// Fixed local z for alerts and the event list, independent of how many boxes are stacked.
	/// </summary>
	private const float AlertTextLayer = -20F;
	private const float EventListLayer = -20f;

	public GameObject	_MB_OK;
	public GameObject	_MB_YESNO;
	public GameObject	_MB_OKCANCEL;
	public GameObject	_MB_Waiting;
	public GameObject   _MB_INPUT;
	public GameObject   _MB_Shortcut_IAP;
	public GameObject   _MB_AlertText;
	public GameObject   _MB_WAITING_DELAY;
	public GameObject   _MB_TowerTutorial;
	public GameObject   _MB_TowerUnlockNewTower;
	public GameObject	_MB_TowerBuyEnergy;
	public GameObject	_MB_EventList;
	public GameObject	_MB_RuneTutorial;
	public GameObject	_MB_BuyEnergy;
	public GameObject	_MB_PvpTutorial;
	protected bool 			_iapIsCreated = false;
	protected UIStoreGold			_uiStoreGold;

	private List<GameObject> _list = new List<GameObject>();
	public float _buttonOffsetForMoreLine = 50f;

	private static UIMessageBoxManager _instance = null;
	public static UIMessageBoxManager Instance
	{
		get
		{
			// Both tests use Unity's overloaded null check, so a destroyed instance is also
			// replaced by a fresh scene search. The result stays null if no manager exists in the
			// scene.
			if(_instance == null || !_instance)	
			{
				_instance = FindObjectOfType(typeof(UIMessageBoxManager)) as UIMessageBoxManager;
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		// Registering lets Restart clear the static reference. The object also survives scene
		// loads.
		RestartManager.Instance.RegisterRestartable(this);
		DestroyOnRestart.EnsurePresenceOn(this.gameObject);

		DontDestroyOnLoad(this.transform.gameObject);
	}

	public void Restart()
	{
		_instance = null;
	}

	public void OnDestroy()
	{
		_instance = null;
	}

	public bool hasBoxOpening()
	{
		return (_list.Count > 0)?true:false;
	}

	public GameObject getCurrentMessageBox()
	{
		if(hasBoxOpening())
		{
			// The last box added is the topmost one.
			return _list[_list.Count-1];
		}
		return null;
	}

	public void CloseAllMessageBox()
	{
		// Walks backwards because CloseMessageBox removes each entry from the list being walked.
		for(int i=_list.Count-1; i>=0; i--)
		{
			CloseMessageBox(_list[i]);
		}
	}

	public void CloseMessageBox(GameObject messageBox)
	{
		_list.Remove(messageBox);
		NGUITools.Destroy(messageBox);
	}

	public GameObject ShowMessageBoxMoneyNotEnough(bool hcNotEnough, UIMessageBox.OnClickCallback clickCallback)
	{
		// A hard-currency shortage also triggers the plugin manager's insufficient-funds prompt. A
		// soft-currency shortage only picks a different string.
		string strDialog = "IDS_HC_NOT_ENOUGH";
		if( !hcNotEnough )
        {
			strDialog = "IDS_SC_NOT_ENOUGH";
		}
        else
        {
            PluginManager.Instance.ShowPlayHaven_InsufficientFundsHc();
        }
		
		string titleStr = Localization.instance.Get(strDialog);
		// The localized message goes in the text slot, with an empty caption, as an OK/Cancel box.
		return Instance.ShowMessageBox(titleStr, string.Empty, MB_TYPE.MB_OKCANCEL, clickCallback);
	}

	public GameObject ShowMessageBox(string text, string caption, MB_TYPE type, UIMessageBox.OnClickCallback clickCallback = null, bool beCenter = true)
	{
		return ShowMessageBox(text, caption, null, null, type, clickCallback, beCenter);
	}
	
	public GameObject ShowCGSErrorMessageBox(string errorCode, UIMessageBox.OnClickCallback callback = null)
	{
		string errorString;
		// Empty codes and codes of 20000 or more fall back to the generic error string. Other
		// codes look up a string keyed by the code, so "105" reads IDS_CGS_ERROR_105. A
		// non-numeric code makes Convert.ToInt32 throw a FormatException.
		if(string.IsNullOrEmpty(errorCode) || Convert.ToInt32(errorCode) >= 20000)
		{
			errorString = errorCode + " : " + Localization.instance.Get("IDS_CGS_ERROR_0");
		}
		else
		{
			errorString = errorCode + " : " + Localization.instance.Get("IDS_CGS_ERROR_" + errorCode);
		}
		return ShowMessageBox(errorString, Localization.instance.Get("IDS_MAIL_WARNING"),  MB_TYPE.MB_OK, callback);
	}

	public GameObject ShowMessageBox(string text, string caption, string buttonLeft, string buttonRight, 
		                                 MB_TYPE type, UIMessageBox.OnClickCallback clickCallback, bool beCenter = true)
	{
		GameObject mb;//temp gameobject
		GameObject uiCamera = MessageBoxCamera.Instance._uiCamera.gameObject;
		// MB_TYPE is tested as flags in a fixed order, so a value with several bits set opens the
		// first match: OK, waiting-delay, yes/no, OK/cancel, waiting, input. buttonLeft and
		// buttonRight are localization keys that replace the default button labels, and they apply
		// only on OK and OK/cancel boxes.
		if((type & MB_TYPE.MB_OK)!=0)
		{
			mb = NGUITools.AddChild(uiCamera, _MB_OK, true);
			if(buttonLeft != null)
			{
				var localizeScript = mb.transform.FindChild("Panel/Button(OK)/Label").gameObject.GetComponent<UILocalize>();
				if(localizeScript != null)
				{
					localizeScript.key = buttonLeft;
					localizeScript.Localize();
				}
			}
		}
		else if((type & MB_TYPE.MB_WAITING_DELAY)!=0)
		{
			mb = NGUITools.AddChild(uiCamera, _MB_WAITING_DELAY, true);
		}
		else if((type & MB_TYPE.MB_YESNO)!=0)
		{
			mb = NGUITools.AddChild(uiCamera, _MB_YESNO, true);
		}
		else if((type & MB_TYPE.MB_OKCANCEL)!=0)
		{
			mb = NGUITools.AddChild(uiCamera, _MB_OKCANCEL, true);
			if(buttonLeft != null)
			{
				var localizeScript = mb.transform.FindChild("Panel/Button(OK)/Label").gameObject.GetComponent<UILocalize>();
				if(localizeScript != null)
				{
					localizeScript.key = buttonLeft;
					localizeScript.Localize();
				}
			}
			if(buttonRight != null)
			{
				var localizeScript = mb.transform.FindChild("Panel/Button(Cancel)/Label").gameObject.GetComponent<UILocalize>();
				if(localizeScript != null)
				{
					localizeScript.key = buttonRight;
					localizeScript.Localize();
				}
			}
		}
		else if((type & MB_TYPE.MB_WAITING)!=0)
		{
			mb = NGUITools.AddChild(uiCamera, _MB_Waiting, true);
		}
		else if((type & MB_TYPE.MB_INPUT)!=0)
		{
			mb = NGUITools.AddChild(uiCamera, _MB_INPUT, true);
		}
		else
		{
			mb = null;
		}

		_list.Add(mb);

		// Re-spaces every listed box 5 units apart starting at -50, so three open boxes sit at z
		// -50, -55 and -60. Alerts, tutorials and event lists still in the list are moved too, and
		// they lose their fixed depth.
		for(int i=0; i<_list.Count; i++)
		{
			_list[i].transform.localPosition = new Vector3(0, 0, -5*i - 50);
		}
		
		UIMessageBox messageBox = mb.GetComponent<UIMessageBox>();
		// The prefab must carry a UIMessageBox component. SetParams stores the callback that its
		// button handlers fire.
		messageBox.SetParams(text, caption, clickCallback, beCenter);

		return mb;
	}

	public GameObject ShowInputBox(string text,  string caption, MB_TYPE type, UIMessageBox.OnInputCallback clickCallback)
	{
		GameObject mb;//temp gameobject
		GameObject uiCamera = MessageBoxCamera.Instance._uiCamera.gameObject;
		
		if((type & MB_TYPE.MB_INPUT)!=0)
		{
			mb = NGUITools.AddChild(uiCamera, _MB_INPUT, true);
		}
		else
		{
			mb = null;
		}

		_list.Add(mb);

		// Input boxes use the same 5-unit spacing but start at 0 instead of -50, and they re-space
		// every listed box on that scale.
		for(int i=0; i<_list.Count; i++)
		{
			_list[i].transform.localPosition = new Vector3(0, 0, -5*i);
		}
		
		UIMessageBox messageBox = mb.GetComponent<UIMessageBox>();
		messageBox.SetParams(text, caption, clickCallback);

		return mb;
	}

	public GameObject ShowShortcutIAP(UIStoreGold.OnIAPFinish onBuyFinish = null, bool beHC = true)
	{
		GameObject mb = null;

		bool inBattle = GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_BATTLE;

		// Only the first call instantiates the shortcut prefab and returns it. Later calls reuse
		// the cached UIStoreGold, reactivate its parent and return null.
		if(!_iapIsCreated)
		{
			GameObject uiCamera = MessageBoxCamera.Instance._uiCamera.gameObject;
			mb = NGUITools.AddChild(uiCamera, _MB_Shortcut_IAP, true);
			_uiStoreGold = mb.GetComponentInChildren<UIStoreGold>();
			
			_iapIsCreated = true;
		}
		_uiStoreGold.OnBuyFinishCallback = onBuyFinish;
		_uiStoreGold.transform.parent.gameObject.SetActive (true);

		AnalyticManager.Instance.TrackIAP(UIManager.Instance.GetLastScreen(), "IAP_ADD_CURRENCY_CLICKED");

		// Flag bits: 1 for soft currency (beHC false), plus 2 in battle, so a soft-currency
		// purchase during battle sends 3. Opening during battle also pauses the game.
		int nIAPFlag = System.Convert.ToInt32(!beHC);

		// in battle
		if ( inBattle )
		{
			nIAPFlag += 2;
			if( !GameManager.Instance.GamePaused )
			{	
				GameManager.Instance.GamePaused = true;
			}
		}

		// DontRequireReceiver means nothing fails if the store has no OnInitializeWithFlag
		// handler.
		_uiStoreGold.SendMessage("OnInitializeWithFlag", nIAPFlag, SendMessageOptions.DontRequireReceiver);
		return mb;
	}
	
	public GameObject ShowAlertText(string text)
	{
		GameObject mb = null;
		GameObject uiCamera =  MessageBoxCamera.Instance._uiCamera.gameObject;
	
		mb = NGUITools.AddChild(uiCamera, _MB_AlertText, true);
		_list.Add(mb);
		mb.transform.localPosition = new Vector3(0, 0, AlertTextLayer);

		UILabel label = mb.GetComponent<UILabel>();
		label.text = text;
		label.gameObject.SetActive(true);

		return mb;
	}

	public void CloseAlertText(GameObject messageBox)
    {
		_list.Remove(messageBox);
		NGUITools.Destroy(messageBox);
	}

	public GameObject ShowEventList()
	{
		// Records the current news version in PlayerPrefs as soon as the list is opened.
		PlayerPrefs.SetInt("WhatNewsVersion", UITownHome.versionWhatNews);
		
		GameObject mb = null;
		GameObject uiCamera =  MessageBoxCamera.Instance._uiCamera.gameObject;
		
		mb = NGUITools.AddChild(uiCamera, _MB_EventList, true);
		_list.Add(mb);
		
		UIEventList messageBox = mb.GetComponent<UIEventList>();
		// The camera is handed over before LoadView is called, and the fixed depth is applied
		// afterwards.
		messageBox.SetNativeCamera(MessageBoxCamera.Instance._uiCamera);
		messageBox.LoadView();
		mb.transform.localPosition = new Vector3(0, 0, EventListLayer);
		
		return mb;
	}
	
	public void CloseEventList(GameObject messageBox)
	{
		_list.Remove(messageBox);
		NGUITools.Destroy(messageBox);
		// Closing the event list also clears the daily bonus open flag.
		UIDailyBonus._isOpen = false;
	}

	public GameObject ShowTowerTutorialText(int levelIndex)
	{
		GameObject mb = null;
		GameObject uiCamera =  MessageBoxCamera.Instance._uiCamera.gameObject;
		
		mb = NGUITools.AddChild(uiCamera, _MB_TowerTutorial, true);
		_list.Add(mb);
		mb.SetActive(true);

		TowerTutorialText messageBox = mb.GetComponent<TowerTutorialText>();
		messageBox.EnterLevelIndex = levelIndex;
		
		return mb;
	}
	
	public void CloseTowerTutorialText(GameObject messageBox)
	{
		_list.Remove(messageBox);
		NGUITools.Destroy(messageBox);
	}
	
	public GameObject ShowTowerBuyEnergy()
	{
		GameObject mb = null;
		GameObject uiCamera =  MessageBoxCamera.Instance._uiCamera.gameObject;
		
		mb = NGUITools.AddChild(uiCamera, _MB_TowerBuyEnergy, true);
		_list.Add(mb);
		mb.SetActive(true);
		
		return mb;
	}

	public GameObject ShowBuyEnergy(string t)
	{
		// The energy type is kept in a static field and set before the prefab is instantiated.
		BuyEnergyText._energyType = t;
		GameObject mb = null;
		GameObject uiCamera =  MessageBoxCamera.Instance._uiCamera.gameObject;
		
		mb = NGUITools.AddChild(uiCamera, _MB_BuyEnergy, true);
		_list.Add(mb);
		mb.SetActive(true);
		
		return mb;
	}

	public void CloseTowerBuyEnergy(GameObject messageBox)
	{
		_list.Remove(messageBox);
		NGUITools.Destroy(messageBox);
	}

	public GameObject ShowRuneTutorial()
	{
		GameObject mb = null;
		GameObject uiCamera =  MessageBoxCamera.Instance._uiCamera.gameObject;
		
		mb = NGUITools.AddChild(uiCamera, _MB_RuneTutorial, true);
		_list.Add(mb);
		mb.SetActive(true);
		
		return mb;
	}
	
	public void CloseRuneTutorial(GameObject messageBox)
	{
		_list.Remove(messageBox);
		NGUITools.Destroy(messageBox);
	}

	public GameObject ShowPvpTutorial()
	{
		GameObject mb = null;
		GameObject uiCamera =  MessageBoxCamera.Instance._uiCamera.gameObject;
		
		mb = NGUITools.AddChild(uiCamera, _MB_PvpTutorial, true);
		_list.Add(mb);
		mb.SetActive(true);
		
		return mb;
	}
	
	public void ClosePvpTutorial(GameObject messageBox)
	{
		_list.Remove(messageBox);
		NGUITools.Destroy(messageBox);
	}
}

/// <summary>
/// Revive prompt shown during an endless-level battle. Quitting marks the player as not alive in
/// LevelManager, ends the event battle and closes the revive UI (BattleReviveUI). Reviving hands
/// OnClose to the base class as its callback.
/// </summary>
public class UIMessageBoxRevive : UIReviveBase
{
	public UIStretch _bgStretch;
	
	void Start()
	{
		_bgStretch.uiCamera = MessageBoxCamera.Instance._uiCamera;
	}
	
	void OnInitialize()
	{
		InitReviveButton();
	}

	void OnClose()
	{
		UIManager.Instance.CloseUI("BattleReviveUI");
	}
	
	void OnClickQuit()
	{
		LevelManager.Singleton.eventPlayerAlive = false;
		EndlessLevel.EndBSEventBattle();
		OnClose();
	}
	
	void OnClickRevive()
	{
		// call UIReviveBase method
		OnRevive(OnClose);
	}
}
