/*
 * Draws one row of the friend list. On Start it hides its main panel and asks the friend's
 * EWPlayerInfo to download data if it hasn't. It then waits frame by frame until the data has
 * arrived, fills nickname, guild, last login or online badge, and the gear score and level of
 * three classes, and shows the panel. A click selects the cell through friendsUI and any drag
 * deselects, so Friend and friendsUI must be set before Start runs.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class UIFriendCell : MonoBehaviour
{
	//------------------- Declarations -------------------------------

    [System.Serializable]
    public class FriendCellInfo
    {
        public UILabel labelGSScore;
        public UISprite spriteGS;
        public UILabel labelLevel;
    }
    
    public GameObject mainPanel;    

    public UILabel labelNickname;
    public UILabel labelGuildName;

    public UILabel labelLastLogin;
    public UILabel labelOnline;

    public UISprite cellBackground;

    /// <summary>
    /// Holds one entry per class. FillInData writes indices 0 to 2.
    /// </summary>
    public FriendCellInfo[] friendCellInfos;

    public UIFriendsHandler friendsUI {get;set;}       

    bool _online = false;
    FriendMessage _friend = null;

	//------------------- Initialization Methods -------------------------------

    // Properties
    public string Nickname 
    {
        set
        {
            labelNickname.text = value;
        }
    }

    public bool Online
    {
        set
        {
            _online = value;
        }
    }

    public FriendMessage Friend
    {
        get
        {
            return _friend;
        }
        set 
        {
            _friend = value;
        }
    }

    public void HighLight(bool isActive)
    {
        // The row is yellow when selected and white otherwise.
        if(isActive)
            cellBackground.color = new Color32(255, 255, 0, 255);  
        else
            cellBackground.color = new Color32(255, 255, 255, 255);  
    }
            
    //------------------- GameObject Event -------------------------------
    
    void Start()
    {
        StartCoroutine(WaitForData());

        UIEventListener listener = UIEventListener.Get(gameObject);    
        listener.onDrag = OnCustomDrag;
    }

    void OnCustomDrag(GameObject go, Vector2 delta)
    {
        // Any drag, such as scrolling the list, clears the current selection.
        friendsUI.DeselectFriend();
    }

    IEnumerator WaitForData()
    {
        mainPanel.SetActive(false);

        // The download is started only once. The loop below has no time limit and keeps the panel
        // hidden until the flag is set.
        if(!_friend._ewPlayerInfo._haveDonwloadedData)
        {
           _friend._ewPlayerInfo.GetSelfInformation();
        }

        while(true)
        {
            if (_friend._ewPlayerInfo._haveDonwloadedData)
            {
                break;
            }
            yield return null;
        }
                
        FillInData();
        mainPanel.SetActive(true);
    }

    void FillInData()
    {
        labelNickname.text = _friend.Nickname;        
        if(string.IsNullOrEmpty(_friend._ewPlayerInfo._guildName))
        {
            labelGuildName.text = string.Empty;
        }
        else
        {
            // A guild named Knights shows as <Knights>.
            labelGuildName.text = '<' + _friend._ewPlayerInfo._guildName + '>';
        }
        labelLastLogin.text = TimeUtils.GetLastLoginTimeText(_friend._ewPlayerInfo._lastLoginTime);

        // Exactly one of the last-login and online labels is shown, chosen by the friend's Online
        // flag.
        labelLastLogin.gameObject.SetActive(!_friend.Online);
        labelOnline.gameObject.SetActive(_friend.Online);

        // set character information (name, classid, GS and level)
        int tempClassId = _friend._ewPlayerInfo._class;
        // set bubble first warrior (0), rogue (1), sorceress (2)        
        for(int i = 0; i < 3; i ++)
        {
            // Maps class i to cell (i + 2) % 3: class 0 goes to cell 2, class 1 to cell 0, and
            // class 2 to cell 1.
            int index = (i + 2) % 3;
            friendCellInfos[index].labelGSScore.text = _friend._ewPlayerInfo.GetGearScore(i).ToString("N0");
            friendCellInfos[index].labelLevel.text = _friend._ewPlayerInfo._tablePlayerProfile[i]._currentLevel.ToString();
        
            // For each class, _class is set to that class and UpdateCurrentClassData is called.
            // The class saved before the loop is restored right after it.
            _friend._ewPlayerInfo._class = i;
            _friend._ewPlayerInfo.UpdateCurrentClassData();
        }
        _friend._ewPlayerInfo._class = tempClassId;
        _friend._ewPlayerInfo.UpdateCurrentClassData();
    }

    void OnClick()
    {
        friendsUI.SelectFriend(transform);
    }
}
