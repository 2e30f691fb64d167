/*
 * Runs a device login through the Gluon client and reports the result through caller-supplied
 * delegates. AuthenticateDevice either resumes a stored session or signs in with login id and
 * password, and each server reply arrives at a private callback that updates the two state fields.
 * If the player or credential is missing, the flow creates a player, and the creation reply then
 * ends authentication. Failures outside the session-error group record loginError, mark the
 * connection Disconnecting and call GluonClient.Instance.Disconnect. OnDiscoWithDescription then
 * reports false to onAuthenticated if authentication was still in progress, and otherwise calls
 * onDisconnectedWithDescription. Nickname changes run separately and report through
 * onChangedNickname.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using zenmetor.Telbeto;
using zenmetor.Telbeto.Internal;

public class AuthenticatePlayerFlow
{
	/// <summary>
	/// success is true once m_state reaches Authenticated, and false when a session-group error is
	/// returned or a disconnect arrives while authenticationInProgress is still set.
	/// </summary>
	public delegate void OnAuthenticated(bool success);
	/// <summary>
	/// In this class suggestedNames is non-null only for a PLAYER_ALREADY_EXISTS failure; success
	/// and all other failures pass null.
	/// </summary>
	public delegate void OnChangedNickName(bool success, List<string> suggestedNames);
	public delegate void OnDisconnected(DisconnectReason dr);
	public delegate void OnDisconnectedWithDescription(DisconnectReason dr, string description);

	/// <summary>
	/// Holds one subscriber, replaced on every AuthenticateDevice call; each invocation is wrapped
	/// in try/catch and exceptions go to GluonClient.Instance.OnException instead of escaping into
	/// the reply handler.
	/// </summary>
	public OnAuthenticated onAuthenticated;
	public OnChangedNickName onChangedNickname;
	/// <summary>
	/// Receives a disconnect only when no authentication is in progress; otherwise the disconnect
	/// is reported as onAuthenticated(false).
	/// </summary>
	public OnDisconnectedWithDescription onDisconnectedWithDescription;

	/// <summary>
	/// Set by ChangeNickName and passed straight to GluonInternal.ChangeNickName; null is passed
	/// through as is.
	/// </summary>
	public float? timeout;

    /// <summary>
    /// Each field holds the most recent request returned by GluonInternal; this class only tests
    /// them for null to decide whether to log that the request was created.
    /// </summary>
    AuthenticatePlayerMessage authenticatePlayerMessage;
    AuthenticateSessionMessage authenticateSessionMessage;
    CreatePlayerMessage createPlayerMessage;
    ChangeNickNameMessage changeNickNameMessage;

    /// <summary>
    /// These two fields together decide IsAuthenticated, and every log line in this class prints
    /// both.
    /// </summary>
    public ConnectionState m_connection_state = ConnectionState.NotConnected;
    public AuthenticatePlayerFlowState m_state = AuthenticatePlayerFlowState.NotAuthenticated;

	/// <summary>
	/// Set by AuthenticateDevice and cleared on any success, on a session-group error, or by the
	/// disconnect callback; it decides which delegate a disconnect is reported to.
	/// </summary>
	private bool authenticationInProgress = false;
	/// <summary>
	/// Kept so that a successful nickname reply can copy this value into playerInfo.nickName; the
	/// response is not read for the name.
	/// </summary>
	private string _proposedName;

	public AuthenticatePlayerFlow()
	{
		// Assigns the client's connect and disconnect callbacks to this instance, so constructing
		// another flow replaces these handlers with the new instance's.
		GluonClient.Instance.OnConnected = OnConnected;
		GluonClient.Instance.OnDisconnectedWithDescription = OnDiscoWithDescription;
	}

    /// <summary>
    /// Both conditions are needed: an Authenticated m_state with a NotConnected connection, as left
    /// after OnDiscoWithDescription resets only the connection first, would otherwise count as
    /// signed in.
    /// </summary>
    public bool IsAuthenticated()
    {
        return (m_state == AuthenticatePlayerFlowState.Authenticated

            && (m_connection_state == ConnectionState.Connected || m_connection_state == ConnectionState.Disconnecting)
            );
    }

    /// <summary>
    /// _proposedName and onChangedNickname are shared fields, so a second call made before the
    /// first reply arrives causes the first reply to use the second call's name and callback.
    /// </summary>
    public void ChangeNickName(string currentName, string proposedName, OnChangedNickName onChange, float? timeout)
    {
        _proposedName = proposedName;
        this.onChangedNickname = onChange;
        this.timeout = timeout;

		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] ChangeNickName() started! ConnectionState: " + m_connection_state
		    + "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

        // The request is sent regardless of m_state or m_connection_state; currentName goes only
        // into the request.
        changeNickNameMessage = GluonInternal.ChangeNickName(currentName, proposedName, OnChangeNickName, timeout);
     

        if (changeNickNameMessage != null)
        {
			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] ChangeNickNameMessage Created!", LogLevel.LOG_LEVEL_DEBUG);
        }
    }

    /// <summary>
    /// Both states are changed before GluonClient.Instance.Disconnect, so IsAuthenticated is
    /// already false when the disconnect callback runs. If authentication is still in progress,
    /// onDisco is not called and onAuthenticated(false) is called instead.
    /// </summary>
    public void Disconnect(OnDisconnectedWithDescription onDisco)
    {
        onDisconnectedWithDescription = onDisco;
		m_connection_state = ConnectionState.Disconnecting;
		m_state = AuthenticatePlayerFlowState.NotAuthenticated;

		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Disconnect() called! ConnectionState: " + m_connection_state
			+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);
		GluonClient.Instance.Disconnect();
    }
        
	/// <summary>
	/// Acts only while m_connection_state is Connecting; any other state ignores the call. On
	/// success it always takes the login-id-and-password path, never the session path, and leaves
	/// authenticationInProgress unchanged.
	/// </summary>
	private void OnConnected(bool success)
	{
		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] OnConnected() called! ConnectionState: " + m_connection_state
			+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

		if (m_connection_state == ConnectionState.Connecting)
		{
			if (success)
			{
				m_connection_state = ConnectionState.Connected;
				m_state = AuthenticatePlayerFlowState.Authenticating;
 		        GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Now Authenticating! ConnectionState: " + m_connection_state
			        + "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

				authenticatePlayerMessage = GluonInternal.AuthenticatePlayer(Gluon.Instance.loginId, Gluon.Instance.password
					, Gluon.Instance.gameId, Gluon.Instance.platform, Gluon.Instance.store, OnAuthorized);

				if (authenticatePlayerMessage != null)
				{
					GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] AuthenticatePlayerMessage Created!", LogLevel.LOG_LEVEL_DEBUG);
				}
			}
			else
			{
                // A failed connect is turned into a disconnect, so the outcome reaches callers
                // through OnDiscoWithDescription.
                m_connection_state = ConnectionState.Disconnecting;
                m_state = AuthenticatePlayerFlowState.NotAuthenticated;
				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] OnConnected() failed! ConnectionState: " + m_connection_state
					+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);
				GluonClient.Instance.Disconnect();
			}
		}
	}

    /// <summary>
    /// Resets both states before choosing a delegate. Example: AuthenticatePlayer returns an
    /// unexpected error, loginError is set and Disconnect runs; authenticationInProgress is still
    /// true here, so onAuthenticated(false) is called and dr and description are not passed on.
    /// </summary>
    private void OnDiscoWithDescription(DisconnectReason dr, string description)
    {
		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] OnDiscoWithDescription() called with reason: " + dr + "\nDescription: " + description, LogLevel.LOG_LEVEL_DEBUG);
        m_connection_state = ConnectionState.NotConnected;
        m_state = AuthenticatePlayerFlowState.NotAuthenticated;
		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] ConnectionState: " + m_connection_state
			+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);
		if (authenticationInProgress)
		
		{
			authenticationInProgress = false;

			if (onAuthenticated != null)
			{
				try
				{
					onAuthenticated(false);
				}
				catch (Exception e)
				{
					// StackTrace(1, true) skips this handler's own frame; the exception's frames
					// come first and the caller frames are appended, giving one list from the
					// throw site outward.
					StackTrace outer = new StackTrace(1, true);
					List<StackFrame> frames = new StackTrace(e, true).GetFrames().ToList();
					frames.AddRange(outer.GetFrames().ToList());
					GluonClient.Instance.OnException(e, frames);
				}
			}
		}
		else
		{
        // Reached, for example, after Disconnect() on a player whose authentication had already
        // finished.
        if (onDisconnectedWithDescription != null)
        {
            onDisconnectedWithDescription(dr, description);
        }
    }
	}

	/// <summary>
	/// Handles the reply to the stored-session request started by AuthenticateDevice. On success
	/// the reply's zenmetorId, player id, nickname and session overwrite the values on
	/// Gluon.Instance.
	/// </summary>
	private void OnAuthorizedSession(AuthenticateSessionMessage asm)
	{
		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] OnAuthorized() called! ConnectionState: " + m_connection_state
			+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

		if (asm.response.status == GluonResponseStatus.SUCCESS)
		{
            Gluon.Instance.zenmetorId = asm.response.zenmetorId;
            Gluon.Instance.playerInfo.playerId = asm.response.playerInfo.playerId;
            Gluon.Instance.playerInfo.nickName = asm.response.playerInfo.nickName;
            Gluon.Instance.session = asm.response.session;

			// Only the player id is written to PlayerPrefs here; Save is not called on this path.
			PlayerPrefs.SetString("PlayerId", Gluon.Instance.playerInfo.playerId);

            // lastLoginType is compared as an exact string: "Facebook" gives FACEBOOK, "Email"
            // gives EMAIL, and anything else, including null or different casing, gives DEVICE.
            if (Gluon.Instance.lastLoginType == "Facebook")
            {
                Gluon.Instance.loginType = LoginType.FACEBOOK;
            }
            else if (Gluon.Instance.lastLoginType == "Email")
            {
                Gluon.Instance.loginType = LoginType.EMAIL;
            }
            else
            {
                Gluon.Instance.loginType = LoginType.DEVICE;
            }
			authenticationInProgress = false;
			
			m_state = AuthenticatePlayerFlowState.Authenticated;

			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] AuthenticateSession success! ConnectionState: " + m_connection_state
				+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

			if (onAuthenticated != null)
			{
				try
				{
					onAuthenticated(true);
				}
				catch (Exception e)
				{
					StackTrace outer = new StackTrace(1, true);
					List<StackFrame> frames = new StackTrace(e, true).GetFrames().ToList();
					frames.AddRange(outer.GetFrames().ToList());
					GluonClient.Instance.OnException(e, frames);
				}
			}
		}
		else
		{
			switch (asm.response.errorType)
			{
			case ErrorType.INVALID_SESSION:
			case ErrorType.SESSION_EXPIRED:
			case ErrorType.AUTHENTICATION_FAILURE:
			case ErrorType.GLUID_DISABLED:
				// This group does not disconnect. The connection stays usable for a retry, and
				// authenticationInProgress is cleared because failure is reported directly here.
				authenticationInProgress = false;
				m_state = AuthenticatePlayerFlowState.NotAuthenticated;

				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Session Invalid/Expired! ConnectionState: " + m_connection_state
					+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

				// Only the stored PlayerPrefs key is removed; this method leaves
				// Gluon.Instance.session unchanged.
				if (PlayerPrefs.HasKey("Session"))
				{
					PlayerPrefs.DeleteKey("Session");
				}
				// Save runs whether or not the key existed.
				PlayerPrefs.Save();

                // Every error type in this group is stored as INVALID_SESSION, so callers cannot
                // tell them apart. For example, an expired session and a disabled zenmetorId both read
                // as INVALID_SESSION.
                Gluon.Instance.loginError = ErrorType.INVALID_SESSION;
                Gluon.Instance.loginErrorDescription = "The Session has either expired or is invalid.";

				if (onAuthenticated != null)
				{
					try
					{
						onAuthenticated(false);
					}
					catch (Exception e)
					{
						StackTrace outer = new StackTrace(1, true);
						List<StackFrame> frames = new StackTrace(e, true).GetFrames().ToList();
						frames.AddRange(outer.GetFrames().ToList());
						GluonClient.Instance.OnException(e, frames);
					}
				}
				break;

			// loginError and its description are set before Disconnect, so they are already in
			// place whenever the disconnect callback reports failure through
			// onAuthenticated(false).
			default:
				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Unexpected error response in OnAuthorizedSession! Errortype: "
					+ asm.response.errorType, LogLevel.LOG_LEVEL_ERROR);
				
				m_state = AuthenticatePlayerFlowState.NotAuthenticated;
                m_connection_state = ConnectionState.Disconnecting;
				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] ConnectionState: " + m_connection_state
					+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);
                Gluon.Instance.loginError = asm.response.errorType;
                Gluon.Instance.loginErrorDescription = "OnAuthorizedSession error: " + asm.response.description;
				GluonClient.Instance.Disconnect();
				break;
			}
		}
	}

    /// <summary>
    /// Handles the login-id-and-password reply from both AuthenticateDevice and OnConnected. Unlike
    /// the session reply, success stores no session or zenmetorId and always sets loginType to
    /// DEVICE.
    /// </summary>
    private void OnAuthorized(AuthenticatePlayerMessage apm)
    {
		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] OnAuthorized() called! ConnectionState: " + m_connection_state
			+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

        if (apm.response.status == GluonResponseStatus.SUCCESS)
		{
			Gluon.Instance.playerInfo.playerId = apm.response.playerInfo.playerId;
			Gluon.Instance.playerInfo.nickName = apm.response.playerInfo.nickName;
            Gluon.Instance.loginType = LoginType.DEVICE;

            PlayerPrefs.SetString("PlayerId", Gluon.Instance.playerInfo.playerId);
			authenticationInProgress = false;
			
			m_state = AuthenticatePlayerFlowState.Authenticated;

			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] AuthenticatePlayer success! ConnectionState: " + m_connection_state
				+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

			if (onAuthenticated != null)
			{
				try
				{
					onAuthenticated(true);
				}
				catch (Exception e)
				{
					StackTrace outer = new StackTrace(1, true);
					List<StackFrame> frames = new StackTrace(e, true).GetFrames().ToList();
					frames.AddRange(outer.GetFrames().ToList());
					GluonClient.Instance.OnException(e, frames);
				}
			}
		}
		else
		{
            switch (apm.response.errorType)
			{
			// Either error starts account creation with the same credentials;
			// authenticationInProgress stays true, so OnCreated or a disconnect completes the
			// flow.
			case ErrorType.PLAYER_NOT_FOUND:
			case ErrorType.CREDENTIAL_NOT_FOUND:
                
				m_state = AuthenticatePlayerFlowState.AccountCreating;

				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Player/Credential not found! Creating player. ConnectionState: " + m_connection_state
					+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

				createPlayerMessage = GluonInternal.CreatePlayer(Gluon.Instance.loginId, Gluon.Instance.password
					, Gluon.Instance.gameId, Gluon.Instance.platform, Gluon.Instance.store, OnCreated);

				if (createPlayerMessage != null)
				{
					GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] CreatePlayerMessage Created!", LogLevel.LOG_LEVEL_DEBUG);
				}
				break;

			default:
				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Unexpected error response in OnAuthorized! Errortype: "
					+ apm.response.errorType, LogLevel.LOG_LEVEL_ERROR);
				
				m_state = AuthenticatePlayerFlowState.NotAuthenticated;
                m_connection_state = ConnectionState.Disconnecting;
				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] ConnectionState: " + m_connection_state
					+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);
                Gluon.Instance.loginError = apm.response.errorType;
                Gluon.Instance.loginErrorDescription = "AuthenticatePlayer error: " + apm.response.description;
				GluonClient.Instance.Disconnect();
				break;
			}
		}
	}

    /// <summary>
    /// Ends the creation step started by OnAuthorized. Success mirrors OnAuthorized's success path,
    /// and any failure, whatever its error type, records loginError and disconnects; that failure
    /// is logged at debug level only.
    /// </summary>
    private void OnCreated(CreatePlayerMessage cpm)
    {
		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] OnCreated() called! ConnectionState: " + m_connection_state
			+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

		if (cpm.response.status == GluonResponseStatus.SUCCESS)
		{
			Gluon.Instance.playerInfo.playerId = cpm.response.playerInfo.playerId;
			Gluon.Instance.playerInfo.nickName = cpm.response.playerInfo.nickName;
            Gluon.Instance.loginType = LoginType.DEVICE;

            PlayerPrefs.SetString("PlayerId", Gluon.Instance.playerInfo.playerId);
			authenticationInProgress = false;

			m_state = AuthenticatePlayerFlowState.Authenticated;

			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] CreatePlayerResponse success! ConnectionState: " + m_connection_state
				+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

			if (onAuthenticated != null)
			{
				try
				{
					onAuthenticated(true);
				}
				catch (Exception e)
				{
					StackTrace outer = new StackTrace(1, true);
					List<StackFrame> frames = new StackTrace(e, true).GetFrames().ToList();
					frames.AddRange(outer.GetFrames().ToList());
					GluonClient.Instance.OnException(e, frames);
				}
			}
		}
		else
		{
			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Unexpected error response in OnCreated! ErrorType: "
				+ cpm.response.errorType, LogLevel.LOG_LEVEL_DEBUG);
			
			m_state = AuthenticatePlayerFlowState.NotAuthenticated;
            m_connection_state = ConnectionState.Disconnecting;
			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Unexpected error response in OnCreated! ConnectionState: " + m_connection_state
				+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);
            Gluon.Instance.loginError = cpm.response.errorType;
            Gluon.Instance.loginErrorDescription = "CreatePlayer error: " + cpm.response.description;
			GluonClient.Instance.Disconnect();
		}
	}

    /// <summary>
    /// Has three outcomes: success updates the local nickname and passes (true, null);
    /// PLAYER_ALREADY_EXISTS passes (false, suggestedNames); any other error logs the type,
    /// description and action as a warning and passes (false, null). m_state and the connection are
    /// not changed.
    /// </summary>
    private void OnChangeNickName(ChangeNickNameMessage message)
    {
		GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] OnChangeNickname called! ConnectionState: " + m_connection_state
			+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

        ChangeNickNameResponse r = message.response;

        if (r.status == GluonResponseStatus.SUCCESS)
        {
            Gluon.Instance.playerInfo.nickName = _proposedName;

			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] OnChangeNickname success! ConnectionState: " + m_connection_state
				+ "\n" + "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

            if (onChangedNickname != null)
            {
                try{
                    onChangedNickname(true, null);
                }
                catch(Exception e){
                    StackTrace outer = new StackTrace(1, true);
                    List<StackFrame> frames = new StackTrace(e, true).GetFrames().ToList();
                    frames.AddRange(outer.GetFrames().ToList());
                    GluonClient.Instance.OnException(e, frames);
                }
            }

        }
        else if (r.errorType == ErrorType.PLAYER_ALREADY_EXISTS)
        {
			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] ChangeNickName failed with PLAYER_ALREADY_EXISTS. We'll provide suggestedNames to developer callback.", LogLevel.LOG_LEVEL_DEBUG);

            if (onChangedNickname != null)
            {
                try{
                    onChangedNickname(false, message.response.suggestedNames);
                }
                catch(Exception e){
                    StackTrace outer = new StackTrace(1, true);
                    List<StackFrame> frames = new StackTrace(e, true).GetFrames().ToList();
                    frames.AddRange(outer.GetFrames().ToList());
                    GluonClient.Instance.OnException(e, frames);
                }
            }
        }
        else
        {
			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] ChangeNickName failed!", LogLevel.LOG_LEVEL_DEBUG);
			GluonClient.Instance.LogMessage("Error Type: " + r.errorType
				+ "\nDescription: " + r.description
				+ "\nAction: " + r.action, LogLevel.LOG_LEVEL_WARN);

            if (onChangedNickname != null)
            {
                try{
                    onChangedNickname(false, null);
                }
                catch(Exception e){
                    StackTrace outer = new StackTrace(1, true);
                    List<StackFrame> frames = new StackTrace(e, true).GetFrames().ToList();
                    frames.AddRange(outer.GetFrames().ToList());
                    GluonClient.Instance.OnException(e, frames);
                }
            }
        }
    }

    /// <summary>
    /// Sets Connected directly without waiting for OnConnected, so the Connecting branch there
    /// plays no part in this path. A non-empty Gluon.Instance.session selects AuthenticateSession;
    /// null or "" selects AuthenticatePlayer. It always returns AUTHENTICATING, and the real result
    /// arrives later through onAuth.
    /// </summary>
    public AuthenticationState AuthenticateDevice(OnAuthenticated onAuth)
    {
        onAuthenticated = onAuth;
		authenticationInProgress = true;
        m_connection_state = ConnectionState.Connected;
        m_state = AuthenticatePlayerFlowState.Authenticating;
		if (!string.IsNullOrEmpty(Gluon.Instance.session))
        {
			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Now authenticating device via SessionId! ConnectionState: " + m_connection_state
				+ "\n"
				+ "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

			authenticateSessionMessage = GluonInternal.AuthenticateSession(Gluon.Instance.loginId
                , Gluon.Instance.session, Gluon.Instance.gameId, OnAuthorizedSession);
            
	        if (authenticateSessionMessage != null)
	        {
				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] AuthenticateSessionMessage Created!", LogLevel.LOG_LEVEL_DEBUG);
	        }
		}
        else
        {
			GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] Now authenticating device! ConnectionState: " + m_connection_state
				+ "\n"
				+ "[AuthenticatePlayerFlow] AuthenticatePlayerFlowState: " + m_state, LogLevel.LOG_LEVEL_DEBUG);

			authenticatePlayerMessage = GluonInternal.AuthenticatePlayer(Gluon.Instance.loginId, Gluon.Instance.password
				, Gluon.Instance.gameId, Gluon.Instance.platform, Gluon.Instance.store, OnAuthorized);

	        if (authenticatePlayerMessage != null)
	        {
				GluonClient.Instance.LogMessage("[AuthenticatePlayerFlow] AuthenticatePlayerMessage Created!", LogLevel.LOG_LEVEL_DEBUG);
	        }
		}
        return AuthenticationState.AUTHENTICATING;
    }

    #region States
    /// <summary>
    /// AccountCreating is held while the CreatePlayer request started by OnAuthorized is
    /// outstanding, and IsAuthenticated treats it like any other non-Authenticated value.
    /// </summary>
    public enum AuthenticatePlayerFlowState
    {
        NotAuthenticated,
        Authenticating,
        Authenticated,
        AccountNotExist,
        AccountCreating,
		Disconnecting,
		Error

    }

    /// <summary>
    /// Connecting is the only value in which OnConnected acts, and Disconnecting is set just before
    /// every GluonClient.Instance.Disconnect call in this class.
    /// </summary>
    public enum ConnectionState
    {
        NotConnected,
        Connecting,
        Connected,
        Disconnecting,
		Error
    }
    #endregion

}
