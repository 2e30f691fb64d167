/*
 * Holds the game's screens by name as children of its UI camera ("Camera/<screen>"). A screen is
 * made the first time it is asked for: a child named after its handler class, holding that
 * handler, or after the screen itself when it has none. OpenUI activates the screen and sends it
 * OnInitialize (OnInitializeWithCaller when a caller is given); CloseUI deactivates it. The open
 * screens are kept in opening order, the last one being the current screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour, IRestartable
{
    // Screen name -> handler class on the screen's root, as the UI prefab holds them.
    static readonly Dictionary<string, string> k_screenHandlers = new Dictionary<string, string>()
    {
        { "TownHome", "UITownHome" },
        { "HomeUI", "UIHomeHandler" },
        { "Inventory", "UIInventory" },
        { "Gacha", "UIGacha" },
        { "Store", "UIStore" },
        { "Guild", "UIGuildManagementHandler" },
        { "CreateGuild", "UIGuildCreateHandler" },
        { "EnterLevel", "UIEnterLevel" },
        { "UIActivityLevel", "UIEnterActivityLevel" },
        { "UISurvivalMode", "UISurvivalMode" },
        { "UIGameSettings", "UIGameSettings" },
        { "Panel(Credits)", "UICredits" },
        { "UIGift", "UIGift" },
        { "UIEventScreen", "UIEventScreen" },
        { "UITournament", "UITournament" },
        { "UIHUDEvent", "UIHUDEvent" },
        { "UIBGCEventStages", "UIBGCEventStages" },
        { "UIMessageRequiredGS", "UIMessageRequiredGS" },
        { "BattleSummary", "UIBattleSummary" },
        { "BattleRewardsUI", "UIBattleRewardsHandler" },
        { "BattleReviveUI", "UIMessageBoxRevive" },
        { "SocialFriend", "UIFriendsHandler" },
        { "Mailbox", "UIMailboxHandler" },
        { "ReadMail_Friend", "UIMailReadHandler" },
        { "DeleteMail", "UIMailDeleteHandler" },
        { "CVA", "UICVA" },
        { "CVAReward", "UICVAReward" },
        { "TieredSpender", "UITieredSpender" },
        { "SpenderMilestone", "UISpenderMilestone" },
        { "SkillPurchaseConfirm", "UISkillPurchaseConfirm" },
        { "Skills", "UISkillsHandler" },
        { "Facebook", "FacebookUIHandler" },
        { "FacebookPanel", "FacebookGamestartHandler" },
        { "UITownChat", "UIChatHandler" },
        { "UIBundleDownload", "UIBundleDownloadHandler" },
        { "Daily Bonus", "UIDailyBonus" },
        { "UIMonthCard", "UIMonthCard" },
        { "TownPlayer", "UITownPlayer" },
        { "First", "UIProfileHandler" },
        { "Nickname", "UIProfileHandler" },
        { "ScoreBoard", "UILeaderBoard" },
        { "Quest", "UIQuest" },
    };

    // Objects a screen's prefab held inside a panel which the screen shows and hides (screen -> "object>panel"; a panel
    // that is no object of the screen is made): they come and go with it.
    static readonly Dictionary<string, string[]> k_nested = new Dictionary<string, string[]>()
    {
        { "EnterLevel", new string[] { "_tutorialColliderMask>TutorialPanel" } },
        { "UISurvivalMode", new string[] { "_mapParentNode>_panels1" } },
        { "BattleSummary", new string[] { "labelCheckpoint>CheckpointPanel" } },
        { "UIEventScreen", new string[] { "leaderBoard>leaderBoardGroup" } },
    };

    // What a screen's prefab holds besides its handler: pages in an array field of the handler, one child each, holding
    // the page's classes ("field=Class+Class|Class..."; a page's field of the screen's class points back at the screen).
    static readonly Dictionary<string, string> k_screenPages = new Dictionary<string, string>()
    {
        { "Guild", "_handlers=UIGuildTotalPanel|UIGuildMemberPanel+UIPanel+UIDraggablePanel+SpringPanel|UIGuildTotalPanel|UIGuildDonatePanel+UIPanel|UIGuildTributePanel; _tabs=UICheckbox|UICheckbox|UICheckbox|UICheckbox|UICheckbox" },
        { "UIEventScreen", "checkBoxes=UICheckbox|UICheckbox|UICheckbox|UICheckbox|UICheckbox" },
    };

    // One part of a screen prefab serving two of its handler's fields: field, then the field whose object holds that part.
    static readonly Dictionary<string, string[]> k_sharedParts = new Dictionary<string, string[]>()
    {
        { "Inventory", new[] { "_auto_grid_lineNumber", "_grid" } },
    };

    public GameObject _entryUI;
    public UIIndicatorManager _indicatorManager;

    private Transform _camera;
    private Dictionary<string, GameObject> _screens = new Dictionary<string, GameObject>();
    private List<string> _opened = new List<string>();

    private static UIManager _instance = null;
    public static UIManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        RestartManager.Instance.RegisterRestartable(this);
        _camera = transform.FindChild("Camera");
        if (_camera == null)
        {
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.transform.parent = transform;
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<UICamera>();
            _camera = cameraObject.transform;
        }
    }

    public void Restart()
    {
        _instance = null;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public Camera MainCamera
    {
        get { return _camera.GetComponent<Camera>(); }
    }

    public string CurrentUI
    {
        get { return _opened.Count > 0 ? _opened[_opened.Count - 1] : string.Empty; }
    }

    public string GetLastScreen()
    {
        return CurrentUI;
    }

    public GameObject GetUI(string name)
    {
        GameObject screen;
        if (_screens.TryGetValue(name, out screen) && screen != null)
        {
            return screen;
        }

        string handler;
        System.Type handlerType = null;
        if (k_screenHandlers.TryGetValue(name, out handler))
        {
            handlerType = System.Type.GetType(handler);
        }
        // The screen's prefab is missing: its blank stand-in holds what the prefab held.
        screen = (GameObject)Instantiate(Resources.Load("UI/" + name, typeof(GameObject)));
        screen.name = name;
        screen.transform.parent = _camera;
        screen.SetActive(false);
        if (handlerType != null)
        {
            Component main = screen.AddComponent(handlerType);
            string pages;
            if (k_screenPages.TryGetValue(name, out pages))
            {
                AddPages(main, pages);
            }
            string[] nested;
            if (k_nested.TryGetValue(name, out nested))
            {
                foreach (string pair in nested)
                {
                    string[] names = pair.Split('>');
                    Transform panel = screen.transform.Find(names[1]);
                    if (panel == null)
                    {
                        panel = new GameObject(names[1]).transform;
                        panel.parent = screen.transform;
                    }
                    Transform child = screen.transform.Find(names[0]);
                    child.parent = panel;
                    child.gameObject.SetActive(true);
                }
            }
            string[] shared;
            if (k_sharedParts.TryGetValue(name, out shared))
            {
                for (int i = 0; i < shared.Length; i += 2)
                {
                    System.Reflection.FieldInfo field = handlerType.GetField(shared[i]);
                    GameObject holder = (GameObject)handlerType.GetField(shared[i + 1]).GetValue(main);
                    field.SetValue(main, holder.GetComponent(field.FieldType));
                }
            }
        }
        _screens[name] = screen;
        return screen;
    }

    void AddPages(Component main, string pages)
    {
        const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        foreach (string part in pages.Split(';'))
        {
            string[] pair = part.Split('=');
            System.Reflection.FieldInfo field = main.GetType().GetField(pair[0].Trim(), all);
            string[] classes = pair[1].Split('|');
            System.Array array = System.Array.CreateInstance(field.FieldType.GetElementType(), classes.Length);
            for (int i = 0; i < classes.Length; i++)
            {
                GameObject child = new GameObject(pair[0].Trim() + i);
                child.transform.parent = main.transform;
                string[] parts = classes[i].Split('+');
                for (int k = parts.Length - 1; k > 0; k--)
                {
                    child.AddComponent(System.Type.GetType(parts[k]));
                }
                Component page = child.AddComponent(System.Type.GetType(parts[0]));
                foreach (System.Reflection.FieldInfo back in page.GetType().GetFields(all))
                {
                    if (back.FieldType == main.GetType())
                    {
                        Component blank = back.GetValue(page) as Component;
                        if (blank != null) Destroy(blank.gameObject);
                        back.SetValue(page, main);
                    }
                }
                array.SetValue(page, i);
            }
            field.SetValue(main, array);
        }
    }

    public bool IsUIOpened(string name)
    {
        GameObject screen;
        return _screens.TryGetValue(name, out screen) && screen != null && screen.activeSelf;
    }

    public bool OpenUI(string name)
    {
        return OpenUI(name, null);
    }

    public bool OpenUI(string name, GameObject caller)
    {
        GameObject screen = GetUI(name);
        if (screen == null)
        {
            return false;
        }
        screen.SetActive(true);
        _opened.Remove(name);
        _opened.Add(name);
        if (caller != null)
        {
            screen.SendMessage("OnInitializeWithCaller", caller, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            screen.SendMessage("OnInitialize", SendMessageOptions.DontRequireReceiver);
        }
        return true;
    }

    public void CloseUI(string name)
    {
        GameObject screen;
        if (_screens.TryGetValue(name, out screen) && screen != null)
        {
            screen.SetActive(false);
        }
        _opened.Remove(name);
    }
}
