/*
 * Drives email sign-in, registration and linking an email to another player against the Gluon
 * backend, and records the outcome. Each public entry point stores the caller's completion
 * delegate in one shared field, then starts an asynchronous request whose reply lands in a
 * matching private handler. On success the handler copies identity and session data from the
 * response into Gluon.Instance, writes it to PlayerPrefs and saves. On failure it records the
 * error on Gluon.Instance. Either way the handler reports through TriggerCallersLoginDelegate,
 * which keeps exceptions thrown by the caller's delegate from escaping into the reply handler.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using zenmetor.Telbeto;
using zenmetor.Telbeto.Internal;
using UnityEngine;

public class LoginEmailFlow
{
    /// <summary>
    /// Invokes the stored completion delegate, if one is set, with the result. An exception thrown
    /// by the delegate is caught and passed to GluonClient.OnException with a combined trace
    /// instead of propagating.
    /// </summary>
    private void TriggerCallersLoginDelegate(bool success)
    {
	if (this.onEmailLoginComplete != null)
        {
            try
            {
                this.onEmailLoginComplete(success);
            }
            catch (Exception exception)
            {
                // Skipping one frame drops this method itself, so the captured trace begins at the
                // handler that reported the result. The exception's own frames come first and
                // these are appended after them, giving one list from the throw site back out
                // through the caller.
                StackTrace capturedTrace = new StackTrace(1, true);
                StackTrace exceptionTrace = new StackTrace(exception, true);
                List<StackFrame> frames = exceptionTrace.GetFrames().ToList();
                frames.AddRange(capturedTrace.GetFrames().ToList());
                GluonClient.Instance.OnException(exception, frames);
            }
        }
    }

    /// <summary>
    /// Reply handler for LoginEmailPlayer; aepm.request carries the email that was sent.
    /// </summary>
    private void OnAuthenticated(AuthenticateEmailPlayerMessage aepm)
    {
        GluonClient.Instance.LogMessage("[EmailFlow] OnAuthenticated called!", LogLevel.LOG_LEVEL_INFO);
        if (aepm.succeeded == true)
        {
	        string combo = aepm.request.email + ":" + GluonImpl.Instance.rawPassword;
	        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(combo);
            string hash = Encryption.EncryptAES(bytes,Constants.AesKey);

            GluonClient.Instance.LogMessage("[EmailFlow] Authenticate Email Successful!", LogLevel.LOG_LEVEL_INFO);
			// Identity fields are copied into the shared Gluon state before persisting, since
			// several PlayerPrefs writes below read their values back from Gluon.Instance.
			Gluon.Instance.zenmetorId = aepm.response.zenmetorId;
			Gluon.Instance.loginId = aepm.response.loginId;
			Gluon.Instance.session = aepm.response.session;
			Gluon.Instance.playerInfo.playerId = aepm.response.playerInfo.playerId;
			Gluon.Instance.playerInfo.nickName = aepm.response.playerInfo.nickName;
			Gluon.Instance.loginType = LoginType.EMAIL;
			Gluon.Instance.emailAddress = aepm.request.email;
	        PlayerPrefs.SetString("LastLoginType", "Email");
            PlayerPrefs.SetString("EmailHash", hash);
			PlayerPrefs.SetString("EmailAddress", Gluon.Instance.emailAddress);
            PlayerPrefs.SetString("PlayerId", Gluon.Instance.playerInfo.playerId);
            PlayerPrefs.SetString("GluonLoginId", Gluon.Instance.loginId);
            // A null or empty session removes any saved Session key, so a later read won't find a
            // value from an earlier login.
            if (string.IsNullOrEmpty(aepm.response.session))
            {
                if (PlayerPrefs.HasKey("Session"))
                {
                    PlayerPrefs.DeleteKey("Session");
                }
            }
            else
            {
                PlayerPrefs.SetString("Session", aepm.response.session);
            }
            // All keys are flushed to storage before the caller is notified, so the caller sees
            // persisted state.
            PlayerPrefs.Save();
			this.TriggerCallersLoginDelegate(true);
        }
        else
        {
            GluonClient.Instance.LogMessage("[EmailFlow] OnAuthenticated Failed!", LogLevel.LOG_LEVEL_INFO);
            GluonClient.Instance.LogMessage("[EmailFlow] Error Type: " + aepm.response.errorType + "\nDescription: " + aepm.response.description, LogLevel.LOG_LEVEL_INFO);
			// The error type and a description prefixed with the operation name stay on
			// Gluon.Instance for the caller to read after receiving false.
			Gluon.Instance.loginError = aepm.response.errorType;
			Gluon.Instance.loginErrorDescription = "AuthenticateEmailPlayer error: " + aepm.response.description;
			this.TriggerCallersLoginDelegate(false);
        }
    }

	public delegate void OnEmailLoginCompleteDelegate(bool success);

	/// <summary>
	/// Sets the pending callback, picks a login id, then sends the authentication request;
	/// OnAuthenticated receives the reply.
	/// </summary>
	public void LoginEmailPlayer(string email, string password, OnEmailLoginCompleteDelegate oEA)
    {
		this.onEmailLoginComplete = oEA;
		GluonClient.Instance.LogMessage("[EmailFlow] Callback set, now attempting to login with email...", LogLevel.LOG_LEVEL_DEBUG);

		// The login id is taken from memory first, then from the id saved by an earlier successful
		// flow under GluonLoginId, then from the device identifier. The request is sent even if
		// all three are empty, with only a warning logged.
		if(string.IsNullOrEmpty(Gluon.Instance.loginId))
		{
			Gluon.Instance.loginId = PlayerPrefs.GetString("GluonLoginId", string.Empty);
		}

        if (string.IsNullOrEmpty(Gluon.Instance.loginId))
        {
            Gluon.Instance.loginId = SystemInfo.deviceUniqueIdentifier;
        }

		if (string.IsNullOrEmpty (Gluon.Instance.loginId)) {
			GluonClient.Instance.LogMessage("[EmailFlow] Somehow we were unable to set the device id", LogLevel.LOG_LEVEL_WARN);
		}

        GluonInternal.AuthenticateEmailPlayer(Gluon.Instance.loginId, email, password, Gluon.Instance.gameId, Gluon.Instance.platform, Gluon.Instance.store, this.OnAuthenticated, null);
    }

	/// <summary>
	/// Unlike LoginEmailPlayer, no fallback is applied here: Gluon.Instance.loginId is sent as it
	/// stands, and platform and store are not passed.
	/// </summary>
	public void RegisterEmailPlayer(string email, string password, OnEmailLoginCompleteDelegate oEA)
	{
		this.onEmailLoginComplete = oEA;
		GluonClient.Instance.LogMessage("[EmailFlow] Callback set, now attempting to register email...", LogLevel.LOG_LEVEL_DEBUG);
		GluonInternal.RegisterEmailPlayer(Gluon.Instance.loginId, email, password, Gluon.Instance.gameId, this.OnRegistered, null);
	}

	/// <summary>
	/// Passes platform and store like login does, but uses the current loginId without the
	/// PlayerPrefs or device fallback; OnAssociated handles the reply.
	/// </summary>
	public void AssociateEmailToAdditionalPlayer(string email, string password, OnEmailLoginCompleteDelegate oEA)
	{
		this.onEmailLoginComplete = oEA;
		GluonClient.Instance.LogMessage("[EmailFlow] Callback set, now attempting to associate email...", LogLevel.LOG_LEVEL_DEBUG);
		GluonInternal.AssociateEmailToAdditionalPlayer(Gluon.Instance.loginId, email, password, Gluon.Instance.gameId, Gluon.Instance.platform, Gluon.Instance.store, this.OnAssociated, null);
	}



	/// <summary>
	/// Same success and failure handling as OnAuthenticated, written with an early return in place
	/// of else; the failure text is prefixed with RegisterEmailPlayer.
	/// </summary>
	private void OnRegistered(RegisterEmailPlayerMessage repm)
	{
		GluonClient.Instance.LogMessage("[EmailFlow] OnRegistered called!", LogLevel.LOG_LEVEL_INFO);
		if (repm.succeeded == true)
		{
			string combo = repm.request.email + ":" + GluonImpl.Instance.rawPassword;
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(combo);
	        string hash = Encryption.EncryptAES(bytes,Constants.AesKey);
			
			GluonClient.Instance.LogMessage("[EmailFlow] Register Email Successful!", LogLevel.LOG_LEVEL_INFO);
			Gluon.Instance.zenmetorId = repm.response.zenmetorId;
			Gluon.Instance.loginId = repm.response.loginId;
			Gluon.Instance.session = repm.response.session;
			Gluon.Instance.playerInfo.playerId = repm.response.playerInfo.playerId;
			Gluon.Instance.playerInfo.nickName = repm.response.playerInfo.nickName;
			Gluon.Instance.loginType = LoginType.EMAIL;
			Gluon.Instance.emailAddress = repm.request.email;
	        PlayerPrefs.SetString("LastLoginType", "Email");
	        PlayerPrefs.SetString("EmailHash", hash);
			PlayerPrefs.SetString("EmailAddress", Gluon.Instance.emailAddress);
            PlayerPrefs.SetString("PlayerId", Gluon.Instance.playerInfo.playerId);
            PlayerPrefs.SetString("GluonLoginId", Gluon.Instance.loginId);
            if (string.IsNullOrEmpty(repm.response.session))
            {
                if (PlayerPrefs.HasKey("Session"))
                {
                    PlayerPrefs.DeleteKey("Session");
                }
            }
            else
            {
                PlayerPrefs.SetString("Session", repm.response.session);
            }
            PlayerPrefs.Save();
			this.TriggerCallersLoginDelegate(true);
			return;
		}
		GluonClient.Instance.LogMessage("[EmailFlow] OnRegistered Failed!", LogLevel.LOG_LEVEL_INFO);
		GluonClient.Instance.LogMessage("[EmailFlow] Error Type: " + repm.response.errorType + "\nDescription: " + repm.response.description, LogLevel.LOG_LEVEL_INFO);
		Gluon.Instance.loginError = repm.response.errorType;
		Gluon.Instance.loginErrorDescription = "RegisterEmailPlayer error: " + repm.response.description;
		this.TriggerCallersLoginDelegate(false);
	}

	/// <summary>
	/// Mirrors OnAuthenticated for the associate request, including overwriting loginId and session
	/// with the values in the response.
	/// </summary>
	private void OnAssociated(AssociateEmailToAdditionalPlayerMessage aepm)
	{
		GluonClient.Instance.LogMessage("[EmailFlow] OnAssociated called!", LogLevel.LOG_LEVEL_INFO);
		if (aepm.succeeded == true)
        {
            string combo = aepm.request.email + ":" + GluonImpl.Instance.rawPassword;
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(combo);
            string hash = Encryption.EncryptAES(bytes, Constants.AesKey);

            GluonClient.Instance.LogMessage("[EmailFlow] Associate Email Successful!", LogLevel.LOG_LEVEL_INFO);
			Gluon.Instance.zenmetorId = aepm.response.zenmetorId;
			Gluon.Instance.loginId = aepm.response.loginId;
			Gluon.Instance.session = aepm.response.session;
			Gluon.Instance.playerInfo.playerId = aepm.response.playerInfo.playerId;
			Gluon.Instance.playerInfo.nickName = aepm.response.playerInfo.nickName;
			Gluon.Instance.loginType = LoginType.EMAIL;
			Gluon.Instance.emailAddress = aepm.request.email;
	        PlayerPrefs.SetString("LastLoginType", "Email");
	        PlayerPrefs.SetString("EmailHash", hash);
			PlayerPrefs.SetString("EmailAddress", Gluon.Instance.emailAddress);
            PlayerPrefs.SetString("PlayerId", Gluon.Instance.playerInfo.playerId);
            PlayerPrefs.SetString("GluonLoginId", Gluon.Instance.loginId);
            if (string.IsNullOrEmpty(aepm.response.session))
            {
                if (PlayerPrefs.HasKey("Session"))
                {
                    PlayerPrefs.DeleteKey("Session");
                }
            }
            else
            {
                PlayerPrefs.SetString("Session", aepm.response.session);
            }
            PlayerPrefs.Save();
			this.TriggerCallersLoginDelegate(true);
		}
		else
		{
			GluonClient.Instance.LogMessage("[EmailFlow] OnAssociated Failed!", LogLevel.LOG_LEVEL_INFO);
			GluonClient.Instance.LogMessage("[EmailFlow] Error Type: " + aepm.response.errorType + "\nDescription: " + aepm.response.description, LogLevel.LOG_LEVEL_INFO);
			Gluon.Instance.loginError = aepm.response.errorType;
			Gluon.Instance.loginErrorDescription = "AssociateEmailToAdditionalPlayer error: " + aepm.response.description;
			this.TriggerCallersLoginDelegate(false);
		}
	}

	/// <summary>
	/// Holds one pending callback shared by all three flows. Starting a second flow before the
	/// first reply arrives replaces it, so both replies go to the newer delegate.
	/// </summary>
	public OnEmailLoginCompleteDelegate onEmailLoginComplete;
    public float? timeout;
}
