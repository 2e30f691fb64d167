/*
 * Runs the client's login and logout sequences as chains of asynchronous callbacks. Each public
 * entry point checks state, stores the caller's delegate in a field and starts a connect or
 * disconnect, and a matching private handler carries the flow on when that finishes. A device
 * login goes connect, device authentication, then a connection reset and a second Login before the
 * caller's OnLogin delegate hears of success. Facebook and email login failures either keep or
 * wipe the stored session, depending on the error type, and failed Facebook register or associate
 * attempts re-authenticate the device before reporting the saved original error. The handlers
 * share instance fields such as loginType, loginError, session and the stored caller delegates,
 * plus PlayerPrefs keys, so each relies on the entry point that started its flow having set them.
 */
using System;
using System.Collections.Generic;
using AJavaTools;
using UnityEngine;
namespace zenmetor.Telbeto
{
    public sealed partial class GluonImpl : Gluon
    {
        /// <summary>
        /// Continues a Login after its connect step and first clears the client's OnConnected hook,
        /// so a later connect event does not call back into this login step.
        /// </summary>
        private void OnConnectedForLogin(bool success)
        {
            GluonClient.Instance.OnConnected = null;
            if (!success)
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Failed to connect to Edge", LogLevel.LOG_LEVEL_DEBUG);
                // An error already recorded by a lower layer is kept; SEND_ERROR with this
                // description is only a default, so the caller sees the most specific cause
                // available.
                if (Gluon.Instance.loginError == ErrorType.NO_ERROR)
                {
                    Gluon.Instance.loginError = ErrorType.SEND_ERROR;
                    Gluon.Instance.loginErrorDescription = "Could not connect to Gluon";
                }
                InvokeOnLoginDelegateFail();
            }
            else // success
            {
                // Log for testing
                if (!String.IsNullOrEmpty(Gluon.Instance.session))
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] Connected (for Login), SessionId exists, so we'll AuthenticateSession", LogLevel.LOG_LEVEL_DEBUG);
                }
                else
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] Connected (for Login), LastLoginType not set, so we'll just AuthenticateDevice", LogLevel.LOG_LEVEL_DEBUG);
                }
                // Both branches call the same device authentication; the session check above only
                // picks the log message, and AuthenticateDevice looks at the session again itself.
                AuthenticateDeviceForLogin();
            }
        } // OnConnectedForLogin()

        /// <summary>
        /// Starts device authentication with OnDeviceAuthenticatedForLogin as its continuation.
        /// Only AUTHENTICATING counts as a request in flight; any other returned state, including
        /// ALREADY_AUTHENTICATED or ERROR, is reported as a login failure here and now.
        /// </summary>
        private void AuthenticateDeviceForLogin()
        {
            AuthenticationState authenticateState = AuthenticateDevice(OnDeviceAuthenticatedForLogin);
            if (authenticateState == AuthenticationState.AUTHENTICATING)
            {
                // this is success, we now wait for device authentication to complete
                GluonClient.Instance.LogMessage("[GluonImpl] AuthenticatePlayer in-progress", LogLevel.LOG_LEVEL_DEBUG);
            }
            else // error
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Authentication error before sending request: " + authenticateState, LogLevel.LOG_LEVEL_DEBUG);
                // The description embeds the returned state, e.g. an ERROR result gives
                // "AuthenticateDevicePlayer returned ERROR", unless an earlier error is already
                // set.
                if (Gluon.Instance.loginError == ErrorType.NO_ERROR)
                {
                    Gluon.Instance.loginError = ErrorType.SEND_ERROR;
                    Gluon.Instance.loginErrorDescription = "AuthenticateDevicePlayer returned " + authenticateState;
                }
                InvokeOnLoginDelegateFail();
            }
        } // AuthenticateDeviceForLogin()

        /// <summary>
        /// Last step of a device login. Success goes on to InvokeOnLoginDelegateSuccess, which may
        /// still reset and log in again, and a failure either restarts Login or reports failure.
        /// </summary>
        private void OnDeviceAuthenticatedForLogin(bool success)
        {
            GluonClient.Instance.LogMessage("[GluonImpl] AuthenticatePlayer (for Login) callback hit, with 'success': " + success, LogLevel.LOG_LEVEL_DEBUG);
            if (success)
            {
                InvokeOnLoginDelegateSuccess();
            }
            else // AuthenticatePlayer failed
            {
                // INVALID_SESSION is the only failure that is retried: Login restarts with the
                // same caller delegate, and if it does not return LOGIN_IN_PROGRESS no callback is
                // coming, so failure is reported here instead.
                if (Gluon.Instance.loginError == ErrorType.INVALID_SESSION)
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] Invalid Session hit, trying to login again (with the session now wiped from PlayerPrefs)...", LogLevel.LOG_LEVEL_DEBUG);
                    LoginState loginState = Gluon.Instance.Login(callersOnLogin);
                    if (loginState != LoginState.LOGIN_IN_PROGRESS)
                    {
                        InvokeOnLoginDelegateFail();
                    }
                }
                else // unknown AuthenticateDevice() failure
                {
                    InvokeOnLoginDelegateFail();
                }
            }
        } // OnDeviceAuthenticatedForLogin()

        /// <summary>
        /// Handles the result of a Facebook login made as part of Login. The listed error types are
        /// connection or service problems, so the stored session is kept and the caller just gets
        /// failure. Any other error removes LastLoginType and Session from PlayerPrefs and from
        /// memory, then falls back to a device login.
        /// </summary>
        private void OnFacebookLoginCompleteForLogin(bool success)
        {
            GluonClient.Instance.LogMessage("[GluonImpl] LoginFacebook (for Login) callback hit, with 'success': " + success, LogLevel.LOG_LEVEL_DEBUG);
            if (success)
            {
                InvokeOnLoginDelegateSuccess();
            }
            else // LoginFacebook failed
            {
                // Only delete the session if these are the errorTypes
                if (loginError == ErrorType.SEND_ERROR            ||
                    loginError == ErrorType.TIMEOUT               ||
                    loginError == ErrorType.EMPTY_EDGELB_RESPONSE ||
                    loginError == ErrorType.SERVER_MAINTENANCE    ||
                    loginError == ErrorType.OUT_OF_SERVICE        ||
                    loginError == ErrorType.UPDATE_REQUIRED       ||
                    loginError == ErrorType.INVALID_REGION        ||
                    loginError == ErrorType.UNKNOWN_EDGELB_RESPONSE)
                {
                    // non-session failure, don't wipe session data
                    loginType = LoginType.NONE;
                    // loginType is cleared even on this path, so a later LoginFacebookPlayer or
                    // LoginEmailPlayer is not refused with ALREADY_LOGGED_IN.
                    InvokeOnLoginDelegateFail();
                }
                else
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] Deleting LastLoginType from PlayerPrefs", LogLevel.LOG_LEVEL_DEBUG);
                    if (PlayerPrefs.HasKey("LastLoginType"))
                    {
                        PlayerPrefs.DeleteKey("LastLoginType");
                    }
                    if (PlayerPrefs.HasKey("Session"))
                    {
                        PlayerPrefs.DeleteKey("Session");
                    }
                    // Save flushes the deletions, so a restart does not load the wiped session
                    // again.
                    PlayerPrefs.Save();
                    lastLoginType = string.Empty;
                    session = string.Empty;
                    // Wipe out our data & Fall back on "device id" method to login again
                    if (loginType == LoginType.NONE)
                    {
                        InvokeOnLoginDelegateSuccess();
                    }
                    else
                    {
                        // If loginType was already NONE, the branch above reports success with no
                        // device attempt. Otherwise the type is cleared first, and the device
                        // attempt's own callbacks then report to the caller. For example, a
                        // FACEBOOK login failing with a session error lands here.
                        loginType = LoginType.NONE;
                        AuthenticateDeviceForLogin();
                    }
                }
            }
        } // OnFacebookLoginCompleteForLogin()

        /// <summary>
        /// Same handling as the Facebook handler, applied to email logins: the same error list
        /// keeps the session, and any other error deletes the same PlayerPrefs keys and falls back
        /// to device authentication. The two error lists are identical.
        /// </summary>
        private void OnEmailLoginCompleteForLogin(bool success)
        {
            GluonClient.Instance.LogMessage("[GluonImpl] LoginEmail (for Login) callback hit, with 'success': " + success, LogLevel.LOG_LEVEL_DEBUG);
            if (success)
            {
                InvokeOnLoginDelegateSuccess();
            }
            else // LoginEmail failed
            {
                // Only delete the session if these are the errorTypes
                if (loginError == ErrorType.SEND_ERROR            ||
                    loginError == ErrorType.TIMEOUT               ||
                    loginError == ErrorType.EMPTY_EDGELB_RESPONSE ||
                    loginError == ErrorType.SERVER_MAINTENANCE    ||
                    loginError == ErrorType.OUT_OF_SERVICE        ||
                    loginError == ErrorType.UPDATE_REQUIRED       ||
                    loginError == ErrorType.INVALID_REGION        ||
                    loginError == ErrorType.UNKNOWN_EDGELB_RESPONSE)
                {
                    // non-session failure, don't wipe session data
                    loginType = LoginType.NONE;
                    InvokeOnLoginDelegateFail();
                }
                else
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] Deleting LastLoginType from PlayerPrefs", LogLevel.LOG_LEVEL_DEBUG);
                    if (PlayerPrefs.HasKey("LastLoginType"))
                    {
                        PlayerPrefs.DeleteKey("LastLoginType");
                    }
                    if (PlayerPrefs.HasKey("Session"))
                    {
                        PlayerPrefs.DeleteKey("Session");
                    }
                    PlayerPrefs.Save();
                    lastLoginType = string.Empty;
                    session = string.Empty;
                    // Wipe out our data & Fall back on "device id" method to login again
                    if (loginType == LoginType.NONE)
                    {
                        InvokeOnLoginDelegateSuccess();
                    }
                    else
                    {
                        loginType = LoginType.NONE;
                        AuthenticateDeviceForLogin();
                    }
                }
            }
        } // OnEmailLoginCompleteForLogin()

        /// <summary>
        /// Runs after InvokeOnLoginDelegateSuccess has reset the connection. A successful reset
        /// starts Login again with the same stored caller delegate, and that second pass ends in
        /// InvokeOnLoginDelegateSuccess again.
        /// </summary>
        private void OnResetForRedBlackConnection(bool success)
        {
            if (success)
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Reset success, now re-connect login flow with red/black", LogLevel.LOG_LEVEL_DEBUG);
                LoginState loginState = Gluon.Instance.Login(callersOnLogin);
                if (loginState != LoginState.LOGIN_IN_PROGRESS)
                {
                    InvokeOnLoginDelegateFail();
                }
            }
            else // Reset failure
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Reset failed, set error details and return developer callback...", LogLevel.LOG_LEVEL_DEBUG);
                // A reset error that is already recorded is kept; this SEND_ERROR and its
                // description are only a default.
                if (Gluon.Instance.loginError == ErrorType.NO_ERROR)
                {
                    loginError = ErrorType.SEND_ERROR;
                    loginErrorDescription = "Connection reset failed after login trying to re-connect with red/black";
                }
                InvokeOnLoginDelegateFail();
            }
        }

        /// <summary>
        /// Sits between a finished login and the caller's success callback. While
        /// GluonClient.Instance.redBlackLoginComplete is false, a success triggers Reset and a
        /// fresh Login through OnResetForRedBlackConnection instead, so the caller is told of
        /// success only on a pass where that flag is already true.
        /// </summary>
        private void InvokeOnLoginDelegateSuccess()
        {
            GluonClient.Instance.LogMessage("[GluonImpl] Invoking developer delegate for OnLogin, notifying of success", LogLevel.LOG_LEVEL_DEBUG);

            // Reset the connection & reconnect if we haven't completed red/black support
            if (!GluonClient.Instance.redBlackLoginComplete)
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Completed initial loign - Resetting login state and reconnecting to Gluon for red/black support", LogLevel.LOG_LEVEL_DEBUG);
                Reset(OnResetForRedBlackConnection);
            }
            else // have already successfully connected newly
            {
                // Complete the login process successfully
                callersOnLogin(true);
            }
        }

        /// <summary>
        /// The Login handlers above report failure through here. Unlike the success path it does no
        /// reset, so callersOnLogin must be set before any of those handlers can run.
        /// </summary>
        private void InvokeOnLoginDelegateFail()
        {
            GluonClient.Instance.LogMessage("[GluonImpl] Invoking developer delegate for OnLogin, notifying of error", LogLevel.LOG_LEVEL_DEBUG);
            // Fail
            callersOnLogin(false);
        }

        /// <summary>
        /// Prepares the identifiers, then hands off to authenticatePlayerFlow.AuthenticateDevice
        /// with the given continuation and returns the state that call gives back. The login id
        /// comes from, in order, the _loginId field, the GluonLoginId PlayerPrefs key and the
        /// device identifier. Any exception is logged and turned into ERROR, so callers only branch
        /// on the returned state.
        /// </summary>
        private AuthenticationState AuthenticateDevice(AuthenticatePlayerFlow.OnAuthenticated onAuthenticated)
        {
            try
            {
                // Returns before touching any identifier; the callers in this file treat this
                // non-AUTHENTICATING state as a failure.
                if (IsAuthenticated())
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] AuthenticateDevice called when already authenticated", LogLevel.LOG_LEVEL_WARN);
                    return AuthenticationState.ALREADY_AUTHENTICATED;
                }
                // Do we have a session?
                if (!String.IsNullOrEmpty(Gluon.Instance.session))
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] Authenticating Session (via device flow)...", 
                        LogLevel.LOG_LEVEL_INFO);
                }
                else // no session, assume device id
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] Authenticating device...", 
                        LogLevel.LOG_LEVEL_INFO);
                }

                // Example on a first run with nothing stored: _loginId and PlayerPrefs are both
                // empty, so the device id becomes the login id and is saved under GluonLoginId. On
                // the next run the PlayerPrefs value is found and this device lookup is skipped.
                if (string.IsNullOrEmpty(_loginId))
                {
                    GluonClient.Instance.LogMessage("[GluonImpl] Checking PlayerPrefs for GluonLoginId in AuthenticateDevice()", LogLevel.LOG_LEVEL_DEBUG);
                    _loginId = PlayerPrefs.GetString("GluonLoginId", string.Empty);
                    
                    if (string.IsNullOrEmpty(_loginId))
                    {
                        _deviceId = getDeviceIdentifier();
                        // With no device id there is nothing to log in with, so ERROR is returned
                        // and nothing is written to PlayerPrefs.
                        if (string.IsNullOrEmpty(_deviceId))
                            return AuthenticationState.ERROR;
                        
                        _loginId = _deviceId;
                        PlayerPrefs.SetString("GluonLoginId", _loginId);
                        PlayerPrefs.Save();
                        GluonClient.Instance.LogMessage("[GluonImpl] loginId string saved into PlayerPrefs", LogLevel.LOG_LEVEL_DEBUG);
                    }
                }
                
                GluonClient.Instance.LogMessage("[GluonImpl] loginId: " + _loginId, LogLevel.LOG_LEVEL_INFO);
                _password = "password";
                // When the login id came from the field or from PlayerPrefs, the branch above
                // never looked up the device id, so it is fetched here.
                if (string.IsNullOrEmpty(_deviceId))
                {
                    _deviceId = getDeviceIdentifier();
                    GluonClient.Instance.LogMessage("[GluonImpl] deviceId: " + _deviceId, LogLevel.LOG_LEVEL_INFO);
                }
                // The callers in this file treat only AUTHENTICATING as a request in flight, with
                // the continuation still to be called.
                return authenticatePlayerFlow.AuthenticateDevice(onAuthenticated);
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                return AuthenticationState.ERROR;
            }
        } // AuthenticateDevice()

        /// <summary>
        /// Clears the in-memory identity and the stored login keys before branching on loginType.
        /// Facebook and email logouts use their own helpers, and any other logged-in type
        /// disconnects and calls onLogout from the disconnect callback. With no login, onLogout
        /// runs at once.
        /// </summary>
        public override bool Logout(OnLogoutDelegate onLogout)
        {
            GluonClient.Instance.LogMessage("[GluonImpl] Logout called, need to log out of: " + loginType, LogLevel.LOG_LEVEL_INFO);
            GluonClient.Instance.LogMessage("[GluonImpl] Resetting Instance variables and PlayerPrefs", LogLevel.LOG_LEVEL_DEBUG);
            Gluon.Instance.zenmetorId = string.Empty;
            Gluon.Instance.loginId = string.Empty;
            Gluon.Instance.playerInfo.nickName = string.Empty;
            Gluon.Instance.playerInfo.playerId = string.Empty;
            Gluon.Instance.lastLoginType = string.Empty;
            Gluon.Instance.session = string.Empty;
            // Clearing this flag makes the next successful login go through the
            // reset-and-login-again step in InvokeOnLoginDelegateSuccess once more.
            GluonClient.Instance.redBlackLoginComplete = false;
            // wipe facebook id, (will login with deviceId)
            if ((Gluon.Instance.loginType == LoginType.EMAIL) ||
                (Gluon.Instance.loginType == LoginType.FACEBOOK))
            {
                // GluonLoginId is removed only after email or Facebook logins, so a device player
                // keeps the same login id for the next Login.
                PlayerPrefs.DeleteKey("GluonLoginId");
            }
            if (PlayerPrefs.HasKey("LastLoginType"))
            {
                PlayerPrefs.DeleteKey("LastLoginType");
            }
            if (PlayerPrefs.HasKey("Session"))
            {
                PlayerPrefs.DeleteKey("Session");
            }
            if (PlayerPrefs.HasKey("PlayerId"))
            {
                PlayerPrefs.DeleteKey("PlayerId");
            }
            PlayerPrefs.Save();

            // loginType was not cleared above, so this branch still sees the type that was active
            // before Logout.
            if (loginType == LoginType.FACEBOOK)
            {
                // handle possibly multi-step facebook logout
                return LogoutFacebook(onLogout);
            }
            else if (loginType == LoginType.EMAIL)
            {
                // handle possibly multi-step email logout
                return LogoutEmail(onLogout);
            }
            else if (loginType != LoginType.NONE)
            {
                try
                {
                    // The type is cleared and onLogout stored before DisconnectInternal, because
                    // OnDisconnectedForLogout reads callersOnLogout when the disconnect finishes.
                    Gluon.Instance.loginType = LoginType.NONE;
                    callersOnLogout = onLogout;
                    DisconnectInternal(OnDisconnectedForLogout);
                    return true;
                }
                catch (Exception e)
                {
                    GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                    return false;
                }
            }
            else
            {
                // Nothing to disconnect, so the callback runs before Logout returns.
                onLogout();
                return true;
            }
        } // Logout()

        /// <summary>
        /// Reports through callersOnLogout, which Logout stored before starting the disconnect.
        /// </summary>
        private void OnDisconnectedForLogout()
        {
            GluonClient.Instance.LogMessage("[GluonImpl] OnDisconnectedForLogout hit, trigger OnLogout callback", LogLevel.LOG_LEVEL_DEBUG);
            callersOnLogout();
        } // OnDisconnectedForLogout()

        /// <summary>
        /// Prefers DeviceInfo's Android ID and falls back to Unity's
        /// SystemInfo.deviceUniqueIdentifier when that is null or empty. The result can still be
        /// empty, and the callers check for that.
        /// </summary>
        private string getDeviceIdentifier()
        {
            string deviceId = DeviceInfo.GetAndroidID();
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = SystemInfo.deviceUniqueIdentifier;
            }
            return deviceId;
        }

        /// <summary>
        /// A null name returns silently, so onChangedNickName is never called in that case.
        /// Otherwise the uninitiated-disconnect handler is attached to the flow again before
        /// delegating, and exceptions are logged and swallowed.
        /// </summary>
        public override void ChangeNickName(string currentName, string proposedName, AuthenticatePlayerFlow.OnChangedNickName onChangedNickName, float? timeoutInSeconds)
        {
            try
            {
                if ((currentName == null) || (proposedName == null))
                {
                    return;
                }

                authenticatePlayerFlow.onDisconnectedWithDescription = OnDisconnectedUninitiatedWithDescription;
                authenticatePlayerFlow.ChangeNickName(currentName, proposedName, onChangedNickName, timeoutInSeconds);
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            }
        } // ChangeNickName()

        /// <summary>
        /// Only a null loginId is rejected, and then the callback is not called; an empty string
        /// passes on to RegisterPushNotificationToken. usedNewRegisterPushNotification is set
        /// before the request is sent, so it is true even if the request later fails.
        /// </summary>
        public override void RegisterPushNotification(string pushNotificationToken, List<string> tags,
            RegisterPushNotificationTokenMessage.OnResponse onRegisterPushNotification, float? timeoutInSeconds = null)
        {
            if (Gluon.Instance.loginId == null)
            {
                GluonClient.Instance.LogMessage(
                    "[GluonImpl] RegisterPushNotification ERROR! Gluon.Instance.loginId is NULL! You must login before calling RegisterPushNotification!",
                    LogLevel.LOG_LEVEL_ERROR);
                return;
            }
            usedNewRegisterPushNotification = true;
            Gluon.Instance.RegisterPushNotificationToken(Gluon.Instance.loginId, pushNotificationToken, tags, onRegisterPushNotification, timeoutInSeconds);
        }

        /// <summary>
        /// Logs the type and forwards it to GluonClient.MapTypeToAssembly. A null type throws on
        /// type.Name inside the try and is only logged.
        /// </summary>
        public override void RegisterCGSType(Type type)
        {
            try
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Registered CGS type: " + type.Name, LogLevel.LOG_LEVEL_INFO);
                GluonClient.Instance.MapTypeToAssembly(type);
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            }
        }

        /// <summary>
        /// Stores the server's reported time together with the local moment it arrived.
        /// lastHeartbeatResponseTime uses local time from DateTime.Now, not UTC.
        /// </summary>
        public void OnUtcHeartbeat(DateTime currentTime)
        {
            try
            {
                lastServerTime = currentTime;
                lastHeartbeatResponseTime = DateTime.Now;
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
            }
        } // OnUtcHeartbeat()

        /// <summary>
        /// Returns currentUtc; if reading it throws, the exception is logged and null is returned.
        /// </summary>
        public override DateTime? GetUtcTime()
        {
            try
            {
                return currentUtc;
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                return null;
            }
        } // GetUtcTime()

        /// <summary>
        /// True only when the current loginType is FACEBOOK; nothing else is checked.
        /// </summary>
        private bool IsLoggedInToFacebook()
        {
            try
            {
                if (loginType == LoginType.FACEBOOK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                return false;
            }
        } // IsLoggedInToFacebook()

        /// <summary>
        /// Returns null when the login is not through Facebook or on any exception, so callers must
        /// handle null.
        /// </summary>
        public override string GetFacebookName()
        {
            try
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Getting Facebook Name...", LogLevel.LOG_LEVEL_INFO);
                if (!IsLoggedInToFacebook()) 
                {
                    return null;
                }
                return loginFacebookFlow.GetFacebookName();
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                return null;
            }
        } // GetFacebookName()

        /// <summary>
        /// Refuses while any login type is set, so callers must Logout first. Otherwise it clears
        /// the error, creates authenticatePlayerFlow on first use, stores the callback and
        /// disconnects. The Facebook login itself starts in OnDisconnectedForLoginFacebookPlayer,
        /// so LOGIN_IN_PROGRESS only means the disconnect was requested.
        /// </summary>
        public override LoginState LoginFacebookPlayer(LoginFacebookFlow.OnFacebookLoginCompleteDelegate onFacebookLoginComplete)
        {
            try
            {
                if (loginType != LoginType.NONE)
                {
                    loginError = ErrorType.ALREADY_LOGGED_IN;
                    loginErrorDescription = "Already Logged in with: " + loginType + ", need to first Logout";
                    return LoginState.ALREADY_LOGGED_IN;
                }
                
                // The error fields are cleared because later handlers fill in an error only when
                // NO_ERROR is set.
                Gluon.Instance.loginError = ErrorType.NO_ERROR;
                Gluon.Instance.loginErrorDescription = string.Empty;
                if (authenticatePlayerFlow == null)
                {
                    authenticatePlayerFlow = new AuthenticatePlayerFlow();
                    authenticatePlayerFlow.onDisconnectedWithDescription = OnDisconnectedUninitiatedWithDescription;
                }

                GluonClient.Instance.LogMessage("[GluonImpl] Make sure we're disconnected, then login with Facebook...", LogLevel.LOG_LEVEL_INFO);
                callersOnLoginFacebook = onFacebookLoginComplete;
                DisconnectInternal(OnDisconnectedForLoginFacebookPlayer);
                return LoginState.LOGIN_IN_PROGRESS;
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                loginError = ErrorType.EXCEPTION;
                return LoginState.ERROR;
            }
        } // LoginFacebookPlayer()

        /// <summary>
        /// Runs once the disconnect finishes. It hands the stored caller callback to
        /// loginFacebookFlow, then refreshes _deviceId.
        /// </summary>
        private void OnDisconnectedForLoginFacebookPlayer()
        {
            GluonClient.Instance.LogMessage("[GluonImpl] Disconnected (for LoginFacebook) - now we can LoginFacebookPlayer", LogLevel.LOG_LEVEL_DEBUG);

            loginFacebookFlow.LoginFacebookPlayer(callersOnLoginFacebook);

            _deviceId = getDeviceIdentifier();
        } // OnDisconnectedForLoginFacebookPlayer()

        /// <summary>
        /// The login id is resolved from Gluon.Instance.loginId, then GluonLoginId in PlayerPrefs,
        /// then the device identifier, and stays stored in the field even if a later check fails.
        /// An unset loginType gives NOT_LOGGED_IN and an EMAIL or FACEBOOK one gives
        /// ALREADY_LOGGED_IN, so only a login of another type goes on to disconnect and register.
        /// </summary>
        public override LoginState RegisterFacebook(LoginFacebookFlow.OnFacebookLoginCompleteDelegate onFacebookLoginComplete)
        {
            try
            {
                if (string.IsNullOrEmpty(Gluon.Instance.loginId))
                {
                    Gluon.Instance.loginId = PlayerPrefs.GetString("GluonLoginId", string.Empty);
                }
                if (string.IsNullOrEmpty(Gluon.Instance.loginId))
                {
                    Gluon.Instance.loginId = getDeviceIdentifier();
                }
                if (string.IsNullOrEmpty(Gluon.Instance.loginId))
                {
                    loginError = ErrorType.SEND_ERROR;
                    loginErrorDescription = "Unable to set the device Id";
                    return LoginState.ERROR;
                }

                if (loginType == LoginType.NONE)
                {
                    loginError = ErrorType.NOT_LOGGED_IN;
                    loginErrorDescription = "Login() must be called successfully prior to RegisterFacebook";
                    return LoginState.ERROR;
                }

                if ((loginType == LoginType.EMAIL) || (loginType == LoginType.FACEBOOK))
                {
                    loginError = ErrorType.ALREADY_LOGGED_IN;
                    loginErrorDescription = "Already Logged in with: " + loginType + ", need to first Logout";
                    return LoginState.ALREADY_LOGGED_IN;
                }

                GluonClient.Instance.LogMessage("[GluonImpl] Disconnecting as prerequisite for Facebook login...", LogLevel.LOG_LEVEL_DEBUG);
                callersOnRegisterFacebook = onFacebookLoginComplete;
                DisconnectInternal(OnDisconnectedForRegisterFacebook);
                return LoginState.LOGIN_IN_PROGRESS;
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                loginError = ErrorType.EXCEPTION;
                return LoginState.ERROR;
            }
        }

        private void OnDisconnectedForRegisterFacebook()
        {
            GluonClient.Instance.LogMessage("[GluonImpl] Disconnected (for RegisterFacebook) - now we can RegisterFacebook", LogLevel.LOG_LEVEL_DEBUG);

            // OnRegisterFacebook receives the result instead of the caller's delegate, so a
            // failure can restore the device login first.
            loginFacebookFlow.RegisterFacebookPlayer(OnRegisterFacebook);

            _deviceId = getDeviceIdentifier();
        } // OnDisconnectedForRegisterFacebook()

        /// <summary>
        /// On failure the register error is copied into registerFacebookError before
        /// AuthenticateDevice runs, because the device attempt can overwrite loginError. If the
        /// device attempt cannot even start, the saved error is put back, the caller gets false and
        /// the client disconnects.
        /// </summary>
        private void OnRegisterFacebook(bool success)
        {
            if (success)
            {
                callersOnRegisterFacebook(success);
            }
            else // RegisterFacebook failed, we must now AuthenticateDevice again, to set the ZENMETOR-EDGE data back to what it is supposed to be
            {
                GluonClient.Instance.LogMessage("Since Register failed we need to re-login to device", LogLevel.LOG_LEVEL_DEBUG);
                // Parsing the value's own name with ignoreCase gives the same ErrorType back; e.g.
                // TIMEOUT becomes "TIMEOUT" and parses to TIMEOUT again.
                registerFacebookError = (ErrorType)Enum.Parse(typeof(ErrorType), loginError.ToString(), true);
                registerFacebookErrorDescription = loginErrorDescription;
                AuthenticationState authenticateState = AuthenticateDevice(OnDeviceLoginForFailedRegisterFacebook);
                if (authenticateState != AuthenticationState.AUTHENTICATING)
                {
                    GluonClient.Instance.LogMessage("AuthenticateDevice returned " + authenticateState + " after RegisterFacebook failed, this was not expected.. trigger developer's RegisterFacebook callback and OnDisconnected", LogLevel.LOG_LEVEL_WARN);
                    loginError = (ErrorType)Enum.Parse(typeof(ErrorType), registerFacebookError.ToString(), true);
                    loginErrorDescription = registerFacebookErrorDescription;
                    callersOnRegisterFacebook(false);
                    OnDisconnectedByClient(DisconnectReason.ClientInitiated, "Failed to re-Login with device after RegisterFacebook failed");
                }
            }
        } // OnRegisterFacebook()

        /// <summary>
        /// The caller gets false either way, since the register failed. On device success
        /// loginError stays as the device flow left it. On device failure the saved register error
        /// is restored before the callback, and a disconnect follows.
        /// </summary>
        private void OnDeviceLoginForFailedRegisterFacebook(bool success)
        {
            if (success)
            {
                callersOnRegisterFacebook(false); // now callback with the register's failure
            }
            else // AuthenticateDevice failed, callback with the registerFacebook issue and disconnect as fail-safe
            {
                GluonClient.Instance.LogMessage("[GluonImpl] AuthenticateDevice failed after RegisterFacebook failure, loginError: " + loginError + ", loginErrorDescription: " + loginErrorDescription, LogLevel.LOG_LEVEL_WARN);
                loginError = (ErrorType)Enum.Parse(typeof(ErrorType), registerFacebookError.ToString(), true);
                loginErrorDescription = registerFacebookErrorDescription;
                callersOnRegisterFacebook(false);
                OnDisconnectedByClient(DisconnectReason.ClientInitiated, "Failed to re-Login with device after RegisterFacebook failed");
            }
        } // OnDeviceLoginForFailedRegisterFacebook()

        /// <summary>
        /// Uses the same checks, error texts and disconnect-first order as RegisterFacebook, but
        /// with its own callersOnAssociateFacebook and associateFacebookError fields.
        /// </summary>
        public override LoginState AssociateFacebookToAdditionalPlayer(LoginFacebookFlow.OnFacebookLoginCompleteDelegate onFacebookLoginComplete)
        {
            try
            {
                if (string.IsNullOrEmpty(Gluon.Instance.loginId))
                {
                    Gluon.Instance.loginId = PlayerPrefs.GetString("GluonLoginId", string.Empty);
                }
                if (string.IsNullOrEmpty(Gluon.Instance.loginId))
                {
                    Gluon.Instance.loginId = getDeviceIdentifier();
                }
                if (string.IsNullOrEmpty(Gluon.Instance.loginId))
                {
                    loginError = ErrorType.SEND_ERROR;
                    loginErrorDescription = "Unable to set the device Id";
                    return LoginState.ERROR;
                }

                if (loginType == LoginType.NONE)
                {
                    loginError = ErrorType.NOT_LOGGED_IN;
                    loginErrorDescription = "Login() must be called successfully prior to AssociateFacebookToAdditionalPlayer";
                    return LoginState.ERROR;
                }

                if ((loginType == LoginType.EMAIL) || (loginType == LoginType.FACEBOOK))
                {
                    loginError = ErrorType.ALREADY_LOGGED_IN;
                    loginErrorDescription = "Already Logged in with: " + loginType + ", need to first Logout";
                    return LoginState.ALREADY_LOGGED_IN;
                }

                GluonClient.Instance.LogMessage("[GluonImpl] Disconnecting as prerequisite for Facebook login...", LogLevel.LOG_LEVEL_DEBUG);
                callersOnAssociateFacebook = onFacebookLoginComplete;
                DisconnectInternal(OnDisconnectedForAssociateFacebook);
                return LoginState.LOGIN_IN_PROGRESS;
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                loginError = ErrorType.EXCEPTION;
                return LoginState.ERROR;
            }
        }

        private void OnDisconnectedForAssociateFacebook()
        {
            GluonClient.Instance.LogMessage("[GluonImpl] Disconnected (for AssociateFacebookToAdditionalPlayer) - now we can AssociateFacebookToAdditionalPlayer", LogLevel.LOG_LEVEL_DEBUG);

            loginFacebookFlow.AssociateFacebookToAdditionalPlayer(OnAssociateFacebook);

            _deviceId = getDeviceIdentifier();
        } // OnDisconnectedForAssociateFacebook()

        /// <summary>
        /// Recovers the same way as OnRegisterFacebook. It saves the association error and
        /// re-authenticates the device with OnDeviceLoginForFailedAssociateFacebook, and if that
        /// cannot start, it restores the error, reports false and disconnects.
        /// </summary>
        private void OnAssociateFacebook(bool success)
        {
            if (success)
            {
                callersOnAssociateFacebook(success);
            }
            else // Association failed, we must now AuthenticateDevice again, to set the ZENMETOR-EDGE data back to what it is supposed to be
            {
                GluonClient.Instance.LogMessage("Since Association failed we need to re-login to device", LogLevel.LOG_LEVEL_DEBUG);
                associateFacebookError = (ErrorType)Enum.Parse(typeof(ErrorType), loginError.ToString(), true);
                associateFacebookErrorDescription = loginErrorDescription;
                AuthenticationState authenticateState = AuthenticateDevice(OnDeviceLoginForFailedAssociateFacebook);
                if (authenticateState != AuthenticationState.AUTHENTICATING)
                {
                    GluonClient.Instance.LogMessage("AuthenticateDevice returned " + authenticateState + " after AssociateFacebookToAdditionalPlayer failed, this was not expected.. trigger developer's AssociateFacebookToAdditionalPlayer callback and OnDisconnected", LogLevel.LOG_LEVEL_WARN);
                    loginError = (ErrorType)Enum.Parse(typeof(ErrorType), associateFacebookError.ToString(), true);
                    loginErrorDescription = associateFacebookErrorDescription;
                    callersOnAssociateFacebook(false);
                    OnDisconnectedByClient(DisconnectReason.ClientInitiated, "Failed to re-Login with device after AssociateFacebookToAdditionalPlayer failed");
                }
            }
        } // OnAssociateFacebook()

        /// <summary>
        /// Reports false in both cases. Only on device failure is the saved association error
        /// restored before the callback, followed by a disconnect.
        /// </summary>
        private void OnDeviceLoginForFailedAssociateFacebook(bool success)
        {
            if (success)
            {
                callersOnAssociateFacebook(false); // now callback with the association's failure
            }
            else // AuthenticateDevice failed, callback with the association issue and disconnect as fail-safe
            {
                GluonClient.Instance.LogMessage("[GluonImpl] AuthenticateDevice failed after AssociateFacebookToAdditionalPlayer failure, loginError: " + loginError + ", loginErrorDescription: " + loginErrorDescription, LogLevel.LOG_LEVEL_WARN);
                loginError = (ErrorType)Enum.Parse(typeof(ErrorType), associateFacebookError.ToString(), true);
                loginErrorDescription = associateFacebookErrorDescription;
                callersOnAssociateFacebook(false);
                OnDisconnectedByClient(DisconnectReason.ClientInitiated, "Failed to re-Login with device after AssociateFacebookToAdditionalPlayer failed");
            }
        } // OnDeviceLoginForFailedAssociateFacebook()

        /// <summary>
        /// Returns the result of loginFacebookFlow.FacebookLogout, not of the disconnect, and the
        /// caller's delegate runs later from OnDisconnectedForLogoutFacebook whatever that result
        /// was. If an exception comes after FacebookLogout returned true, true is still returned.
        /// </summary>
        private bool LogoutFacebook(OnLogoutDelegate OnLogoutFacebook)
        {
            bool success = false;
            try
            {
                Gluon.Instance.loginType = LoginType.NONE;
                GluonClient.Instance.LogMessage("[GluonImpl] Logging out of Facebook, then disconnecting", LogLevel.LOG_LEVEL_INFO);
                success = loginFacebookFlow.FacebookLogout();
                // Stored before DisconnectInternal, because the disconnect callback calls
                // onLogoutFacebookInternal.
                onLogoutFacebookInternal = OnLogoutFacebook;
                DisconnectInternal(OnDisconnectedForLogoutFacebook);
                return success;
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                return success;
            }
        }
        
        private void OnDisconnectedForLogoutFacebook()
        {
            GluonClient.Instance.LogMessage("[GluonImpl] OnDisconnectedForLogoutFacebook hit, trigger OnLogoutFacebook callback", LogLevel.LOG_LEVEL_DEBUG);            
            onLogoutFacebookInternal();
        } // OnDisconnectedForLogoutFacebook()
        
        
        /// <summary>
        /// Unlike the Facebook path it connects instead of disconnecting first. It continues in
        /// OnConnectForLoginEmailPlayer with the stored address, password and callback, and the
        /// password goes into both loginEmailPassword and rawPassword. LOGIN_IN_PROGRESS only means
        /// Connect was requested.
        /// </summary>
        public override LoginState LoginEmailPlayer(string email, string password, LoginEmailFlow.OnEmailLoginCompleteDelegate onEmailLoginComplete)
        {
            try
            {
                if (loginType != LoginType.NONE)
                {
                    loginError = ErrorType.ALREADY_LOGGED_IN;
                    loginErrorDescription = "Already Logged in with: " + loginType + ", need to first Logout";
                    return LoginState.ALREADY_LOGGED_IN;
                }
                
                Gluon.Instance.loginError = ErrorType.NO_ERROR;
                Gluon.Instance.loginErrorDescription = string.Empty;
                if (authenticatePlayerFlow == null)
                {
                    authenticatePlayerFlow = new AuthenticatePlayerFlow();
                    authenticatePlayerFlow.onDisconnectedWithDescription = OnDisconnectedUninitiatedWithDescription;
                }

                GluonClient.Instance.LogMessage("[GluonImpl] Logging in with Email...", LogLevel.LOG_LEVEL_INFO);
                loginEmailEmailAddress = email;
                loginEmailPassword = password;
                rawPassword = password;
                callersOnLoginEmail = onEmailLoginComplete;
                Connect(OnConnectForLoginEmailPlayer);

                return LoginState.LOGIN_IN_PROGRESS;
            }
            catch (Exception e)
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
                loginError = ErrorType.EXCEPTION;
                return LoginState.ERROR;
            }
        } // LoginEmailPlayer()

        /// <summary>
        /// Clears the OnConnected hook as OnConnectedForLogin does. On success the stored
        /// credentials and the caller's delegate go to loginEmailFlow, which reports the result
        /// itself.
        /// </summary>
        private void OnConnectForLoginEmailPlayer(bool success)
        {
            GluonClient.Instance.OnConnected = null;
            if (success)
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Connect success, now login email player in Email Flow", LogLevel.LOG_LEVEL_DEBUG);
                loginEmailFlow.LoginEmailPlayer(loginEmailEmailAddress, loginEmailPassword, callersOnLoginEmail);

                _deviceId = getDeviceIdentifier();
            }
            else
            {
                GluonClient.Instance.LogMessage("[GluonImpl] Connect failed, set error details and return developer AuthEmail callback...", LogLevel.LOG_LEVEL_DEBUG);
                // An error already recorded is kept; this SEND_ERROR text is only a default before
                // the caller gets false.
                if (Gluon.Instance.loginError == ErrorType.NO_ERROR)
                {
                    loginError = ErrorType.SEND_ERROR;
                    loginErrorDescription = "Connect failed prior to Email login";
                }
                callersOnLoginEmail(false);
            }
        } // OnConnectForLoginEmailPlayer()
    } // GluonImpl class
} // zenmetor.Gluon
