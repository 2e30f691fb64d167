/*
 * Routes the Android back key, which Unity reports as Escape, to whatever is showing. Message
 * boxes are checked first, then the gold store, the town tutorial, battle steps and finally town
 * screens. Screens are matched by name against two tables of message names, and the chosen
 * GameObject receives that message via SendMessage. UIStack holds open screen names for use when
 * the current screen is unknown. When nothing can take the key, ExitGamePrompt shows a single
 * OK/Cancel box whose OK quits. Create must run once to build the persistent singleton, and the
 * tables fill on the first scene load after that.
 */
using UnityEngine;
using System.Collections.Generic; 

public class AndroidBackKeyManager : MonoBehaviour 
{
    /// <summary>
    /// Stops a second exit box from stacking. It is set when the box is shown, and cleared on
    /// Cancel or when the callback finds the game paused.
    /// </summary>
    private bool _showingExitGamePrompt = false;
    /// <summary>
    /// Set to true in HandleBackKeyBattleUI when a battle summary or rewards screen is open; this
    /// class never resets it.
    /// </summary>
    public bool handleExternally = false;
	
	/// <summary>
	/// Screen names in the order they were pushed, with no duplicates, and only names found in one
	/// of the tables; the last entry counts as the top.
	/// </summary>
	public List<string> UIStack = new List<string>();
	
	public GameObject CurrentUI_debug;
	
	/// <summary>
	/// Read only in HandleBackKeyBattleUI; each value is the message sent to that screen, and an
	/// empty value means nothing is sent.
	/// </summary>
	public Dictionary<string, string> BattleUI_backFuncDic = new Dictionary<string, string>();
	public Dictionary<string, string> TownUI_backFuncDic = new Dictionary<string, string>();
	/// <summary>
	/// Assigned only in Create, so Instance stays null until Create runs.
	/// </summary>
	static AndroidBackKeyManager _instance = null;
    public static AndroidBackKeyManager Instance 
	{
        get
        {
            return _instance;
        }
    }
	//New Variations can be added here
	//String.Empty on 2nd param means no processing will be done.
	//Otherwise the string is sent as a message to the UI's GameObject.
	//"OnBack, OnClose, OnClickCancel, OnClickBack, OnClickClose" are all possible.
	private void IniTownUI_backFuncDic()
	{
		// Dictionary.Add throws on a repeated key, so each screen name may appear once;
		// _dictionaryLoaded keeps this method from running twice.
		TownUI_backFuncDic.Add("EnterLevel", "OnClose");
		
		TownUI_backFuncDic.Add("WorldMapHome", "OnCloseWorldMap");
		
		TownUI_backFuncDic.Add("CreateGuild", "OnClickClose");
		
		TownUI_backFuncDic.Add("Guild", "OnClickClose");

		TownUI_backFuncDic.Add("Store", "OnBack");

		TownUI_backFuncDic.Add("Facebook","OnGuestClick");

		TownUI_backFuncDic.Add("Mailbox", "OnClickBackToTown");

		TownUI_backFuncDic.Add("ReadMail_Friend", "OnClickBackToMailbox");

		// Keys must equal the screen names UIManager reports, including spaces and parentheses, as
		// in "Daily Bonus" and "Panel(Credits)".
		TownUI_backFuncDic.Add("Daily Bonus", "OnClaimButtonClick");

		TownUI_backFuncDic.Add("SocialFriend","OnClickBackToTown");

		TownUI_backFuncDic.Add("Skills","OnClickBackToTown");

        TownUI_backFuncDic.Add("DeleteMail","OnClickCancel");

        TownUI_backFuncDic.Add("TownPlayer","OnClose");

        TownUI_backFuncDic.Add("TownPlayerPopup","OnClose");

        TownUI_backFuncDic.Add("Quest","OnButtonBackClick");

        TownUI_backFuncDic.Add("ScoreBoard","OnBack");

        TownUI_backFuncDic.Add("UIGameSettings","OnClickBackToTown");

        TownUI_backFuncDic.Add("Panel(Credits)","Close");

        TownUI_backFuncDic.Add("Nickname","OnCancel");

        TownUI_backFuncDic.Add("UIGift","OnClose");

        TownUI_backFuncDic.Add("UITournament","OnClose");

        TownUI_backFuncDic.Add("UISurvivalMode","OnClose");

        TownUI_backFuncDic.Add("UIPvPEnter","OnClose");

        TownUI_backFuncDic.Add("PhotonServerSelect","OnClose");
        
        TownUI_backFuncDic.Add("UIMonthCard","OnClose");

        TownUI_backFuncDic.Add("UIBGCEventStages","OnClose");

        TownUI_backFuncDic.Add("UIEventScreen","OnBack");

        TownUI_backFuncDic.Add("SkillPurchaseConfirm","OnClose");

        TownUI_backFuncDic.Add("UIMessageRequiredGS","OnClickClose");

        TownUI_backFuncDic.Add("TieredSpender","OnClose");

        // Weird cases
        TownUI_backFuncDic.Add("Inventory", string.Empty);

        // The empty values for Inventory, Gacha and UIActivityLevel still let UIStackPush accept
        // these names; HandleBackKeyUI picks their messages in its own switch cases.
        TownUI_backFuncDic.Add("Gacha", string.Empty);

        TownUI_backFuncDic.Add("UIActivityLevel", string.Empty);

		TownUI_backFuncDic.Add("SpenderMilestone", "OnClose");

		// The tutorial branch of Update looks for this name in UIStack, so it must stay in a table
		// to be pushed.
		TownUI_backFuncDic.Add("BundleDownloading", "OnClickOK");
    }

    private void IniBattleUI_backFuncDic()
    {

        BattleUI_backFuncDic.Add("PvPBattleSummaryUI", "OnBack");

        BattleUI_backFuncDic.Add("CVA", "OnClose");

        BattleUI_backFuncDic.Add("CVAReward", "OnClose");
    }

    /// <summary>
    /// Builds a GameObject carrying this component and keeps it across scene loads; once _instance
    /// is set, later calls do nothing.
    /// </summary>
    public static void Create()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("AndroidBackKeyManager", typeof(AndroidBackKeyManager));
			Debug.Log("AndroidBackKeyManager Created!");
            GameObject.DontDestroyOnLoad(go);
            _instance = go.GetComponent<AndroidBackKeyManager>();
        }
    }
	
	/// <summary>
	/// Becomes true on the first scene load so the tables are filled once.
	/// </summary>
	bool _dictionaryLoaded = false;

    /// <summary>
    /// Every scene load empties UIStack because the previous scene's screens are gone. The tables
    /// fill only on the first load, since a second Add of the same key would throw.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        UIStack.Clear();
        if (!_dictionaryLoaded)
        {
            _dictionaryLoaded = true;
            IniBattleUI_backFuncDic();
            IniTownUI_backFuncDic();
        }
    }
	
    private void Update()
    {
        // GetKeyUp fires once per release, so holding the key sends one back action.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
			// An open cheat box swallows the key entirely.
			if (GameManager.Instance && GameManager.Instance.CheatBoxPopUp) {
				return;
			}
            // An open message box always takes the key before any screen.
            if (UIMessageBoxManager.Instance.hasBoxOpening())
            {
                Debug.LogError("HandleBackKeyBox");
                HandleBackKeyBox();
            }
            else
            {
                // The cancel sound plays for every back press that is not aimed at a box, even
                // when it ends in the exit prompt.
                SoundManager.Instance.PlaySoundEffect("button_cancel");
                if (MessageBoxCamera.Instance && MessageBoxCamera.Instance._uiCamera.gameObject != null)
                {
                    // The gold store is found by its path under the UI camera and is checked
                    // before the tutorial and battle branches, so back closes it in any game step.
                    Transform Store = MessageBoxCamera.Instance._uiCamera.gameObject.transform.
                        FindChild("UIStoreGold(Clone)/UIStoreGold");
                    if (Store != null && Store.gameObject.activeInHierarchy)
                    {
                        Debug.LogError("HandleBuyGold");
                        Store.gameObject.SendMessage("OnBack", gameObject, SendMessageOptions.DontRequireReceiver);
                        return;
                    }
                }
                // While the town tutorial runs, back can close only SkillPurchaseConfirm or
                // BundleDownloading; anything else asks to quit. With the exit prompt already
                // shown, this branch is skipped and the battle or town checks apply instead.
                if (TutorialTownManager.Instance && TutorialTownManager.Instance._inTutorialFlag && !_showingExitGamePrompt)
                {
                    Debug.LogError("HandleTutorial");
                    if (UIManager.Instance.IsUIOpened("SkillPurchaseConfirm"))
                    {
                        HandleBackKeyUI("SkillPurchaseConfirm");
                        return;
                    }
                    else if (UIStack.Contains("BundleDownloading"))
                    {
                        HandleBackKeyUI("BundleDownloading");
                        return;
                    }
                    ExitGamePrompt();
                }
                else if (GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_BATTLE ||
                    GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_BATTLE_END ||
                    GameManager.Instance.CurrentStep == GameManager.EW_GAME_STEPS.GAME_BATTLE_QUIT)
                {
                    Debug.LogError("HandleGAME_BATTLE");
                    // An open pause screen makes back resume the game.
                    if (UIManager.Instance.IsUIOpened("UIGamePaused"))
                    {
                        GameObject uiGamePaused = UIManager.Instance.GetUI("UIGamePaused");
                        uiGamePaused.SendMessage("OnClickResumeGame", gameObject, SendMessageOptions.DontRequireReceiver);
                        Log("UIGamePaused", "OnClickResumeGame");
                    }
                    else if (!LevelManager.Singleton.IsTutorialLevel()
                        && !UIManager.Instance.IsUIOpened("BattleRewardsUI")
                        && !UIManager.Instance.IsUIOpened("BattleSummary")
                        && !UIManager.Instance.IsUIOpened("BattleReviveUI")
                        && !UIManager.Instance.IsUIOpened("RaidBossSummary"))
                    {
                        // Outside tutorial levels, with no rewards, summary, revive or raid boss
                        // summary screen up, back opens the pause screen.
                        UIManager.Instance.OpenUI("UIGamePaused", null);
                    }
                    else if (LevelManager.Singleton.IsTutorialLevel() &&
                    !UIManager.Instance.IsUIOpened("BattleRewardsUI") &&
                    !UIManager.Instance.IsUIOpened("BattleSummary"))
                    {
                        // GamePaused is set here so the exit callback clears both it and the
                        // prompt flag, whichever button is pressed.
                        GameManager.Instance.GamePaused = true;
                        ExitGamePrompt();
                    }
                    else
                    {
                        // Reached when one of those result or revive screens is open and the pause
                        // branches above did not apply.
                        HandleBackKeyBattleUI();
                    }
                }
                else
                {
                    // Town and every other non-battle step use the screen tables.
                    HandleBackKeyUI();
                }
            }   
        }
    }
    /// <summary>
    /// Sends the mapped message only when CurrentUI is in the battle table and open; for example,
    /// an open "CVA" gets "OnClose". Otherwise an open summary or rewards screen sets
    /// handleExternally, and anything else asks to quit.
    /// </summary>
    private void HandleBackKeyBattleUI()
    {
        string UI_name = UIManager.Instance.CurrentUI;
		Debug.LogError(UIManager.Instance.CurrentUI +"    UIManager.Instance.CurrentUI!!!!!!!!!!!!!");
        string closeFuc = string.Empty;
        if (BattleUI_backFuncDic.ContainsKey(UI_name))
            closeFuc = BattleUI_backFuncDic[UI_name];

        GameObject BackKeyUI_handler = UIManager.Instance.GetUI(UI_name);
        if (closeFuc != string.Empty && UIManager.Instance.IsUIOpened(UI_name))
        {
            Log(BackKeyUI_handler.name, closeFuc);
            BackKeyUI_handler.SendMessage(closeFuc, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else if (UIManager.Instance.IsUIOpened("BattleSummary") || UIManager.Instance.IsUIOpened("BattleRewardsUI"))
        {
            Debug.LogError("Back key handled in external manager");
            handleExternally = true;
        }
        else
            ExitGamePrompt();

        UI_name = string.Empty;
        closeFuc = string.Empty;
        BackKeyUI_handler = null;
    }
    /// <summary>
    /// Picks a close message from the box's GameObject name with case-sensitive Contains, so
    /// "Messagebox(YesNo)(Clone)" gets "OnClickCancel". The names must keep their exact spelling
    /// and capitals. An unrecognised box brings the exit prompt; a null box does nothing.
    /// </summary>
    private void HandleBackKeyBox()
    {
        GameObject messageBox = UIMessageBoxManager.Instance.getCurrentMessageBox();
        if (messageBox != null)
        {
            string closeFuc = string.Empty;
            if (messageBox.name.Contains("Messagebox(OKCancel)") ||
                messageBox.name.Contains("Messagebox(YesNo)") || messageBox.name.Contains("Messagebox(Input)"))
                closeFuc = "OnClickCancel";
            else if (messageBox.name.Contains("Messagebox(BuyEnergy)") || messageBox.name.Contains("Messagebox(TowerBuyEnergy)"))
                closeFuc = "OnClose";
            else if (messageBox.name.Contains("MessageBox(OK)") || messageBox.name.Contains("Messagebox(RuneTutorial)"))
                closeFuc = "OnClickOK";
            else if (messageBox.name.Contains("Panel(ShortcutIAP)") || messageBox.name.Contains("Panel(event list)"))
                closeFuc = "Close";

            if (closeFuc != string.Empty)
            {
                 Log(messageBox.name, "box    " + closeFuc);
                messageBox.SendMessage(closeFuc, gameObject, SendMessageOptions.DontRequireReceiver);
                messageBox = null;
                closeFuc = string.Empty;
            }
            else
                ExitGamePrompt();
        }
    }

    /// <summary>
    /// Has an empty body, so the Log calls in this class produce no output.
    /// </summary>
    public void Log(string UI_name, string closeFuc)
    {
    }
	
	/// <summary>
	/// Ignores empty names, duplicates and names in neither table. Before the first scene load the
	/// tables are empty, so every push is dropped.
	/// </summary>
	public void UIStackPush(string UI_name)
	{
		if (UI_name != string.Empty && !UIStack.Contains(UI_name))
        {
            if (BattleUI_backFuncDic.ContainsKey(UI_name) || TownUI_backFuncDic.ContainsKey(UI_name))
			    UIStack.Add(UI_name);
        }
			
	}
	
	/// <summary>
	/// Names that are not in UIStack are ignored; since pushes skip duplicates, one removal clears
	/// the name.
	/// </summary>
	public void UIStackPop(string UI_name)
	{
		
		if (UIStack.Contains(UI_name))
        {
			UIStack.Remove(UI_name); 
        }
	}
    /// <summary>
    /// With no name given, CurrentUI is used. If it is empty or not in UIStack while the stack has
    /// entries, the top entry takes its place. For example, an empty CurrentUI with UIStack [Store,
    /// Mailbox] resolves to Mailbox. When both are empty, the exit prompt opens here and the later
    /// ExitGamePrompt call does nothing because the flag is already set.
    /// </summary>
    private void HandleBackKeyUI(string UI_name = null)
    {
        if (UI_name == null)
            UI_name = UIManager.Instance.CurrentUI;
        if (UI_name == string.Empty && UIStack.Count == 0)
        {
            ExitGamePrompt();
        }
        else if (UI_name == string.Empty && UIStack.Count > 0 || !UIStack.Contains(UI_name) && UIStack.Count > 0)
            UI_name = UIStack[UIStack.Count - 1];
        string closeFuc = string.Empty;

        GameObject BackKeyUI_handler = UIManager.Instance.GetUI(UI_name);

        switch (UI_name)
        {
            // The first active sub-panel, checked in this order, receives its back message. The
            // top-down fusion message goes to the inventory itself, and with no panel active the
            // inventory gets OnBack.
            case "Inventory":
                if (BackKeyUI_handler.GetComponent<UIInventory>()._fusionPanel.activeInHierarchy)
                {
                    BackKeyUI_handler = BackKeyUI_handler.GetComponent<UIInventory>()._fusionPanel;
                    closeFuc = "OnClickBackButton";
                }
                else if (BackKeyUI_handler.GetComponent<UIInventory>()._evolutionPanel.activeInHierarchy)
                {
                    BackKeyUI_handler = BackKeyUI_handler.GetComponent<UIInventory>()._evolutionPanel;
                    closeFuc = "OnBackButtonClick";
                }
                else if (BackKeyUI_handler.GetComponent<UIInventory>()._insertRunePanel.activeInHierarchy)
                {
                    BackKeyUI_handler = BackKeyUI_handler.GetComponent<UIInventory>()._insertRunePanel;
                    closeFuc = "OnClickBackButton";
                }
                else if (BackKeyUI_handler.GetComponent<UIInventory>()._topDownFusionPanel.activeInHierarchy)
                    closeFuc = "OnClickFusionCancelButton";
                else if (BackKeyUI_handler.GetComponent<UIInventory>()._upgradePanel.activeInHierarchy)
                {
                    BackKeyUI_handler = BackKeyUI_handler.GetComponent<UIInventory>()._upgradePanel;
                    closeFuc = "OnClose";
                }
                else
                    closeFuc = "OnBack";

                break;

            case "Gacha":
                closeFuc = "OnBack";
                // When the GachaChoice2 child is active, the message goes to it instead of to the
                // Gacha screen.
                GameObject go = BackKeyUI_handler.transform.FindChild("GachaChoice2").gameObject;
                if (go.activeInHierarchy)
                {
                    BackKeyUI_handler = go;
                    closeFuc = "OnClickBack";
                }

                break;
            case "UIActivityLevel":
                // The message goes to the nested Level1 object, not the screen root.
                BackKeyUI_handler = BackKeyUI_handler.transform.FindChild("Panel/Content/Level1").gameObject;
                closeFuc = "OnClickClose";
                break;
            case "Quest":
                // Quest is removed from UIStack here, before its screen receives the close
                // message.
                UIStackPop("Quest");
                closeFuc = "OnButtonBackClick";
                break;
            default:
                // Names missing from the town table leave closeFuc empty, which leads to the exit
                // prompt below.
                if (TownUI_backFuncDic.ContainsKey(UI_name))
                    closeFuc = TownUI_backFuncDic[UI_name];
                break;
                
        }

        // The open check uses the screen name even when the handler is a sub-panel. If the screen
        // is not open, the key falls to the exit prompt.
        if (closeFuc != string.Empty && UIManager.Instance.IsUIOpened(UI_name))
        {
            Log(BackKeyUI_handler.name, closeFuc);
            BackKeyUI_handler.SendMessage(closeFuc, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            ExitGamePrompt();
        }

        UI_name = string.Empty;
        closeFuc = string.Empty;
        BackKeyUI_handler = null;
    }

    /// <summary>
    /// Title and message come from AJavaTools.UI.GetString; the flag ensures only one box is shown
    /// until a button clears it.
    /// </summary>
    public void ExitGamePrompt()
    {
        if (!_showingExitGamePrompt)
        {
            string title = AJavaTools.UI.GetString("exit_prompt_title");
            string message = AJavaTools.UI.GetString("exit_prompt_message");
            UIMessageBoxManager.Instance.ShowMessageBox(message, title, MB_TYPE.MB_OKCANCEL, OnClickBackToTownCallback, true);
            _showingExitGamePrompt = true;
        }
    }

    /// <summary>
    /// If the game was paused for the tutorial exit prompt, it is unpaused and the flag cleared. OK
    /// then quits through AndroidPluginsManager, and any other button clears the flag so back works
    /// again.
    /// </summary>
    private void OnClickBackToTownCallback(ID_BUTTON buttonID)
    {
        if (GameManager.Instance.GamePaused)
        {
            GameManager.Instance.GamePaused = false;
            _showingExitGamePrompt = false;
        }
        if (buttonID == ID_BUTTON.ID_OK)
        {
            AndroidPluginsManager.Instance.AndroidQuit();
        }
        else
        {
            OnResumeExitPrompt();
        }
    }

    /// <summary>
    /// Clearing the flag lets the next unhandled back press show the prompt again.
    /// </summary>
    private void OnResumeExitPrompt()
    {
        _showingExitGamePrompt = false;
    }
}
