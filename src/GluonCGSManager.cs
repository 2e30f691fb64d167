/*
 * The game's operations on the custom game server that answer through a CGSCallback: guilds,
 * gacha, mail attachments and gift mail. Each call sends {"messageType", "op_type", fields...} to
 * GameManager's CGS id; a reply is decoded into the CGSMessage and handed to the callback as a
 * success, a logic error (the server's error code) or an error (no reply or no code).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zenmetor.Telbeto;

/// <summary>
/// Instance is set in Awake and cleared by Restart or OnDestroy, so it is null before the component
/// wakes and after a restart. Each request method below builds its fields with Fields and hands
/// them to Send.
/// </summary>
public class GluonCGSManager : MonoBehaviour, IRestartable
{
    public enum CGSMessageType
    {
        guild,
        gacha,
        mail,
        gift,
        change_nickname,
    }

    public enum CGSMessageOP
    {
        get_guild,
        create_guild,
        guild_random,
        search_guild,
        guild_leaderboard,
        guild_salary,
        guild_invite,
        response_guild_invite,
        join_guild,
        get_join_request,
        response_join_request,
        change_guild_role,
        fire_member,
        leave_guild,
        setup_guild,
        set_guild_message,
        accept_application,
        reject_application,
        gacha,
        tutorial_gacha,
        receive_gift,
        refresh_gift_mail,
        change_nickname,
    }

    public string BattleToken { get; set; }

    private static GluonCGSManager _instance = null;
    public static GluonCGSManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Registering with RestartManager lets it call Restart later.
        _instance = this;
        RestartManager.Instance.RegisterRestartable(this);
    }

    public void Restart()
    {
        // Restart only clears the static reference. It does not destroy the component; a manager
        // that wakes later sets Instance again and registers itself.
        _instance = null;
    }

    void OnDestroy()
    {
        // The check stops a manager that is not the current instance from clearing the reference
        // to the live one when it is destroyed.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Send returns the message's OPID straight away, before any reply arrives. Only joinGuild
    /// passes that OPID on to its caller; the other request methods discard it.
    /// </summary>
    private string Send(CGSMessageType type, CGSMessageOP op, Hashtable request, CGSCallback callback)
    {
        CGSMessage msg = new CGSMessage(type, op, request);
        // The reply delegate captures msg, so the reply is decoded into the same CGSMessage object
        // that was sent, and the callback receives that object.
        CustomGameServerMessageMessage sent = Utils.CustomGameServerMessage(msg.encode(), GameManager.Instance.CGSID,
            delegate(CustomGameServerMessageMessage cgsmm) { OnReply(msg, cgsmm, callback); });
        // A null result from Utils.CustomGameServerMessage means no request went out. In that case
        // OnCGSError runs at once, inside the caller's call, rather than later. With a null
        // callback a request is fire-and-forget, and failures go unreported.
        if (sent == null && callback != null)
        {
            callback.OnCGSError(msg);
        }
        return msg.OPID;
    }

    private void OnReply(CGSMessage msg, CustomGameServerMessageMessage cgsmm, CGSCallback callback)
    {
        if (cgsmm.succeeded)
        {
            // A reply with a null payload is decoded from an empty string rather than skipped, and
            // it still counts as a success.
            msg.decode(cgsmm.response.payload != null ? cgsmm.response.payload.ToString() : string.Empty);
            if (callback != null)
            {
                callback.OnCGSSuccess(msg);
            }
            return;
        }

        string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
        if (callback == null)
        {
            return;
        }
        // A failed reply without an error code, such as a missing payload, is reported as
        // OnCGSError. A failed reply with a code goes to OnCGSLogicError. Convert.ToInt32 throws
        // if the code is not a decimal integer.
        if (string.IsNullOrEmpty(errorCode))
        {
            callback.OnCGSError(msg);
        }
        else
        {
            // The logic-error path passes only the operation and the numeric code, not the message
            // object.
            callback.OnCGSLogicError(msg.OP, System.Convert.ToInt32(errorCode));
        }
    }

    /// <summary>
    /// Fields reads its arguments as key, value pairs. With an odd count the last key is dropped:
    /// Fields("a", 1, "b") gives {a: 1}. A repeated key keeps its last value. No arguments give an
    /// empty table, whereas tutorialGacha and leaveGuild pass null instead.
    /// </summary>
    private static Hashtable Fields(params object[] keyValues)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < keyValues.Length; i += 2)
        {
            table[keyValues[i]] = keyValues[i + 1];
        }
        return table;
    }

    #region Notifications and prompts

    /// <summary>
    /// The server pushes a notification when something reached the player's mail.
    /// </summary>
    public void receiveNotification(CustomGameServerNotification notification)
    {
        // The notification's contents are ignored; any notification triggers the same refresh.
        refreshGiftMail();
    }

    /// <summary>
    /// Moves gifts queued on the server into the mailbox, then refreshes the inbox.
    /// </summary>
    public void refreshGiftMail()
    {
        // This request bypasses Send. A failed send is ignored, no callback runs, and the reply
        // payload is never decoded. The only effect is to ask the mailbox for its inbox status
        // after a successful reply.
        Utils.CustomGameServerMessage(new CGSMessage(CGSMessageType.gift, CGSMessageOP.refresh_gift_mail, null).encode(), GameManager.Instance.CGSID,
            delegate(CustomGameServerMessageMessage cgsmm)
            {
                // The checks let a reply that arrives before GluonManager or its mailbox exists
                // pass without effect.
                if (cgsmm.succeeded && GluonManager.Instance != null && GluonManager.Instance.Mailbox != null)
                {
                    GluonManager.Instance.Mailbox.RequestGetInboxStatus();
                }
            });
    }

    public void popupConnectError()
    {
        // An empty message string is passed, so the error box shows no detail text from here.
        UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(string.Empty, null);
    }

    /// <summary>
    /// The not-enough box; its OK opens the currency shop for the missing currency.
    /// </summary>
    public void popupNotEnoughMoney(bool isHC, string from)
    {
        UIMessageBoxManager.Instance.ShowMessageBoxMoneyNotEnough(isHC, delegate(ID_BUTTON buttonID)
        {
            // Only the OK button opens the shop; any other button just closes the box.
            if (buttonID == ID_BUTTON.ID_OK)
            {
                UIMessageBoxManager.Instance.ShowShortcutIAP(null, isHC);
            }
        });
    }

    #endregion

    #region Gacha and mail

    public void gacha(CGSCallback callback, int count, int costType, string gachaId)
    {
        // Count, cost type and gacha id are sent as given; no range is checked here.
        Send(CGSMessageType.gacha, CGSMessageOP.gacha, Fields("count", count, "cost_type", costType, "id", gachaId), callback);
    }

    public void tutorialGacha(CGSCallback callback)
    {
        Send(CGSMessageType.gacha, CGSMessageOP.tutorial_gacha, null, callback);
    }

    public void getMailAttachment(string mailId, CGSCallback callback)
    {
        Send(CGSMessageType.mail, CGSMessageOP.receive_gift, Fields("mail_id", mailId), callback);
    }

    public void responceToGuildApplication(string mailId, bool accept, CGSCallback callback)
    {
        // One method covers both answers: accept picks the accept operation and false picks the
        // reject operation. Both send the same mail_id field.
        Send(CGSMessageType.guild, accept ? CGSMessageOP.accept_application : CGSMessageOP.reject_application, Fields("mail_id", mailId), callback);
    }

    #endregion

    #region Guild

    public void getMyGuild(string groupType, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.get_guild, Fields("type", groupType), callback);
    }

    public void createGuild(string name, string groupType, int maxSize, bool isOpen, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.create_guild, Fields("name", name, "type", groupType, "max_size", maxSize, "open", isOpen), callback);
    }

    public void getRandomGuild(string groupType, int minGS, int maxGS, int count, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.guild_random, Fields("type", groupType, "min", minGS, "max", maxGS, "count", count), callback);
    }

    public void searchGuild(string text, string groupType, int pageSize, int page, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.search_guild, Fields("name", text, "type", groupType, "page_size", pageSize, "page", page), callback);
    }

    public void guildLeaderboard(int min, int max, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.guild_leaderboard, Fields("min", min, "max", max), callback);
    }

    public void guildSalary(string name, string groupType, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.guild_salary, Fields("name", name, "type", groupType), callback);
    }

    public void setGuildMessage(string name, string groupType, string message, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.set_guild_message, Fields("name", name, "type", groupType, "message", message), callback);
    }

    public void guildInvite(string playerId, string guildName, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.guild_invite, Fields("player_id", playerId, "name", guildName), callback);
    }

    public void responseGuildInvite(string name, string groupType, string inviteId, string inviterPlayerId, bool accept, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.response_guild_invite,
            Fields("name", name, "type", groupType, "invite_id", inviteId, "inviter_id", inviterPlayerId, "accept", accept), callback);
    }

    public string joinGuild(string name, string groupType, int maxSize, bool isOpen, CGSCallback callback)
    {
        // This is the only guild request that returns the OPID from Send, so its caller can keep
        // the id of the sent message.
        return Send(CGSMessageType.guild, CGSMessageOP.join_guild, Fields("name", name, "type", groupType, "max_size", maxSize, "open", isOpen), callback);
    }

    public void getJoinGuildRequest(string groupType, string ownerId, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.get_join_request, Fields("type", groupType, "owner_id", ownerId), callback);
    }

    public void responseJoinGuildRequest(string name, string groupType, string playerId, string ownerId, bool approve, string requestId,
        List<string> tags, int maxSize, CGSCallback callback)
    {
        // The tags list is copied into an ArrayList before sending. A null list makes the
        // ArrayList constructor throw before anything is sent.
        Send(CGSMessageType.guild, CGSMessageOP.response_join_request,
            Fields("name", name, "type", groupType, "player_id", playerId, "owner_id", ownerId, "approve", approve,
                "request_id", requestId, "tags", new ArrayList(tags), "max_size", maxSize), callback);
    }

    public void changeMemberRank(string playerId, string name, string groupType, bool isUp, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.change_guild_role, Fields("player_id", playerId, "name", name, "type", groupType, "up", isUp), callback);
    }

    public void fireMember(string playerId, string name, string groupType, CGSCallback callback)
    {
        Send(CGSMessageType.guild, CGSMessageOP.fire_member, Fields("player_id", playerId, "name", name, "type", groupType), callback);
    }

    public void leaveGuild(CGSCallback callback)
    {
        // No fields are sent, unlike the other guild requests, which name the guild or its type.
        Send(CGSMessageType.guild, CGSMessageOP.leave_guild, null, callback);
    }

    public void changeGuildSettings(string requiredGS, string appType, CGSCallback callback)
    {
        // The required GS is sent as a string. These two keys are camelCase, while the other
        // requests use snake_case keys.
        Send(CGSMessageType.guild, CGSMessageOP.setup_guild, Fields("requiredGS", requiredGS, "appType", appType), callback);
    }

    #endregion
}
