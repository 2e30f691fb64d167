/*
 * Signs the player in to the backend with Facebook credentials in one of three modes: plain
 * authentication, registering a new account, or associating Facebook with an additional player.
 * Each public entry point stores the caller's delegate. If the Facebook wrapper already reports
 * COMPLETE, it connects straight away; otherwise it calls facebook.Login with OnFacebookLoggedIn,
 * which uses the registering and associating flags to choose a connect callback. That connect
 * callback sends the matching backend request. Its response handler copies ids and session into
 * Telbeto.Instance and PlayerPrefs, then reports true or false through
 * TriggerCallersFBLoginDelegate. The flow shares the flags, the single delegate slot and the
 * Telbeto.Instance singleton across all of these calls.
 */
using System;
using System.Diagnostics;
using System.Linq;
using zenmetor.Telbeto;
using zenmetor.Telbeto.Internal;
using UnityEngine;

/*
    * LoginFacebookFlow.cs
    * 
    * Facebook Login Flow, manages the flow of: login to Facebook, call Authenticate to
    * Telbeto to get the Zenmetor Id, etc.
    */
public class LoginFacebookFlow
{
    /// <summary>
    /// Single slot that each public entry point overwrites, so only the most recent caller hears
    /// the result; TriggerCallersFBLoginDelegate reads it only when a flow finishes, not when the
    /// flow starts.
    /// </summary>
    public OnFacebookLoginCompleteDelegate onFacebookLoginComplete;
    public float? timeout;

    /// <summary>
    /// Set only by RegisterFacebookPlayer and consumed by OnFacebookLoggedIn; when Facebook is
    /// already logged in RegisterFacebookPlayer clears it itself.
    /// </summary>
    bool registering; /* Are we trying to register a new account? */
    /// <summary>
    /// Checked after registering, so if both flags are set the register path wins and associating
    /// stays set until the next LoginFacebookPlayer.
    /// </summary>
    bool associating; /* Are we trying to associate to an existing account? */

    /// <summary>
    /// The flow reads status, id, name and auth from this wrapper at several points; auth and id
    /// are read again at connect time rather than kept from the moment of login.
    /// </summary>
    FacebookWrapper facebook;

    /// <summary>
    /// Captures the shared wrapper once; a wrapper swapped on Telbeto.Instance later is not picked
    /// up by this flow.
    /// </summary>
    public LoginFacebookFlow()
    {
        facebook = Telbeto.Instance.facebookWrapper;
    }

    public string GetFacebookName()
    {
        // Reads the name straight from the wrapper, not from Telbeto.Instance.facebookName or
        // PlayerPrefs, so it reflects the wrapper even before any flow has finished.
        TelbetoClient.Instance.LogMessage("[FacebookFlow] Getting Facebook Name: " + facebook.name, LogLevel.LOG_LEVEL_DEBUG);
        return facebook.name;
    }
     
    /// <summary>
    /// Returns false without touching the wrapper unless it is COMPLETE or NOT_STARTED, so a login still
    /// in progress is not interrupted.
    /// </summary>
    public bool FacebookLogout()
    {
        if (facebook.status == FacebookStatus.COMPLETE || facebook.status == FacebookStatus.NOT_STARTED)
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Logging out of Facebook", LogLevel.LOG_LEVEL_DEBUG);
            facebook.Logout();
            return true;
        }
        
        TelbetoClient.Instance.LogMessage("[FacebookFlow] FacebookLogout failed! facebook.status NOT complete or an error occurred.", LogLevel.LOG_LEVEL_DEBUG);
        return false;
    }

    #region First Login with Facebook Dance

    /// <summary>
    /// Receives true only after a backend response succeeded; it receives false on a failed
    /// Facebook login, a failed connect, or a backend error response.
    /// </summary>
    public delegate void OnFacebookLoginCompleteDelegate(bool success);

    /// <summary>
    /// Does nothing when no delegate is set; an exception thrown by the caller's callback is caught
    /// and reported here instead of unwinding into the response handler that called it.
    /// </summary>
    void TriggerCallersFBLoginDelegate(bool success)
    {
        if (onFacebookLoginComplete != null)
        {
            try
            {
                onFacebookLoginComplete(success);
            }
            catch (Exception ex)
            {
                // Reporting stack frame of error, since we are calling back from another script
                // Reporting stack of original call, and ensure we know the stack from the callback. (May seem redundant)
                StackTrace oldST = new StackTrace(1, true); // Original call

                StackTrace st = new StackTrace(ex, true);   // The Exception
                
                // The exception's own frames come first, followed by the frames of the call path
                // into this method (the skip count of 1 leaves out this method's frame), so one
                // report shows both where the callback failed and which handler invoked it.
                var frames = st.GetFrames().ToList();
                frames.AddRange(oldST.GetFrames().ToList());

                TelbetoClient.Instance.OnException(ex, frames);
            }
        }
    }

    /// <summary>
    /// Passed to facebook.Login by all three entry points. On success it mirrors the wrapper's id
    /// and name, persists them, and then picks exactly one connect callback. On failure no backend
    /// call is made and the caller is told false.
    /// </summary>
    public void OnFacebookLoggedIn(bool success)
    {   
        TelbetoClient.Instance.LogMessage("[FacebookFlow] OnFacebookLoggedIn callback called! Success = " + success, LogLevel.LOG_LEVEL_DEBUG);

        if (success)
        {
            // Telbeto.Instance is filled before persisting; the connect callbacks below read auth
            // and id from the wrapper itself, not from these copies.
            Telbeto.Instance.facebookId = facebook.id;
            Telbeto.Instance.facebookName = facebook.name;

            TelbetoClient.Instance.LogMessage("[FacebookFlow] Connecting to Edge with FB" +
                "\n[FacebookFlow] player name: " + Telbeto.Instance.playerInfo.playerId +
                "\n[FacebookFlow] auth: " + facebook.auth + 
                "\n[FacebookFlow] id: " + Telbeto.Instance.facebookId +
                "\n[FacebookFlow] name: " + Telbeto.Instance.facebookName +
                "\n[FacebookFlow] gameid: " + Telbeto.Instance.gameId, LogLevel.LOG_LEVEL_DEBUG);

            // An empty id removes both stored keys instead of saving an empty value, and the
            // choice rests on the id alone; for example, id "" with name "Ann" still deletes
            // FacebookName.
            if (string.IsNullOrEmpty(Telbeto.Instance.facebookId))
            {
                if (PlayerPrefs.HasKey("FacebookId"))
                {
                    PlayerPrefs.DeleteKey("FacebookId");
                }
                if (PlayerPrefs.HasKey("FacebookName"))
                {
                    PlayerPrefs.DeleteKey("FacebookName");
                }
            }
            else
            {
                PlayerPrefs.SetString("FacebookId", Telbeto.Instance.facebookId);
                PlayerPrefs.SetString("FacebookName", Telbeto.Instance.facebookName);
            }
            PlayerPrefs.Save();

            // registering is tested before associating, and only the flag that matched is cleared
            // here.
            if (registering)
            {
                registering = false;

                TelbetoClient.Instance.LogMessage("[FacebookFlow] Registering Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);

                TelbetoImpl.Instance.Connect(OnConnectRegisterFacebook);
            }
            else if (associating)
            {
                associating = false;

                TelbetoClient.Instance.LogMessage("[FacebookFlow] Associating Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);

                TelbetoImpl.Instance.Connect(OnConnectAssociateFacebook);
            }
            else 
            {
                // With neither flag set, the flow falls through to plain authentication, which is
                // what LoginFacebookPlayer relies on after it resets both flags.
                TelbetoClient.Instance.LogMessage("[FacebookFlow] Authenticating Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);

                TelbetoImpl.Instance.Connect(OnConnectAuthenticateFacebook);
            }
        }
        else
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] OnFacebookLoggedIn Failed!", LogLevel.LOG_LEVEL_DEBUG);
            // The flags are left as they were on this failure path; LoginFacebookPlayer resets
            // both, while the other two entry points each set only their own.
            TriggerCallersFBLoginDelegate(false);
        }
    }

	/// <summary>
	/// Success copies the backend's ids and session into Telbeto.Instance and PlayerPrefs before
	/// the caller is told, so the callback can read them.
	/// </summary>
	void OnAuthenticated(AuthenticateFacebookPlayerMessage afpm)
	{
		TelbetoClient.Instance.LogMessage("[FacebookFlow] OnAuthenticated called!", LogLevel.LOG_LEVEL_INFO, TelbetoClient.LOGTARGET_DEBUGLEVEL);
		
		if (afpm.succeeded)
		{
			TelbetoClient.Instance.LogMessage("[FacebookFlow] Authenticate Facebook Successful!", LogLevel.LOG_LEVEL_INFO, TelbetoClient.LOGTARGET_DEBUGLEVEL);
		
            // These values replace whatever an earlier login left in Telbeto.Instance, including
            // loginId, so the backend's loginId becomes the one used from now on.
            Telbeto.Instance.zenmetorId = afpm.response.zenmetorId;
		    Telbeto.Instance.loginId = afpm.response.loginId;
		    Telbeto.Instance.session = afpm.response.session;
			Telbeto.Instance.playerInfo.playerId = afpm.response.playerInfo.playerId;
			Telbeto.Instance.playerInfo.nickName = afpm.response.playerInfo.nickName;
			Telbeto.Instance.loginType = LoginType.FACEBOOK;
			
			// GluonLoginId written here is what LoginFacebookPlayer reads back as its second
			// loginId fallback on a later run when memory is empty.
			PlayerPrefs.SetString("LastLoginType", "Facebook");
			PlayerPrefs.SetString("PlayerId", Telbeto.Instance.playerInfo.playerId);
		    PlayerPrefs.SetString("GluonLoginId", Telbeto.Instance.loginId);
			
			// An empty session deletes the stored key, so a session saved by an earlier login does
			// not remain next to the new ids.
			if (string.IsNullOrEmpty(afpm.response.session))
			{
				if (PlayerPrefs.HasKey("Session"))
				{
					PlayerPrefs.DeleteKey("Session");
				}
			}
			else
			{
				PlayerPrefs.SetString("Session", afpm.response.session);
			}
			
			// Saved before the callback, so the caller sees persisted values even if its callback
			// throws.
			PlayerPrefs.Save();

		    TriggerCallersFBLoginDelegate(true);
		}
		else
		{
			TelbetoClient.Instance.LogMessage("[FacebookFlow] OnAuthenticated Failed!", LogLevel.LOG_LEVEL_INFO, TelbetoClient.LOGTARGET_DEBUGLEVEL);
			TelbetoClient.Instance.LogMessage("[FacebookFlow] Error Type: " + afpm.response.errorType + 
				"\n" + "Description: " + afpm.response.description, LogLevel.LOG_LEVEL_INFO, TelbetoClient.LOGTARGET_DEBUGLEVEL);
			
			// On failure only the error fields change; ids and PlayerPrefs from any earlier login
			// are left untouched.
			Telbeto.Instance.loginError = afpm.response.errorType;
			Telbeto.Instance.loginErrorDescription = "AuthenticateFacebookPlayer error: " + afpm.response.description;

		    TriggerCallersFBLoginDelegate(false);
		}
	}

    /// <summary>
    /// Connect callback for the authenticate path, chosen by OnFacebookLoggedIn or directly by
    /// LoginFacebookPlayer when Facebook is already COMPLETE.
    /// </summary>
    void OnConnectAuthenticateFacebook(bool success)
    {
        if (success)
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Connect success, now Authenticate FB player...", LogLevel.LOG_LEVEL_DEBUG);

            // Sends the loginId resolved by LoginFacebookPlayer plus the wrapper's auth and id,
            // together with game, platform and store; the reply goes to OnAuthenticated.
            TelbetoInternal.AuthenticateFacebookPlayer(Telbeto.Instance.loginId, facebook.auth,
                facebook.id, "millardfilmore", Telbeto.Instance.gameId, Telbeto.Instance.platform, Telbeto.Instance.store,
                OnAuthenticated, null);
        }
        else
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Connect failed!", LogLevel.LOG_LEVEL_DEBUG);
            // SEND_ERROR is recorded only when no error is already stored, so an error recorded
            // earlier keeps its type and description.
            if (Telbeto.Instance.loginError == ErrorType.NO_ERROR)
            {
                Telbeto.Instance.loginError = ErrorType.SEND_ERROR;
                Telbeto.Instance.loginErrorDescription = "Connection failed prior to Facebook auth";
            }
			
			TriggerCallersFBLoginDelegate(false);
        }
    }
	
    /// <summary>
    /// Resets registering and associating, so a pending flag from an earlier call cannot
    /// redirect OnFacebookLoggedIn.
    /// </summary>
    public void LoginFacebookPlayer(OnFacebookLoginCompleteDelegate oFA)
    {
        registering = false;
        associating = false;
        // The delegate is replaced after the flags are reset, so a result from a flow started
        // earlier is reported to this caller.
        onFacebookLoginComplete = oFA;
        
		TelbetoClient.Instance.LogMessage("[FacebookFlow] Callbacks set, now attempting to login to Facebook...", LogLevel.LOG_LEVEL_DEBUG);

        // Login id fallback order: value in memory, then the saved GluonLoginId, then the
        // device identifier; an empty result is only logged and the flow continues.
        if (string.IsNullOrEmpty(Telbeto.Instance.loginId))
        {
            Telbeto.Instance.loginId = PlayerPrefs.GetString("GluonLoginId");
        }
        if (string.IsNullOrEmpty(Telbeto.Instance.loginId))
        {
            Telbeto.Instance.loginId = SystemInfo.deviceUniqueIdentifier;
        }
        if (string.IsNullOrEmpty(Telbeto.Instance.loginId))
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Somehow we were unable to set the device id", LogLevel.LOG_LEVEL_WARN);
        }

        // When Facebook is already COMPLETE, facebook.Login is skipped and OnFacebookLoggedIn
        // never runs, so its mirroring and persisting steps are repeated inline before connecting.
        if (facebook.status == FacebookStatus.COMPLETE)
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Already Logged In! Moving on to authenticating...", LogLevel.LOG_LEVEL_DEBUG);

            Telbeto.Instance.facebookId = facebook.id;
            Telbeto.Instance.facebookName = facebook.name;

            TelbetoClient.Instance.LogMessage("[FacebookFlow] Connecting to Edge with FB" +
                                            "\n[FacebookFlow] player name: " + Telbeto.Instance.playerInfo.playerId +
                                            "\n[FacebookFlow] auth: " + facebook.auth +
                                            "\n[FacebookFlow] id: " + Telbeto.Instance.facebookId +
                                            "\n[FacebookFlow] name: " + Telbeto.Instance.facebookName +
                                            "\n[FacebookFlow] gameid: " + Telbeto.Instance.gameId, LogLevel.LOG_LEVEL_DEBUG);

            if (string.IsNullOrEmpty(Telbeto.Instance.facebookId))
            {
                if (PlayerPrefs.HasKey("FacebookId"))
                {
                    PlayerPrefs.DeleteKey("FacebookId");
                }
                if (PlayerPrefs.HasKey("FacebookName"))
                {
                    PlayerPrefs.DeleteKey("FacebookName");
                }
            }
            else
            {
                PlayerPrefs.SetString("FacebookId", Telbeto.Instance.facebookId);
                PlayerPrefs.SetString("FacebookName", Telbeto.Instance.facebookName);
            }
            // Persisting happens before Connect, so the stored Facebook id reflects the wrapper
            // even if the backend step later fails.
            PlayerPrefs.Save();

            TelbetoClient.Instance.LogMessage("[FacebookFlow] Authenticating with Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);

            TelbetoImpl.Instance.Connect(OnConnectAuthenticateFacebook);
        }
        else
        {
            // Any status other than COMPLETE, including NOT_STARTED, starts a Facebook login whose
            // result arrives in OnFacebookLoggedIn.
            if (facebook != null)
            {
                TelbetoClient.Instance.LogMessage("[FacebookFlow] Calling facebook.Login() using OnFacebookLoggedIn callback.", LogLevel.LOG_LEVEL_DEBUG);
                facebook.Login(OnFacebookLoggedIn);
            }
        }
    }

    /// <summary>
    /// Handles the register reply the same way OnAuthenticated handles its reply: on success it
    /// copies ids and session into Telbeto.Instance and PlayerPrefs and reports true; on failure it
    /// stores the error with its own prefix and reports false.
    /// </summary>
    void OnRegistered(RegisterFacebookPlayerMessage rfpm)
    {
        TelbetoClient.Instance.LogMessage("[FacebookFlow] OnRegistered called!", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);
        
        if (rfpm.succeeded)
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Register Facebook Successful!", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);

            Telbeto.Instance.zenmetorId = rfpm.response.zenmetorId;
            Telbeto.Instance.loginId = rfpm.response.loginId;
            Telbeto.Instance.session = rfpm.response.session;
            Telbeto.Instance.playerInfo.playerId = rfpm.response.playerInfo.playerId;
            Telbeto.Instance.playerInfo.nickName = rfpm.response.playerInfo.nickName;
            Telbeto.Instance.loginType = LoginType.FACEBOOK;

            PlayerPrefs.SetString("LastLoginType", "Facebook");
            PlayerPrefs.SetString("PlayerId", Telbeto.Instance.playerInfo.playerId);
            // Storing the new loginId lets a later LoginFacebookPlayer authenticate with the
            // account created here.
            PlayerPrefs.SetString("GluonLoginId", Telbeto.Instance.loginId);

            if (string.IsNullOrEmpty(rfpm.response.session))
            {
                if (PlayerPrefs.HasKey("Session"))
                {
                    PlayerPrefs.DeleteKey("Session");
                }
            }
            else
            {
                PlayerPrefs.SetString("Session", rfpm.response.session);
            }
            
            PlayerPrefs.Save();
            
            TriggerCallersFBLoginDelegate(true);
        }
        else
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] OnRegistered Failed!", LogLevel.LOG_LEVEL_DEBUG);
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Error Type: " + rfpm.response.errorType +
                "\n" + "Description: " + rfpm.response.description, LogLevel.LOG_LEVEL_DEBUG);

            Telbeto.Instance.loginError = rfpm.response.errorType;
            Telbeto.Instance.loginErrorDescription = "RegisterFacebookPlayer error: " + rfpm.response.description;

            TriggerCallersFBLoginDelegate(false);
        }
    }

    /// <summary>
    /// Connect callback for the register path; on failure it records the same error as the other
    /// connect callbacks.
    /// </summary>
    void OnConnectRegisterFacebook(bool success)
    {
        if (success)
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Connect success, now Register FB player...", LogLevel.LOG_LEVEL_DEBUG);

            // Unlike the authenticate and associate requests, this one passes no platform or
            // store.
            TelbetoInternal.RegisterFacebookPlayer(Telbeto.Instance.loginId, facebook.auth,
                facebook.id, "millardfilmore", Telbeto.Instance.gameId, OnRegistered, null);
        }
        else
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Connect failed!", LogLevel.LOG_LEVEL_DEBUG);
            if (Telbeto.Instance.loginError == ErrorType.NO_ERROR)
            {
                Telbeto.Instance.loginError = ErrorType.SEND_ERROR;
                Telbeto.Instance.loginErrorDescription = "Connection failed prior to Facebook auth";
            }
            
            TriggerCallersFBLoginDelegate(false);
        }
    }

    /// <summary>
    /// Unlike LoginFacebookPlayer, this does not fill in loginId from PlayerPrefs or the device, so
    /// it uses whatever is already in Telbeto.Instance.
    /// </summary>
    public void RegisterFacebookPlayer(OnFacebookLoginCompleteDelegate oFA) 
    {
        // Set before the status check; the COMPLETE branch clears it again, and otherwise
        // OnFacebookLoggedIn clears it after a successful login.
        registering = true;
        onFacebookLoginComplete = oFA;
        
        TelbetoClient.Instance.LogMessage("[FacebookFlow] Callbacks set, now attempting to login to Facebook...", LogLevel.LOG_LEVEL_DEBUG);

        // When already logged in to Facebook the registering flag is cleared here, since
        // OnFacebookLoggedIn will not run to consume it.
        if (facebook.status == FacebookStatus.COMPLETE)
        {
            registering = false;
            Telbeto.Instance.facebookId = facebook.id;
            Telbeto.Instance.facebookName = facebook.name;

            TelbetoClient.Instance.LogMessage("[FacebookFlow] Already signed in to Facebook, ready to auth with:" +
                "\n[FacebookFlow] player name: " + Telbeto.Instance.playerInfo.playerId +
                "\n[FacebookFlow] auth: " + facebook.auth + 
                "\n[FacebookFlow] id: " + Telbeto.Instance.facebookId +
                "\n[FacebookFlow] name: " + Telbeto.Instance.facebookName +
                "\n[FacebookFlow] gameid: " + Telbeto.Instance.gameId, LogLevel.LOG_LEVEL_DEBUG);

            if (string.IsNullOrEmpty(Telbeto.Instance.facebookId))
            {
                if (PlayerPrefs.HasKey("FacebookId"))
                {
                    PlayerPrefs.DeleteKey("FacebookId");
                }
                if (PlayerPrefs.HasKey("FacebookName"))
                {
                    PlayerPrefs.DeleteKey("FacebookName");
                }
            }
            else
            {
                PlayerPrefs.SetString("FacebookId", Telbeto.Instance.facebookId);
                PlayerPrefs.SetString("FacebookName", Telbeto.Instance.facebookName);
            }
            PlayerPrefs.Save();

            TelbetoClient.Instance.LogMessage("[FacebookFlow] Registering with Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);

            // Goes straight to the register connect callback without consulting the flags.
            TelbetoImpl.Instance.Connect(OnConnectRegisterFacebook);
        }
        else
        {
            if (facebook != null)
            {
                TelbetoClient.Instance.LogMessage("[FacebookFlow] Calling facebook.Login() using OnFacebookLoggedIn callback.", LogLevel.LOG_LEVEL_DEBUG);
                // The registering flag set above is what routes the later OnFacebookLoggedIn call
                // to OnConnectRegisterFacebook.
                facebook.Login(OnFacebookLoggedIn);
            }
        }
    }

    /**
     * Facebook Associate To Player Steps
     *
     */

    void OnAssociated(AssociateFacebookToAdditionalPlayerMessage afpm)
    {
        // On success it overwrites loginId, session and player fields with the associated
        // account's values, so later logins act as that player.
        TelbetoClient.Instance.LogMessage("[FacebookFlow] OnAssociated called!", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);
        
        if (afpm.succeeded)
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Associate Facebook Successful!", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);

			Telbeto.Instance.zenmetorId = afpm.response.zenmetorId;
            Telbeto.Instance.session = afpm.response.session;
			Telbeto.Instance.playerInfo.playerId = afpm.response.playerInfo.playerId;
			Telbeto.Instance.playerInfo.nickName = afpm.response.playerInfo.nickName;
            Telbeto.Instance.loginId = afpm.response.loginId;
            Telbeto.Instance.loginType = LoginType.FACEBOOK;
            
			PlayerPrefs.SetString("LastLoginType", "Facebook");
			PlayerPrefs.SetString("PlayerId", Telbeto.Instance.playerInfo.playerId);
            PlayerPrefs.SetString("GluonLoginId", Telbeto.Instance.loginId);
                        
			if (string.IsNullOrEmpty(afpm.response.session))
			{
				if (PlayerPrefs.HasKey("Session"))
				{
					PlayerPrefs.DeleteKey("Session");
				}
			}
			else
			{
				PlayerPrefs.SetString("Session", afpm.response.session);
			}
						
			PlayerPrefs.Save();

            // Like the other success paths, persistence completes before the caller is told.
            TriggerCallersFBLoginDelegate(true);
		}
		else
		{
			TelbetoClient.Instance.LogMessage("[FacebookFlow] OnAssociated Failed!", LogLevel.LOG_LEVEL_DEBUG);
			TelbetoClient.Instance.LogMessage("[FacebookFlow] Error Type: " + afpm.response.errorType + 
				"\n" + "Description: " + afpm.response.description, LogLevel.LOG_LEVEL_DEBUG);
			
			Telbeto.Instance.loginError = afpm.response.errorType;
			// The error description prefix tells this failure apart from the authenticate and
			// register failures that share loginErrorDescription.
			Telbeto.Instance.loginErrorDescription = "AssociateFacebookToAdditionalPlayer error: " + afpm.response.description;

            TriggerCallersFBLoginDelegate(false);
		}
	}

    /// <summary>
    /// Connect callback for the associate path; it sends the same argument set as the authenticate
    /// request and routes the reply to OnAssociated.
    /// </summary>
    void OnConnectAssociateFacebook(bool success)
    {
        if (success)
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Connect success, now Associate FB player...", LogLevel.LOG_LEVEL_DEBUG);

            TelbetoInternal.AssociateFacebookToAdditionalPlayer(Telbeto.Instance.loginId, facebook.auth,
                facebook.id, "millardfilmore", Telbeto.Instance.gameId, Telbeto.Instance.platform, Telbeto.Instance.store,
                OnAssociated, null);
        }
        else
        {
            TelbetoClient.Instance.LogMessage("[FacebookFlow] Connect failed!", LogLevel.LOG_LEVEL_DEBUG);
            if (Telbeto.Instance.loginError == ErrorType.NO_ERROR)
            {
                Telbeto.Instance.loginError = ErrorType.SEND_ERROR;
                Telbeto.Instance.loginErrorDescription = "Connection failed prior to Facebook auth";
            }
            
            TriggerCallersFBLoginDelegate(false);
        }
    }

    /// <summary>
    /// Sets associating without clearing registering; if registering is still set from an earlier
    /// register attempt whose Facebook login failed, OnFacebookLoggedIn takes the register path
    /// instead.
    /// </summary>
    public void AssociateFacebookToAdditionalPlayer(OnFacebookLoginCompleteDelegate oFA)
    {
        associating = true;
        onFacebookLoginComplete = oFA;
        
        TelbetoClient.Instance.LogMessage("[FacebookFlow] Callbacks set, now attempting to login to Facebook...", LogLevel.LOG_LEVEL_DEBUG);

        // Unlike RegisterFacebookPlayer, this COMPLETE branch does not clear its flag, so
        // associating stays set after the backend call.
        if (facebook.status == FacebookStatus.COMPLETE)
        {
            Telbeto.Instance.facebookId = facebook.id;
            Telbeto.Instance.facebookName = facebook.name;

            TelbetoClient.Instance.LogMessage("[FacebookFlow] Already signed in to Facebook, ready to auth with:" +
                                            "\n[FacebookFlow] player name: " + Telbeto.Instance.playerInfo.playerId +
                                            "\n[FacebookFlow] auth: " + facebook.auth +
                                            "\n[FacebookFlow] id: " + Telbeto.Instance.facebookId +
                                            "\n[FacebookFlow] name: " + Telbeto.Instance.facebookName +
                                            "\n[FacebookFlow] gameid: " + Telbeto.Instance.gameId, LogLevel.LOG_LEVEL_DEBUG);

            if (string.IsNullOrEmpty(Telbeto.Instance.facebookId))
            {
                if (PlayerPrefs.HasKey("FacebookId"))
                {
                    PlayerPrefs.DeleteKey("FacebookId");
                }
                if (PlayerPrefs.HasKey("FacebookName"))
                {
                    PlayerPrefs.DeleteKey("FacebookName");
                }
            }
            else
            {
                PlayerPrefs.SetString("FacebookId", Telbeto.Instance.facebookId);
                PlayerPrefs.SetString("FacebookName", Telbeto.Instance.facebookName);
            }
            PlayerPrefs.Save();

            TelbetoClient.Instance.LogMessage("[FacebookFlow] Associating with Facebook credentials.", LogLevel.LOG_LEVEL_DEBUG, TelbetoClient.LOGTARGET_DEBUGLEVEL);

            // Goes straight to the associate connect callback, bypassing the flag checks in
            // OnFacebookLoggedIn.
            TelbetoImpl.Instance.Connect(OnConnectAssociateFacebook);
        }
        else
        {
            if (facebook != null)
            {
                TelbetoClient.Instance.LogMessage("[FacebookFlow] Calling facebook.Login() using OnFacebookLoggedIn callback.", LogLevel.LOG_LEVEL_DEBUG);
                // The associating flag set above routes the later OnFacebookLoggedIn call to
                // OnConnectAssociateFacebook, unless registering is also set.
                facebook.Login(OnFacebookLoggedIn);
            }
        }
    }

    #endregion
}
