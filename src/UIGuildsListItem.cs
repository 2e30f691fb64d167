/*
 * Fills one guild row from a Guild record, stripes alternate rows, and picks a background and a
 * status text from the join request status, member count, required GS against the player's max GS,
 * and join type. OnApply opens a message box. Its callbacks send the join, apply or cancel
 * request, change the guild's request status locally, then rerun SetupBG and SetupMessage so the
 * row updates in place.
 */
using UnityEngine;

public class UIGuildsListItem : MonoBehaviour
{
    private string _ownerId;
    public UILabel guildName;
    public UILabel guildLevel;
    public UILabel guildVP;
    public UILabel guildMembersCount;
    public UILabel guildGSRequired;

    public GameObject bg_brown;
    public GameObject bg_green;
    public GameObject bg_black;
    public UILabel guildApplyStatus;

    public UILabel rank;
    public UILabel playerName;
    public UILabel score;
    public UILabel tagName;
    public GameObject tagSprite;
    
    private Guild _guild;

    /// <summary>
    /// Alpha given to the background of odd rows. As a public field, the Unity inspector can
    /// override it per prefab.
    /// </summary>
    public float alfa = 0.1f;

    public UIGuildsListItem()
    {
    }

    public void SetData(Guild guild, long rankShift)
    {
        // Stored first because SetupBG, SetupMessage, OnApply and both callbacks read _guild.
        _guild = guild;
        
        guildName.text = guild.gldName;
        guildLevel.text = guild.gldLevel.ToString();
        guildVP.text = guild.gldVP.ToString();
        guildMembersCount.text = string.Format("{0} / {1}", guild.gldMembersCur, guild.gldMembersTotal);
        // A guild counts as full when current members reach or pass the total, and the count turns
        // red.
        if(guild.gldMembersCur >= guild.gldMembersTotal)
        {
            this.guildMembersCount.color = Color.red;
        }

        guildGSRequired.text = guild.gldReqGS.ToString();
        // Red when the guild asks for more GS than the player's max GS.
        if(guild.gldReqGS > PlayerInfoManager.Singleton.AccountProfile.getMaxGS())
        {
            this.guildGSRequired.color = Color.red;
        }
                
        
        // The prefab must have a child named "background" carrying a UISprite.
        UISprite background = transform.FindChild("background").GetComponent<UISprite>();
        // Parity of rankShift sets the stripe. For 3, 3 % 2 == 1, so the sprite keeps its RGB and
        // takes alfa (0.1 by default). For 4 it becomes fully transparent. In C# a negative odd
        // value gives -1, so it is striped like an even one.
        bool isOdd = ((rankShift % 2) == 1);

        if (isOdd)
        {
            Color c = background.color;            
            background.color = new Color(c.r, c.g, c.b, alfa);
        }
        else
        {
            background.color = new Color(0, 0, 0, 0);
        }
        
        SetColor(usualColor);
        SetupBG();
        SetupMessage();
    }

    /// <summary>
    /// Exactly one of the three backgrounds stays active. A pending application (brown) wins.
    /// Otherwise the row is black when the guild is full, needs more GS than the player has, or is
    /// closed, and green when it can be joined.
    /// </summary>
    private void SetupBG()
    {
        if ( _guild.gldReqStatus == JoinRequestStatus.APP_SENT)
        {
            this.bg_brown.SetActive(true);
            this.bg_green.SetActive(false);
            this.bg_black.SetActive(false);      
        }
        else
        {
            if ( _guild.gldMembersCur >= _guild.gldMembersTotal 
            || _guild.gldReqGS > PlayerInfoManager.Singleton.AccountProfile.getMaxGS() 
            || _guild.gldType == GuildJoinType.Closed )
            {
                this.bg_brown.SetActive(false);
                this.bg_green.SetActive(false);
                this.bg_black.SetActive(true);
            }
            else
            {
                this.bg_brown.SetActive(false);
                this.bg_green.SetActive(true);
                this.bg_black.SetActive(false);                
            }
        }   
    }

    private void SetupMessage()
    {
        // If the status is not pending and gldType is none of App, Open or Closed, the label keeps
        // whatever text it had before.
        if (_guild.gldReqStatus == JoinRequestStatus.APP_SENT)
        {
            this.guildApplyStatus.text = Localization.instance.Get("IDS_GUILD_WAITING");
        }
        else
        {
            if (_guild.gldType == GuildJoinType.App)
            {
                this.guildApplyStatus.text = Localization.instance.Get("IDS_GUILD_APPLY");
                return;
            }
            else
            {
                if (_guild.gldType == GuildJoinType.Open)
                {
                    this.guildApplyStatus.text = Localization.instance.Get("IDS_GUILD_JOIN");
                }
                else
                {
                    if (_guild.gldType == GuildJoinType.Closed)
                    {
                        this.guildApplyStatus.text = Localization.instance.Get("IDS_GUILD_LOCKED");
                    }
                }
            }
        }
    }

    private void SetColor(Color color)
    {
    }

    /// <summary>
    /// A pending application offers to cancel it. A closed guild only shows an info box with no
    /// callback. Open guilds get a join prompt, and any other type gets an apply prompt. Both
    /// prompts route to JoinCallBack.
    /// </summary>
    void OnApply()
    {
        string message = null;
        if (_guild.gldReqStatus == JoinRequestStatus.APP_SENT)
        {
            message = string.Format(Localization.instance.Get("IDS_GUILD_APPLY_CANCEL"), _guild.gldName);
            UIMessageBoxManager.Instance.ShowMessageBox(message, string.Empty, MB_TYPE.MB_OKCANCEL, ApplicationCancelCallBack);
            return;
        }
        else
        {
            if (_guild.gldType == GuildJoinType.Closed)
            {
                UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_LOCKED_INFO"),
                                                             Localization.instance.Get("IDS_GUILD_LOCKED_INFO_TITLE"),
                                                             MB_TYPE.MB_OK,
                                                             null);
            }
            else
            {
                if (_guild.gldType == GuildJoinType.Open)
                {
                    message = string.Format(Localization.instance.Get("IDS_GUILD_JOIN_CONFIRMATION"), _guild.gldName);
                }
                else
                {
                    message = string.Format(Localization.instance.Get("IDS_GUILD_APPLY_CONFIRMATION"), _guild.gldName);
                }
                UIMessageBoxManager.Instance.ShowMessageBox(message, string.Empty, MB_TYPE.MB_OKCANCEL, JoinCallBack);
            }
        }
    }

    /// <summary>
    /// Acts only on OK. An open guild is joined directly. Otherwise an application is sent and
    /// marked APP_SENT here, so the row shows brown and the waiting text.
    /// </summary>
    private void JoinCallBack(ID_BUTTON ButtonID)
    {
        if (ButtonID == ID_BUTTON.ID_OK)
        {
            if (_guild.gldType == GuildJoinType.Open)
            {
                GuildManager.Instance.JoinPublicGuild(_guild.gldName);
            }
            else
            {
                GuildManager.Instance.ApplyToGuild(_guild.gldName);
                _guild.gldReqStatus = JoinRequestStatus.APP_SENT;
                SetupBG();
                SetupMessage();
            }
        }
    }

    private void ApplicationCancelCallBack(ID_BUTTON ButtonID)
    {
        if (ButtonID == ID_BUTTON.ID_OK)
        {
            GuildManager.Instance.CancelApplicationToGuild(_guild.gldName);
            // Resetting to NONE lets SetupBG and SetupMessage fall back to the green or black
            // state and the join-type text.
            _guild.gldReqStatus = JoinRequestStatus.NONE;
            SetupBG();
            SetupMessage();
        }
    }

    /// <summary>
    /// Default RGBA values. As public fields, the Unity inspector can override them per prefab.
    /// </summary>
    public Color usualColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);
    public Color selfColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public Color friendColor = new Color(0.8f, 0.8f, 1.0f, 1.0f);
}
