/*
 * Implements the email account, server time, calendar, catalog, custom game server and chat
 * requests of the partial GluonImpl class. RegisterEmail and AssociateEmailToAdditionalPlayer
 * require an existing non-email, non-Facebook login. They store the credentials and the caller's
 * callback in fields, reset the connection, and hand off to loginEmailFlow. If that fails, they
 * log in with the device again and restore the saved error before calling back false.
 * GetCurrentUTCTime, ForgotEmailPassword and UpdateEmailPassword send at once when connected;
 * otherwise they keep a prebuilt message, delegate and timeout in fields, connect, and send from
 * the connect handler. The other request methods build a message, pick a Send overload by which
 * optional arguments are present, and return the message, or null after logging an exception.
 */
using zenmetor.Telbeto.Internal;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    public sealed partial class GluonImpl : Gluon
    {
        /// <summary>
        /// Starts registering an email on top of an existing login. The return value only says
        /// whether the process began. LOGIN_IN_PROGRESS means the result comes later through
        /// onEmailLoginComplete, by way of OnResetForRegisterEmailPlayer and OnRegisterEmail. ERROR
        /// and ALREADY_LOGGED_IN return at once with loginError and loginErrorDescription set, and
        /// the callback is not invoked.
        /// </summary>
        public override LoginState RegisterEmail( string email, string password, LoginEmailFlow.OnEmailLoginCompleteDelegate onEmailLoginComplete )
        {
            try
            {
                // hydrate our loginId from PlayerPrefs if unset
                if ( String.IsNullOrEmpty( Gluon.Instance.loginId ) )
                {
                    // Second source for the id is the value saved under the GluonLoginId key. When
                    // the key is absent an empty string comes back, so the next check falls
                    // through to the device identifier.
                    Gluon.Instance.loginId = PlayerPrefs.GetString( "GluonLoginId", string.Empty);
                }

                // if we don't have a loginId then calculate it based on the device id 
                if ( String.IsNullOrEmpty( Gluon.Instance.loginId ) )
                {
                    // Last fallback: the device identifier becomes loginId when neither the field
                    // nor PlayerPrefs held one.
                    Gluon.Instance.loginId = getDeviceIdentifier();
                }

                // All three sources (field, PlayerPrefs, device identifier) came up empty.
                // Registration cannot proceed, and this returns before the login type is even
                // looked at.
                if ( String.IsNullOrEmpty( Gluon.Instance.loginId ) )
                {
                    loginError = ErrorType.SEND_ERROR;
                    loginErrorDescription = "Unable to set the device Id";
                    return LoginState.ERROR;
                }

                // Registration builds on a live login, and NONE means no Login() has succeeded
                // yet.
                if ( loginType == LoginType.NONE )
                {
                    loginError = ErrorType.NOT_LOGGED_IN;
                    loginErrorDescription = "Login() must be called successfully prior to RegisterEmail";
                    return LoginState.ERROR;
                }

                // Only a login type other than NONE, EMAIL and FACEBOOK gets past here, and the
                // log line below treats that case as the device login. An email or Facebook
                // session must be logged out first, and that case returns ALREADY_LOGGED_IN rather
                // than ERROR.
                if ( loginType == LoginType.EMAIL || loginType == LoginType.FACEBOOK )
                {
                    loginError = ErrorType.ALREADY_LOGGED_IN;
                    loginErrorDescription = "Already Logged in with: " + loginType + ", need to first Logout";
                    return LoginState.ALREADY_LOGGED_IN;
                }

                GluonClient.Instance.LogMessage( "[GluonImpl] Logged in with DEVICE as intended, resetting, then calling RegisterEmail...", LogLevel.LOG_LEVEL_DEBUG );

                // Reset completes later, and OnResetForRegisterEmailPlayer reads the credentials
                // and callback from these fields rather than from parameters. So they must be
                // stored before Reset is called. rawPassword gets the same password as
                // registerEmailPassword.
                registerEmailEmailAddress = email;
                registerEmailPassword = password;
                rawPassword = password;
                // callersOnRegisterEmail is what every later branch of this flow invokes with the
                // final result.
                callersOnRegisterEmail = onEmailLoginComplete;

                // Reset is the last step, so every field its callback depends on is already set
                // when the callback runs.
                Reset( OnResetForRegisterEmailPlayer );
                return LoginState.LOGIN_IN_PROGRESS;
            }
            catch ( System.Exception e )
            {
                // An exception sets loginError to EXCEPTION but leaves loginErrorDescription as it
                // was, and the caller's callback is not invoked.
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                loginError = ErrorType.EXCEPTION;
                return LoginState.ERROR;
            }
        }

        /// <summary>
        /// Continues RegisterEmail after the connection reset. On success the email flow takes over
        /// and reports to OnRegisterEmail. On failure the caller's callback gets false directly,
        /// with no device re-login attempt.
        /// </summary>
        void OnResetForRegisterEmailPlayer( bool success )
        {
            if ( success )
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Reset success, now register email player in Email Flow", LogLevel.LOG_LEVEL_DEBUG );
                loginEmailFlow.RegisterEmailPlayer( registerEmailEmailAddress, registerEmailPassword, OnRegisterEmail );
                // _deviceId is refreshed from the device identifier right after the email flow
                // starts, whether or not registration later succeeds.
                _deviceId = getDeviceIdentifier();
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Reset failed, set error details and return developer RegisterEmail callback...", LogLevel.LOG_LEVEL_DEBUG );
                // An error already recorded by Reset is kept. SEND_ERROR and a generic description
                // are filled in only when loginError still reads NO_ERROR, so a caller receiving
                // false always finds some error set.
                if ( Gluon.Instance.loginError == ErrorType.NO_ERROR )
                {
                    loginError = ErrorType.SEND_ERROR;
                    loginErrorDescription = "Connection reset failed prior to Email register";
                }
                callersOnRegisterEmail( false );
            }
        }

        /// <summary>
        /// Receives the email flow's registration result and passes success straight through. On
        /// failure it logs in with the device again, and the caller is told false either here or in
        /// OnDeviceLoginForRegisterEmailFailure.
        /// </summary>
        private void OnRegisterEmail( bool success )
        {
            if ( success )
            {

                callersOnRegisterEmail( success );

            }
            else
            {
                GluonClient.Instance.LogMessage( "Since Register failed we need to re-login to device", LogLevel.LOG_LEVEL_DEBUG );
                // The registration error is saved before AuthenticateDevice runs, because the
                // device login can overwrite loginError and loginErrorDescription. Parsing the
                // enum's name with Enum.Parse gives back the same ErrorType: SEND_ERROR becomes
                // the text SEND_ERROR and then SEND_ERROR again.
                registerEmailError = ( ErrorType )Enum.Parse( typeof( ErrorType ), loginError.ToString(), true );
                registerEmailErrorDescription = loginErrorDescription;

                // The state AuthenticateDevice returns right away decides which path reports to
                // the caller: this method or the completion handler passed in.
                AuthenticationState authenticationState = AuthenticateDevice( OnDeviceLoginForRegisterEmailFailure );

                // An AUTHENTICATING result leaves the outcome to OnDeviceLoginForRegisterEmailFailure.
                // Any other state is handled here: the saved registration error goes back into
                // loginError, the caller gets false, and the client disconnects.
                if ( authenticationState != AuthenticationState.AUTHENTICATING )
                {
                    GluonClient.Instance.LogMessage( "AuthenticateDevice returned " + authenticationState + " after RegisterEmail failed, this was not expected.. trigger developer's RegisterEmail callback and OnDisconnected", LogLevel.LOG_LEVEL_WARN );
                    // Restoring the saved values makes the caller see why registration failed, not
                    // the outcome of the device login attempt.
                    loginError = ( ErrorType )Enum.Parse( typeof( ErrorType ), registerEmailError.ToString(), true );
                    loginErrorDescription = registerEmailErrorDescription;
                    callersOnRegisterEmail( false );
                    // The disconnect runs after the callback and ends the session when the device
                    // login could not be restarted.
                    OnDisconnectedByClient( DisconnectReason.ClientInitiated, "Failed to re-Login with device after RegisterEmail failed" );
                }
            }
        }

        /// <summary>
        /// Completion handler for the device re-login started by OnRegisterEmail. In both branches
        /// the caller receives false, because the registration itself failed; success here only
        /// means the device session is back.
        /// </summary>
        private void OnDeviceLoginForRegisterEmailFailure( bool success )
        {
            if ( success )
            {
                // On this branch loginError is not restored from registerEmailError, so it holds
                // whatever the device login left there.
                callersOnRegisterEmail.Invoke( false );
            }
            else
            {
                // The log records the device login's error before it is replaced by the saved
                // registration error below.
                GluonClient.Instance.LogMessage( "[GluonImpl] AuthenticateDevice failed after RegisterEmail failure, loginError: " + loginError + ", loginErrorDescription: " + loginErrorDescription, LogLevel.LOG_LEVEL_WARN );

                // Same restore, report, then disconnect sequence as the non-AUTHENTICATING branch
                // of OnRegisterEmail.
                loginError = ( ErrorType )Enum.Parse( typeof( ErrorType ), registerEmailError.ToString(), true );
                loginErrorDescription = registerEmailErrorDescription;
                callersOnRegisterEmail.Invoke( false );

                OnDisconnectedByClient( DisconnectReason.ClientInitiated, "Failed to re-Login with device after RegisterEmail failed" );
            }
        }

        /// <summary>
        /// Follows RegisterEmail step for step, with its own associateEmail fields,
        /// callersOnAssociateEmail and messages, but ends in
        /// loginEmailFlow.AssociateEmailToAdditionalPlayer. Both flows share loginError,
        /// loginErrorDescription, rawPassword and the connection reset.
        /// </summary>
        public override LoginState AssociateEmailToAdditionalPlayer( string email, string password, LoginEmailFlow.OnEmailLoginCompleteDelegate onEmailLoginComplete )
        {
            try
            {
                // hydrate our loginId from PlayerPrefs if unset
                if ( String.IsNullOrEmpty( Gluon.Instance.loginId ) )
                {
                    // Same loginId lookup order as RegisterEmail: the field, then PlayerPrefs,
                    // then the device identifier.
                    Gluon.Instance.loginId = PlayerPrefs.GetString( "GluonLoginId", string.Empty);
                }

                // if we don't have a loginId then calculate it based on the device id 
                if ( String.IsNullOrEmpty( Gluon.Instance.loginId ) )
                {
                    Gluon.Instance.loginId = getDeviceIdentifier();
                }

                if ( String.IsNullOrEmpty( Gluon.Instance.loginId ) )
                {
                    loginError = ErrorType.SEND_ERROR;
                    loginErrorDescription = "Unable to set the device Id";
                    return LoginState.ERROR;
                }

                // Same checks as RegisterEmail: NONE is an error, EMAIL or FACEBOOK returns
                // ALREADY_LOGGED_IN, and any other login type continues.
                if ( loginType == LoginType.NONE )
                {
                    loginError = ErrorType.NOT_LOGGED_IN;
                    loginErrorDescription = "Login() must be called successfully prior to AssociateEmailToAdditionalPlayer";
                    return LoginState.ERROR;
                }

                if ( loginType == LoginType.EMAIL || loginType == LoginType.FACEBOOK )
                {
                    loginError = ErrorType.ALREADY_LOGGED_IN;
                    loginErrorDescription = "Already Logged in with: " + loginType + ", need to first Logout";
                    return LoginState.ALREADY_LOGGED_IN;
                }

                GluonClient.Instance.LogMessage( "[GluonImpl] Logged in with DEVICE as intended, resetting, then calling AssociateEmailToAdditionalPlayer...", LogLevel.LOG_LEVEL_DEBUG );

                // rawPassword is also written by RegisterEmail, so it holds the password from
                // whichever of the two flows started last.
                associateEmailEmailAddress = email;
                associateEmailPassword = password;
                rawPassword = password;
                callersOnAssociateEmail = onEmailLoginComplete;

                Reset( OnResetForAssociateEmailPlayer );
                return LoginState.LOGIN_IN_PROGRESS;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                loginError = ErrorType.EXCEPTION;
                return LoginState.ERROR;
            }
        }

        /// <summary>
        /// Continues AssociateEmailToAdditionalPlayer after the reset. It hands the stored
        /// credentials to the email flow with OnAssociateEmail as the completion, then refreshes
        /// _deviceId. If the reset fails, it reports false to the caller without logging in again.
        /// </summary>
        void OnResetForAssociateEmailPlayer( bool success )
        {
            if ( success )
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Reset success, now associate email player in Email Flow", LogLevel.LOG_LEVEL_DEBUG );
                loginEmailFlow.AssociateEmailToAdditionalPlayer( associateEmailEmailAddress, associateEmailPassword, OnAssociateEmail );
                _deviceId = getDeviceIdentifier();
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Reset failed, set error details and return developer AssociateEmail callback...", LogLevel.LOG_LEVEL_DEBUG );
                // As in the register flow, SEND_ERROR is filled in only when Reset left loginError
                // at NO_ERROR.
                if ( Gluon.Instance.loginError == ErrorType.NO_ERROR )
                {
                    loginError = ErrorType.SEND_ERROR;
                    loginErrorDescription = "Connection reset failed prior to Email association";
                }
                callersOnAssociateEmail( false );
            }
        }

        /// <summary>
        /// Passes success through. On failure it saves the association error and logs in with the
        /// device again. If the login is still AUTHENTICATING, reporting is left to
        /// OnDeviceLoginForAssociateEmailFailure.
        /// </summary>
        private void OnAssociateEmail( bool success )
        {
            if ( success )
            {

                callersOnAssociateEmail( success );

            }
            else
            {
                GluonClient.Instance.LogMessage( "Since association failed we need to re-login to device", LogLevel.LOG_LEVEL_DEBUG );
                // Copy of the association error taken before AuthenticateDevice can overwrite the
                // shared loginError fields.
                associateEmailError = ( ErrorType )Enum.Parse( typeof( ErrorType ), loginError.ToString(), true );
                associateEmailErrorDescription = loginErrorDescription;

                AuthenticationState authenticationState = AuthenticateDevice( OnDeviceLoginForAssociateEmailFailure );

                // An AUTHENTICATING result leaves reporting to OnDeviceLoginForAssociateEmailFailure. Any
                // other state restores the saved error, reports failure and disconnects here.
                if ( authenticationState != AuthenticationState.AUTHENTICATING )
                {
                    GluonClient.Instance.LogMessage( "AuthenticateDevice returned " + authenticationState + " after AssociateEmailToAnotherPlayer failed, this was not expected.. trigger developer's AssociateEmailToAnotherPlayer callback and OnDisconnected", LogLevel.LOG_LEVEL_WARN );
                    loginError = ( ErrorType )Enum.Parse( typeof( ErrorType ), associateEmailError.ToString(), true );
                    loginErrorDescription = associateEmailErrorDescription;
                    // The caller is told false before the disconnect starts.
                    callersOnAssociateEmail( false );
                    OnDisconnectedByClient( DisconnectReason.ClientInitiated, "Failed to re-Login with device after AssociateEmailToAdditionalPlayer failed" );
                }
            }
        }

        /// <summary>
        /// Ends the associate-email failure path, and the caller always receives false. If the
        /// device re-login failed, the association error is restored first and the client
        /// disconnects afterwards.
        /// </summary>
        private void OnDeviceLoginForAssociateEmailFailure( bool success )
        {
            if ( success )
            {
                // As in the register flow, the saved association error is not copied back on this
                // branch.
                callersOnAssociateEmail( false );
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] AuthenticateDevice failed after AssociateEmailToAdditionalPlayer failure, loginError: " + loginError + ", loginErrorDescription: " + loginErrorDescription, LogLevel.LOG_LEVEL_WARN );

                loginError = ( ErrorType )Enum.Parse( typeof( ErrorType ), associateEmailError.ToString(), true );
                loginErrorDescription = associateEmailErrorDescription;
                callersOnAssociateEmail( false );
                OnDisconnectedByClient( DisconnectReason.ClientInitiated, "Failed to re-Login with device after AssociateEmailToAdditionalPlayer failed" );
            }
        }

        /// <summary>
        /// Logs out an email session. The bool only says the logout started. OnLogoutEmail is
        /// called once DisconnectInternal finishes, by way of OnDisconnectedForLogoutEmail.
        /// </summary>
        private bool LogoutEmail( Gluon.OnLogoutDelegate OnLogoutEmail )
        {
            try
            {
                // loginType is cleared before anything else, so even if a later step throws, a
                // following RegisterEmail call hits the NONE check.
                Gluon.Instance.loginType = LoginType.NONE;
                GluonClient.Instance.LogMessage( "[GluonImpl] Logging out of Email.", LogLevel.LOG_LEVEL_INFO );

                // Kept in a field because the disconnect completes later, and
                // OnDisconnectedForLogoutEmail has no parameter to carry the callback.
                onLogoutEmailInternal = OnLogoutEmail;

                // clear stored secrets
                GluonClient.Instance.LogMessage( "[GluonImpl] Resetting EncryptedLogin and EmailAddress in PlayerPrefs, then disconnecting", LogLevel.LOG_LEVEL_DEBUG );
                Gluon.Instance.emailAddress = string.Empty;
                // The HasKey checks limit the deletes to keys that exist. Save then writes the
                // removals to persistent storage before the disconnect begins.
                if ( PlayerPrefs.HasKey( "EmailHash" ) )
                {
                    PlayerPrefs.DeleteKey("EmailHash");
                }
                if ( PlayerPrefs.HasKey( "EmailAddress" ) )
                {
                    PlayerPrefs.DeleteKey("EmailAddress");
                }
                PlayerPrefs.Save();

                // The disconnect starts only after PlayerPrefs is saved, so the stored email data
                // is already gone when the logout callback fires.
                DisconnectInternal( OnDisconnectedForLogoutEmail );
                return true;
            }
            catch ( System.Exception e )
            {
                // An exception returns false. If it happens before DisconnectInternal,
                // OnLogoutEmail is never called, although loginType may already be NONE.
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return false;
            }
        }

        /// <summary>
        /// Disconnect handler for LogoutEmail; it forwards to the callback stored in
        /// onLogoutEmailInternal.
        /// </summary>
        void OnDisconnectedForLogoutEmail()
        {
            GluonClient.Instance.LogMessage( "[GluonImpl] OnDisconnectedForLogoutEmail hit, trigger OnLogoutEmail callback", LogLevel.LOG_LEVEL_DEBUG );
            onLogoutEmailInternal();
        }

        /// <summary>
        /// Returns a message object in both branches. When connected, GluonInternal sends at once.
        /// Otherwise an unsent message is returned now and sent later by
        /// OnConnectedForGetCurrentUTCTime, so the caller holds the same instance whose response is
        /// set on the connect-failure path.
        /// </summary>
        public override GetCurrentUTCTimeMessage GetCurrentUTCTime( GetCurrentUTCTimeMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            if ( GluonClient.Instance.IsConnected() )
            {
                // Connected path: GluonInternal builds and sends the message itself, and its
                // return value is passed back unchanged.
                return GluonInternal.GetCurrentUTCTime( deleg, timeoutInSeconds );
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] We need to connect in order to GetCurrentUTCTime...", LogLevel.LOG_LEVEL_DEBUG );
                // The message, delegate and timeout go into fields because the connect handler
                // receives only a success flag.
                getCurrentUTCTimeMessage = new GetCurrentUTCTimeMessage();
                callersUTCTimeDelegate = deleg;
                callersUTCTimeTimeout = timeoutInSeconds;
                // The handler passed here clears GluonClient's OnConnectedForGetCurrentUTCTime
                // field as its first step.
                ConnectForGetCurrentUTCTime( OnConnectedForGetCurrentUTCTime );
                return getCurrentUTCTimeMessage;
            }
        }

        private void OnConnectedForGetCurrentUTCTime( bool success )
        {
            // Clearing GluonClient's stored handler before anything else means this method is not
            // reached again through that field on a later connection.
            GluonClient.Instance.OnConnectedForGetCurrentUTCTime = null; // clear the callback

            if ( success )
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Connected - now we can GetCurrentUTCTime", LogLevel.LOG_LEVEL_DEBUG );
                // Picks the Send overload by which optional values were supplied. With a delegate
                // and a 5-second timeout it calls Send(delegate, 5f); with only the timeout,
                // Send(5f); with only the delegate, Send(delegate); with neither, the
                // parameterless Send().
                if ( callersUTCTimeTimeout != null && callersUTCTimeDelegate != null )
                {
                    getCurrentUTCTimeMessage.Send( callersUTCTimeDelegate, (float)callersUTCTimeTimeout );
                }
                else if ( callersUTCTimeTimeout != null )
                {
                    getCurrentUTCTimeMessage.Send( (float)callersUTCTimeTimeout );
                }
                else if ( callersUTCTimeDelegate != null )
                {
                    getCurrentUTCTimeMessage.Send( callersUTCTimeDelegate );
                }
                else
                {
                    getCurrentUTCTimeMessage.Send();
                }
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Failed to connect to Edge for GetCurrentUTCTime", LogLevel.LOG_LEVEL_WARN );

                // best path forward is to call the callback with failure using the loginError and loginErrorDescription
                getCurrentUTCTimeMessage.response = new GetCurrentUTCTimeResponse();
                // A FAILURE response is placed on the pending message, so both the delegate and
                // anyone holding the returned message can read the failure from response.
                // errorType and description are copied from loginError and loginErrorDescription,
                // and action is set to DISCARD.
                getCurrentUTCTimeMessage.response.status = GluonResponseStatus.FAILURE;
                getCurrentUTCTimeMessage.response.errorType = Gluon.Instance.loginError;
                getCurrentUTCTimeMessage.response.description = Gluon.Instance.loginErrorDescription;
                getCurrentUTCTimeMessage.response.action = ErrorAction.DISCARD;

                // With no delegate nobody is called back, and the failure can be seen only on the
                // returned message's response.
                if ( callersUTCTimeDelegate != null )
                {
                    callersUTCTimeDelegate( getCurrentUTCTimeMessage );
                }
            }
        }

        /// <summary>
        /// Same connect-if-needed pattern as GetCurrentUTCTime. The message is built with email and
        /// gameId before connecting, so the pending request already carries its payload.
        /// </summary>
        public override ForgotEmailPasswordMessage ForgotEmailPassword( string email, string gameId, ForgotEmailPasswordMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            if ( GluonClient.Instance.IsConnected() )
            {
                return GluonInternal.ForgotEmailPassword( email, gameId, deleg, timeoutInSeconds );
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] We need to connect in order to call ForgotEmailPassword...", LogLevel.LOG_LEVEL_DEBUG );
                forgotEmailPasswordMessage = new ForgotEmailPasswordMessage( email, gameId );
                callersForgotEmailDelegate = deleg;
                callersForgotEmailTimeout = timeoutInSeconds;
                ConnectForForgotEmailPassword( OnConnectedForForgotEmailPassword );
                return forgotEmailPasswordMessage;
            }
        }

        private void OnConnectedForForgotEmailPassword( bool success )
        {
            GluonClient.Instance.OnConnectedForForgotEmailPassword = null; // clear the callback

            if ( success )
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Connected - now we can call ForgotEmailPassword", LogLevel.LOG_LEVEL_DEBUG );
                // Same four-way overload choice as in OnConnectedForGetCurrentUTCTime, using the
                // stored forgot-password delegate and timeout.
                if ( callersForgotEmailTimeout != null && callersForgotEmailDelegate != null )
                {
                    forgotEmailPasswordMessage.Send( callersForgotEmailDelegate, (float)callersForgotEmailTimeout );
                }
                else if ( callersForgotEmailTimeout != null )
                {
                    forgotEmailPasswordMessage.Send( (float)callersForgotEmailTimeout );
                }
                else if ( callersForgotEmailDelegate != null )
                {
                    forgotEmailPasswordMessage.Send( callersForgotEmailDelegate );
                }
                else
                {
                    forgotEmailPasswordMessage.Send();
                }
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Failed to connect to Edge for ForgotEmailPassword", LogLevel.LOG_LEVEL_WARN );

                // best path forward is to call the callback with failure using the loginError and loginErrorDescription
                forgotEmailPasswordMessage.response = new ForgotEmailPasswordResponse();
                // On connect failure the pending message gets a FAILURE response built from the
                // login error fields, and the delegate, if any, receives it.
                forgotEmailPasswordMessage.response.status = GluonResponseStatus.FAILURE;
                forgotEmailPasswordMessage.response.errorType = Gluon.Instance.loginError;
                forgotEmailPasswordMessage.response.description = Gluon.Instance.loginErrorDescription;
                forgotEmailPasswordMessage.response.action = ErrorAction.DISCARD;

                if ( callersForgotEmailDelegate != null )
                {
                    callersForgotEmailDelegate( forgotEmailPasswordMessage );
                }
            }
        }

        /// <summary>
        /// Connect-if-needed request like ForgotEmailPassword. The old and new passwords are held
        /// in the message object while the connection is made.
        /// </summary>
        public override UpdateEmailPasswordMessage UpdateEmailPassword( string email, string oldPassword, string newPassword, string gameId, UpdateEmailPasswordMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            if ( GluonClient.Instance.IsConnected() )
            {
                return GluonInternal.UpdateEmailPassword( email, oldPassword, newPassword, gameId, deleg, timeoutInSeconds );
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] We need to connect in order to call UpdateEmailPassword...", LogLevel.LOG_LEVEL_DEBUG );
                updateEmailPasswordMessage = new UpdateEmailPasswordMessage( email, oldPassword, newPassword, gameId );
                callersUpdateEmailDelegate = deleg;
                callersUpdateEmailTimeout = timeoutInSeconds;
                ConnectForUpdateEmailPassword( OnConnectedForUpdateEmailPassword );
                return updateEmailPasswordMessage;
            }
        }

        private void OnConnectedForUpdateEmailPassword( bool success )
        {
            // Cleared first, like the other connect handlers, before the stored update request is
            // sent or failed.
            GluonClient.Instance.OnConnectedForUpdateEmailPassword = null; // clear the callback

            if ( success )
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Connected - now we can call UpdateEmailPassword", LogLevel.LOG_LEVEL_DEBUG );
                if ( callersUpdateEmailTimeout != null && callersUpdateEmailDelegate != null )
                {
                    updateEmailPasswordMessage.Send( callersUpdateEmailDelegate, (float)callersUpdateEmailTimeout );
                }
                else if ( callersUpdateEmailTimeout != null )
                {
                    updateEmailPasswordMessage.Send( (float)callersUpdateEmailTimeout );
                }
                else if ( callersUpdateEmailDelegate != null )
                {
                    updateEmailPasswordMessage.Send( callersUpdateEmailDelegate );
                }
                else
                {
                    updateEmailPasswordMessage.Send();
                }
            }
            else
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] Failed to connect to Edge for UpdateEmailPassword", LogLevel.LOG_LEVEL_WARN );

                // best path forward is to call the callback with failure using the loginError and loginErrorDescription
                updateEmailPasswordMessage.response = new UpdateEmailPasswordResponse();
                updateEmailPasswordMessage.response.status = GluonResponseStatus.FAILURE;
                updateEmailPasswordMessage.response.errorType = Gluon.Instance.loginError;
                updateEmailPasswordMessage.response.description = Gluon.Instance.loginErrorDescription;
                updateEmailPasswordMessage.response.action = ErrorAction.DISCARD;

                if ( callersUpdateEmailDelegate != null )
                {
                    callersUpdateEmailDelegate( updateEmailPasswordMessage );
                }
            }
        }

        /// <summary>
        /// Deprecated request that logs a warning on every call. It sends right away, without the
        /// connect-first step the email and time methods use. It returns the sent message, or null
        /// when building or sending it threw.
        /// </summary>
        public override GetCalendarEventMessage GetCalendarEvent( string calendarName, string eventName, int timezone, GetCalendarEventMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] DEPRECATED - GetCalendarEventSummary() should be used instead", LogLevel.LOG_LEVEL_WARN );

                GetCalendarEventMessage getCalendarEventMessage = new GetCalendarEventMessage( calendarName, eventName, timezone );

                // Overload choice by which of timeoutInSeconds and deleg is non-null. A timeout of
                // 10 with no delegate calls Send(10f).
                if ( timeoutInSeconds != null && deleg != null )
                {
                    getCalendarEventMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    getCalendarEventMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    getCalendarEventMessage.Send( deleg );
                }
                else
                {
                    getCalendarEventMessage.Send();
                }

                // Returned after Send, so the caller holds the request object that was just sent.
                return getCalendarEventMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                // A null return means the exception was logged through ExceptionDetailsToErrorLog;
                // the delegate is not called here.
                return null;
            }
        }

        /// <summary>
        /// Deprecated multi-calendar query. The calendar names, time range, timezone, and tag and
        /// state filters all go unchanged into the message constructor.
        /// </summary>
        public override GetCalendarEventsMessage GetCalendarEvents( List<string> calendarNames, long startTime, long endTime, int timezone, List<string> tagsFilter, List<CalendarEventState> stateFilter, GetCalendarEventsMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                GluonClient.Instance.LogMessage( "[GluonImpl] DEPRECATED - GetCalendarEventSummaries() should be used instead", LogLevel.LOG_LEVEL_WARN );

                GetCalendarEventsMessage getCalendarEventsMessage = new GetCalendarEventsMessage( calendarNames, startTime, endTime, timezone, tagsFilter, stateFilter );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    getCalendarEventsMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    getCalendarEventsMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    getCalendarEventsMessage.Send( deleg );
                }
                else
                {
                    getCalendarEventsMessage.Send();
                }

                return getCalendarEventsMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        /// <summary>
        /// Non-deprecated counterpart of GetCalendarEvents that filters by event names instead of
        /// tags and states, and logs no warning.
        /// </summary>
        public override GetCalendarEventSummariesMessage GetCalendarEventSummaries( List<string> calendarNames, List<string> eventNames, long startTime, long endTime, int timezone, GetCalendarEventSummariesMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                GetCalendarEventSummariesMessage getCalendarEventSummariesMessage = new GetCalendarEventSummariesMessage( calendarNames, eventNames, startTime, endTime, timezone );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    getCalendarEventSummariesMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    getCalendarEventSummariesMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    getCalendarEventSummariesMessage.Send( deleg );
                }
                else
                {
                    getCalendarEventSummariesMessage.Send();
                }

                return getCalendarEventSummariesMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        /// <summary>
        /// Non-deprecated counterpart of GetCalendarEvent, taking the same calendar name, event
        /// name and timezone, with no warning.
        /// </summary>
        public override GetCalendarEventSummaryMessage GetCalendarEventSummary( string calendarName, string eventName, int timezone, GetCalendarEventSummaryMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                GetCalendarEventSummaryMessage getCalendarEventSummaryMessage = new GetCalendarEventSummaryMessage( calendarName, eventName, timezone );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    getCalendarEventSummaryMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    getCalendarEventSummaryMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    getCalendarEventSummaryMessage.Send( deleg );
                }
                else
                {
                    getCalendarEventSummaryMessage.Send();
                }

                return getCalendarEventSummaryMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        /// <summary>
        /// Requests a catalog page. The base and variant catalog names, sort order, pageIndex and
        /// productsPerPage go straight into the message without being checked here.
        /// </summary>
        public override GetCatalogMessage GetCatalog( string baseCatalogName, List<string> variantCatalogNames, List<CatalogSort> sorting, int pageIndex, int productsPerPage, GetCatalogMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                GetCatalogMessage getCatalogMessage = new GetCatalogMessage( baseCatalogName, variantCatalogNames, sorting, pageIndex, productsPerPage );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    getCatalogMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    getCatalogMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    getCatalogMessage.Send( deleg );
                }
                else
                {
                    getCatalogMessage.Send();
                }

                return getCatalogMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        /// <summary>
        /// Sends the given payload object to the custom game server named by cgsId, using the same
        /// overload choice and null-on-exception return as the other requests.
        /// </summary>
        public override CustomGameServerMessageMessage CustomGameServerMessage( object payload, string cgsId, CustomGameServerMessageMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                CustomGameServerMessageMessage customGameServerMessage = new CustomGameServerMessageMessage( payload, cgsId );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    customGameServerMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    customGameServerMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    customGameServerMessage.Send( deleg );
                }
                else
                {
                    customGameServerMessage.Send();
                }

                return customGameServerMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        /// <summary>
        /// onCustomGameServer is a multicast delegate. Adding the same handler twice makes it run
        /// twice per notification, and each Remove takes out one occurrence. Removing a handler
        /// that was never added leaves the list unchanged.
        /// </summary>
        public override void AddCustomGameServerCallback( Gluon.OnCustomGameServerNotification deleg )
        {
            onCustomGameServer += deleg;
        }

        public override void RemoveCustomGameServerCallback( Gluon.OnCustomGameServerNotification deleg )
        {
            onCustomGameServer -= deleg;
        }

        /// <summary>
        /// Requests the rooms this player has joined; the message takes no arguments.
        /// </summary>
        public override GetJoinedRoomsMessage GetJoinedRooms( GetJoinedRoomsMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                GetJoinedRoomsMessage getJoinedRoomsMessage = new GetJoinedRoomsMessage();

                if ( timeoutInSeconds != null && deleg != null )
                {
                    getJoinedRoomsMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    getJoinedRoomsMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    getJoinedRoomsMessage.Send( deleg );
                }
                else
                {
                    getJoinedRoomsMessage.Send();
                }

                return getJoinedRoomsMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        public override GetPlayersInRoomMessage GetPlayersInRoom( string roomName, GetPlayersInRoomMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                GetPlayersInRoomMessage getPlayersInRoomMessage = new GetPlayersInRoomMessage( roomName );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    getPlayersInRoomMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    getPlayersInRoomMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    getPlayersInRoomMessage.Send( deleg );
                }
                else
                {
                    getPlayersInRoomMessage.Send();
                }

                return getPlayersInRoomMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        /// <summary>
        /// Like the other room requests, this sends at once. A null return means an exception was
        /// logged, not that the server refused.
        /// </summary>
        public override JoinRoomMessage JoinRoom( string roomName, JoinRoomMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                JoinRoomMessage joinRoomMessage = new JoinRoomMessage( roomName );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    joinRoomMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    joinRoomMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    joinRoomMessage.Send( deleg );
                }
                else
                {
                    joinRoomMessage.Send();
                }

                return joinRoomMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        public override LeaveRoomMessage LeaveRoom( string roomName, LeaveRoomMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                LeaveRoomMessage leaveRoomMessage = new LeaveRoomMessage( roomName );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    leaveRoomMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    leaveRoomMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    leaveRoomMessage.Send( deleg );
                }
                else
                {
                    leaveRoomMessage.Send();
                }

                return leaveRoomMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        /// <summary>
        /// The multicast rules described for AddCustomGameServerCallback also apply to the private
        /// and room message handlers.
        /// </summary>
        public override void AddReceivePrivateMessageCallback( Gluon.OnReceivePrivateMessageNotification deleg )
        {
            onReceivePrivateMessage += deleg;
        }

        public override void RemoveReceivePrivateMessageCallback( Gluon.OnReceivePrivateMessageNotification deleg )
        {
            onReceivePrivateMessage -= deleg;
        }

        public override void AddReceiveRoomMessageCallback( Gluon.OnReceiveRoomMessageNotification deleg )
        {
            onReceiveRoomMessage += deleg;
        }

        public override void RemoveReceiveRoomMessageCallback( Gluon.OnReceiveRoomMessageNotification deleg )
        {
            onReceiveRoomMessage -= deleg;
        }

        /// <summary>
        /// Sends message to the recipient named by to, sending immediately with no connection check
        /// first.
        /// </summary>
        public override SendPrivateMessageMessage SendPrivateMessage( string to, string message, SendPrivateMessageMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                SendPrivateMessageMessage sendPrivateMessageMessage = new SendPrivateMessageMessage( to, message );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    sendPrivateMessageMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    sendPrivateMessageMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    sendPrivateMessageMessage.Send( deleg );
                }
                else
                {
                    sendPrivateMessageMessage.Send();
                }

                return sendPrivateMessageMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }

        /// <summary>
        /// Room counterpart of SendPrivateMessage. The room name and text go into the message, and
        /// the send path is the same.
        /// </summary>
        public override SendRoomMessageMessage SendRoomMessage( string room, string message, SendRoomMessageMessage.OnResponse deleg, float? timeoutInSeconds )
        {
            try
            {
                SendRoomMessageMessage sendRoomMessageMessage = new SendRoomMessageMessage( room, message );

                if ( timeoutInSeconds != null && deleg != null )
                {
                    sendRoomMessageMessage.Send( deleg, (float)timeoutInSeconds );
                }
                else if ( timeoutInSeconds != null )
                {
                    sendRoomMessageMessage.Send( (float)timeoutInSeconds );
                }
                else if ( deleg != null )
                {
                    sendRoomMessageMessage.Send( deleg );
                }
                else
                {
                    sendRoomMessageMessage.Send();
                }

                return sendRoomMessageMessage;
            }
            catch ( System.Exception e )
            {
                GluonClient.Instance.ExceptionDetailsToErrorLog( e, Environment.StackTrace );
                return null;
            }
        }
    }
}
