/*
 * Implements the Gluon facade as a lazily created singleton that forwards its work to
 * GluonClient.Instance, builds the load balancer URL during InitGluon, and runs the disconnect,
 * reset and login sequences. InitGluon must run first: it sets the client callbacks, creates
 * authenticatePlayerFlow and the two login flows, and picks the URL that later Connect calls use.
 * Each asynchronous operation stores the caller's delegate in a field and gives GluonClient or
 * authenticatePlayerFlow a private callback, which reads that field when the step finishes. Login
 * rebuilds the previous player's state from PlayerPrefs and then either connects fresh or resumes
 * with the stored login type. Think, the disconnect methods, Reset and Login catch exceptions and
 * pass them to ExceptionDetailsToErrorLog instead of throwing.
 */
global using TelbetoImpl = zenmetor.Telbeto.GluonImpl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Net.Sockets;
using System.Text;
using LZ4Sharp;

using Environment = System.Environment;

namespace zenmetor.Telbeto
{
	public sealed partial class GluonImpl : Gluon
	{
		/// <summary>
		/// Created in InitGluon, and again by Login if it is still null; it always gets
		/// OnDisconnectedUninitiatedWithDescription as its unexpected-disconnect handler.
		/// </summary>
		public AuthenticatePlayerFlow authenticatePlayerFlow;

		// Parameters we need to reattach
		Gluon.OnLoginDelegate callersOnLogin;
		Gluon.OnLogoutDelegate callersOnLogout;

		/// <summary>
		/// The application's disconnect callback from InitGluon; client-initiated, unexpected and
		/// failed-reset disconnects are all reported through it.
		/// </summary>
		public GluonClient.OnDisconnectedDelegateWithDescription onDisconnectedToClient;
		/// <summary>
		/// Caller's delegate from DisconnectInternal, invoked once authenticatePlayerFlow reports
		/// the disconnect or, when already disconnected, straight away.
		/// </summary>
		OnDisconnectedDelegateInternal onDisconnectedInternal;
		/// <summary>
		/// Set by Reset and read by OnConnectedForReset to report whether reconnecting succeeded.
		/// </summary>
		OnResetDelegate onResetInternal;
		Gluon.OnLogoutDelegate onLogoutEmailInternal;
		Gluon.OnLogoutDelegate onLogoutFacebookInternal;

		#region Email Parameters
		/// <summary>
		/// For each of login, register and associate, the Facebook and email completion delegates
		/// and the email credentials are kept in separate fields, so one operation's pending state
		/// is not overwritten by another.
		/// </summary>
		LoginFacebookFlow.OnFacebookLoginCompleteDelegate callersOnLoginFacebook;
		LoginEmailFlow.OnEmailLoginCompleteDelegate callersOnLoginEmail;
		string loginEmailEmailAddress;
		string loginEmailPassword;

		LoginFacebookFlow.OnFacebookLoginCompleteDelegate callersOnRegisterFacebook;
		LoginEmailFlow.OnEmailLoginCompleteDelegate callersOnRegisterEmail;
		string registerEmailEmailAddress;
		string registerEmailPassword;

		LoginFacebookFlow.OnFacebookLoginCompleteDelegate callersOnAssociateFacebook;
		LoginEmailFlow.OnEmailLoginCompleteDelegate callersOnAssociateEmail;
		string associateEmailEmailAddress;
		string associateEmailPassword;
		#endregion // Email Parameters

		public string rawPassword;
		bool usedNewRegisterPushNotification;

		/// <summary>
		/// Each flow pairs with an error code and description field for the register and associate
		/// operations.
		/// </summary>
		LoginFacebookFlow loginFacebookFlow;
		ErrorType registerFacebookError;
		string registerFacebookErrorDescription;
		ErrorType associateFacebookError;
		string associateFacebookErrorDescription;

		LoginEmailFlow loginEmailFlow;
		ErrorType registerEmailError;
		string registerEmailErrorDescription;
		ErrorType associateEmailError;
		string associateEmailErrorDescription;

		/// <summary>
		/// The UTC time, forgot-password and update-password requests each keep a message, the
		/// caller's response delegate and an optional timeout until their dedicated connect
		/// callback runs.
		/// </summary>
		GetCurrentUTCTimeMessage getCurrentUTCTimeMessage;
		GetCurrentUTCTimeMessage.OnResponse callersUTCTimeDelegate;
		float? callersUTCTimeTimeout;

		ForgotEmailPasswordMessage forgotEmailPasswordMessage;
		ForgotEmailPasswordMessage.OnResponse callersForgotEmailDelegate;
		float? callersForgotEmailTimeout;

		UpdateEmailPasswordMessage updateEmailPasswordMessage;
		UpdateEmailPasswordMessage.OnResponse callersUpdateEmailDelegate;
		float? callersUpdateEmailTimeout;

		#region Notification Methods

		/// <summary>
		/// One handler slot for each kind of server notification.
		/// </summary>
		OnCustomGameServerNotification onCustomGameServer;
		OnReceivePrivateMessageNotification onReceivePrivateMessage;
		OnReceiveRoomMessageNotification onReceiveRoomMessage;
		OnGroupAttributesModifiedNotification onGroupAttributesModified;
		OnGroupInviteNotification onGroupInvite;
		OnGroupMembershipModifiedNotification onGroupMembershipModified;
		OnGroupStateModifiedNotification onGroupStateModified;
		OnMailMessageNotification onMailMessage;

		#endregion Notification Methods

		// Singleton class
		private GluonImpl()
		{
		}

		/// <summary>
		/// Lock object for the second check when the singleton is first created.
		/// </summary>
		private static readonly object _instanceMutex = new object();
		private static GluonImpl _instance = null;	// singleton
		/// <summary>
		/// Double-checked locking: the unlocked test skips the lock once the instance exists, and
		/// the test inside the lock stops two threads that both saw null from each creating one.
		/// </summary>
		public static GluonImpl Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_instanceMutex)
					{
						// Check again that _instance wasn't set between
						// threads when entering the critical section
						if (_instance == null)
						{
							// Instantiate instance and register our Behaviour classes
							_instance = new GluonImpl();
						}
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Runs one client-level processing step; an exception is logged and not rethrown, so a
		/// failing step does not break the caller's update loop.
		/// </summary>
		public override void Think()
		{
			try
			{
				// Client-level thinking
				GluonClient.Instance.Think();
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
			}
		}

		/// <summary>
		/// Setting true only logs a warning; the value is still stored in the base class and
		/// forwarded to GluonClient unchanged.
		/// </summary>
		public override bool UseWebSockets					{ get { return base.UseWebSockets; }		set
		{
			if (value == true)
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Gluon doesn't currently support WebSockets, so this will revert to a Raw socket protocol", LogLevel.LOG_LEVEL_WARN);
			}
			base.UseWebSockets = value;
			GluonClient.Instance.UseWebSockets = value;
		} }

		/// <summary>
		/// Writes are honoured only while GluonClient.allowEncryption is true; otherwise any write,
		/// including true, stores false.
		/// </summary>
		public override bool encryption
		{
			get { return base.encryption; }
			set
			{
				if (GluonClient.Instance.allowEncryption)
				{
					// Logs only on a real change, so repeated assignments of the same value make
					// no log entry.
					if (value != base.encryption)
					{
						GluonClient.Instance.LogMessage("[GluonImpl] Setting encryption flag to " + value, LogLevel.LOG_LEVEL_WARN);
					}
					base.encryption = value;
				}
				else
				{
					GluonClient.Instance.LogMessage("[GluonImpl] Server has set allowEncryption to false, so we will not allow encryption from client ", LogLevel.LOG_LEVEL_WARN);
					base.encryption = false;
				}
			}
		}

		/// <summary>
		/// Same rule as encryption, using GluonClient.allowCompression: a disallowed client always
		/// ends up with compression false.
		/// </summary>
		public override bool compression
		{
			get { return base.compression; }
			set
			{
				if (GluonClient.Instance.allowCompression)
				{
					if (value != base.compression)
					{
						GluonClient.Instance.LogMessage("[GluonImpl] Setting compression flag to " + value, LogLevel.LOG_LEVEL_WARN);
					}
					base.compression = value;
				}
				else
				{
					GluonClient.Instance.LogMessage("[GluonImpl] Server has set allowCompression to false, so we will not allow compression from client ", LogLevel.LOG_LEVEL_WARN);
					base.compression = false;
				}
			}
		}

		/// <summary>
		/// Main InitGluon overload that every other overload calls. It resets the client's host and
		/// port, wires the callbacks, creates the flows and builds the load balancer URL from the
		/// endpoint, gameId and environmentNum.
		/// </summary>
		public override void InitGluon (string gameId, FacebookWrapper facebookWrapper, GluonClient.OnLogMessageDelegate onLogMessage, GluonClient.OnDisconnectedDelegateWithDescription onDisconnected, GluonClient.OnExceptionDelegate onException, Endpoint endpoint, int environmentNum)
		{
			onDisconnectedToClient = onDisconnected;

			// Use the default slobber url
			GluonClient.Instance.host = null;
			// Clearing host and port undoes any earlier TestSetEdgeUri, so that override has to be
			// applied after InitGluon.
			GluonClient.Instance.port = -1;
			GluonClient.Instance.OnUtcHeartbeat = OnUtcHeartbeat;

			GluonClient.Instance.OnLogMessage = onLogMessage;
			GluonClient.Instance.OnException = onException;
			// Set more things in the client if necessary
			GluonClient.Instance.UseWebSockets = UseWebSockets;


			// _facebookWrapper is assigned before RegisterNotifications is called.
			_facebookWrapper = facebookWrapper;
			RegisterNotifications();

			_gameId = gameId;

			// Default compression and encryption being on
			compression = true;
			// Defaults both flags to true through the property setters, so each is forced to false
			// if the client does not allow it.
			encryption = true;
			
			// Setup message handling on the client level
			authenticatePlayerFlow = new AuthenticatePlayerFlow();
			// Unexpected disconnects from the authentication flow go to
			// OnDisconnectedUninitiatedWithDescription, which clears loginType and informs the
			// application.
			authenticatePlayerFlow.onDisconnectedWithDescription = OnDisconnectedUninitiatedWithDescription;

			loginFacebookFlow = new LoginFacebookFlow();
			loginEmailFlow = new LoginEmailFlow();

			// Make sure we prepend the input endpoint with the http:// necessary for the SLOBBER (load balancer) phase
			// of connection, as well as assign a default slobber based upon the endpoint
			switch(endpoint)
			{
			// LOCAL, STAGE1, STAGE2 and PREPROD get a full host, port and path here; the other
			// endpoints get a short base that is finished after the gameId prefix is added. Any
			// unlisted endpoint is treated as PROD.
			case Endpoint.LOCAL:
				Config.edgeDistribtorUri = "lb.local.edge.example:8015/edgeServer";
				break;
			case Endpoint.STAGE1:
				Config.edgeDistribtorUri = "lb.stage1.edge.example:8015/edgeServer";
				break;
			case Endpoint.STAGE2:
				Config.edgeDistribtorUri = "lb.stage2.edge.example:8015/edgeServer";
				break;
			case Endpoint.PREPROD:
				Config.edgeDistribtorUri = "preprod-lb.edge.example:8015/edgeServer";
				break;
			case Endpoint.DEV:
				Config.edgeDistribtorUri = "lb.dev";
				break;
			case Endpoint.TEST:
				Config.edgeDistribtorUri = "lb.test";
				break;
			case Endpoint.LOAD:
				Config.edgeDistribtorUri = "lb.load";
				break;
			case Endpoint.CERT:
				Config.edgeDistribtorUri = "lb.cert";
				break;
			case Endpoint.SUBMISSION:
				Config.edgeDistribtorUri = "lb.sub";
				break;
			case Endpoint.PROD:
			default:
				Config.edgeDistribtorUri = "lb.prod";
				break;
			}

			// Split the gameId, get the first element of the list, and use that for the url
			List<string> gameIdList = gameId.Split('.').ToList();
			// Requires at least three dot-separated parts in gameId: with fewer than two
			// RemoveRange throws, and with exactly two the array index below is out of range. For
			// "a.b.c.d" the list becomes [c, d] and the prefix is "c".
			gameIdList.RemoveRange(0, 2);
			string[] shortenedGameIdList = gameIdList.ToArray();
			var gameIdPrefix = shortenedGameIdList [ 0 ];
			// The third part of gameId goes in front of the endpoint base, so "c" with PROD gives
			// "c.lb.prod".
			Config.edgeDistribtorUri = gameIdPrefix + "." + Config.edgeDistribtorUri;

			// Only the short bases are finished here. With environmentNum 3 and DEV, "c.lb.dev"
			// becomes "c.lb.dev3.edge.example:8015/edgeServer"; with 1 or less no number is added.
			if (endpoint != Endpoint.STAGE1 && endpoint != Endpoint.STAGE2 && endpoint != Endpoint.PREPROD && endpoint != Endpoint.LOCAL
			    )
			{
				if (environmentNum >= 2)
					Config.edgeDistribtorUri += environmentNum + ".edge.example:8015/edgeServer";
				else
					Config.edgeDistribtorUri += ".edge.example:8015/edgeServer";
			}

			// Determine the platform type
			if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
			{
				// Gluon.Instance.platform is chosen from Unity's runtime platform; editor and
				// player builds of Windows or OSX map to the same value, and anything unmatched
				// becomes UNKNOWN.
				Gluon.Instance.platform = PlatformType.PC;
			}
			else if (UnityEngine.Application.platform == RuntimePlatform.OSXPlayer	|| UnityEngine.Application.platform == RuntimePlatform.OSXEditor)
			{
				Gluon.Instance.platform = PlatformType.MAC;
			}
			else if ( UnityEngine.Application.platform == RuntimePlatform.Android )
			{
				Gluon.Instance.platform = PlatformType.ANDROID;
			}
			else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Gluon.Instance.platform = PlatformType.IOS;
			}
			else if (UnityEngine.Application.platform == RuntimePlatform.WindowsWebPlayer || UnityEngine.Application.platform == RuntimePlatform.OSXWebPlayer)
			{
				Gluon.Instance.platform = PlatformType.WEB;
			}
			else
			{
				Gluon.Instance.platform = PlatformType.UNKNOWN;
			}

			Config.edgeDistribtorUri = "http://" + Config.edgeDistribtorUri;

			// A URL set earlier by TestSetLoadBalancerUrl is kept; the computed one is used only
			// when the client has none.
			if (String.IsNullOrEmpty(GluonClient.Instance.loadBalancerUrl))
			{
				GluonClient.Instance.loadBalancerUrl = Config.edgeDistribtorUri;
				GluonClient.Instance.LogMessage("[GluonImpl] Gluon SLOBBER (Load Balancer) URL: " + GluonClient.Instance.loadBalancerUrl);
			}
			else
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Gluon SLOBBER (Load Balancer) URL - using override URL from TestSetLoadBalancerUrl: " + GluonClient.Instance.loadBalancerUrl);
			}

			GluonClient.Instance.LogMessage("[GluonImpl] Gluon initialized.");

		}

		/// <summary>
		/// Records a non-null store on Gluon.Instance before running the main initialisation with
		/// environmentNum 1.
		/// </summary>
		public override void InitGluon (string gameId, FacebookWrapper facebookWrapper, GluonClient.OnLogMessageDelegate onLogMessage, GluonClient.OnDisconnectedDelegateWithDescription onDisconnected, GluonClient.OnExceptionDelegate onException, Endpoint endpoint, string store)
		{
			if (store != null)
			{
				GluonClient.Instance.LogMessage("[GluonImpl] StoreType has been set! StoreType: " + store + " PlatformType: " + UnityEngine.Application.platform);
				Gluon.Instance.store = store;
			}

			InitGluon(gameId, facebookWrapper, onLogMessage, onDisconnected, onException, endpoint, 1);
		}

		/// <summary>
		/// Shortcut to the main overload with environmentNum 1.
		/// </summary>
		public override void InitGluon (string gameId, FacebookWrapper facebookWrapper, GluonClient.OnLogMessageDelegate onLogMessage, GluonClient.OnDisconnectedDelegateWithDescription onDisconnected, GluonClient.OnExceptionDelegate onException, Endpoint endpoint)
		{

			InitGluon(gameId, facebookWrapper, onLogMessage, onDisconnected, onException, endpoint, 1);

		}

		/// <summary>
		/// Uses the PROD endpoint, which then goes through the overload using environmentNum 1.
		/// </summary>
		public override void InitGluon (string gameId, FacebookWrapper facebookWrapper, GluonClient.OnLogMessageDelegate onLogMessage, GluonClient.OnDisconnectedDelegateWithDescription onDisconnected, GluonClient.OnExceptionDelegate onException)
		{

			InitGluon(gameId, facebookWrapper, onLogMessage, onDisconnected, onException, Endpoint.PROD);

		}

		/// <summary>
		/// The flags are applied after the main initialisation, replacing its true defaults; they
		/// still pass through the setters, so a server refusal forces them to false.
		/// </summary>
		public override void InitGluon (string gameId, FacebookWrapper facebookWrapper, GluonClient.OnLogMessageDelegate onLogMessage, GluonClient.OnDisconnectedDelegateWithDescription onDisconnected, GluonClient.OnExceptionDelegate onException, Endpoint endpoint, string store, bool enableEncryption, bool enableCompression)
		{

			if (store != null)
			{
				GluonClient.Instance.LogMessage("[GluonImpl] StoreType has been set! StoreType: " + store + " PlatformType: " + UnityEngine.Application.platform);
				Gluon.Instance.store = store;
			}

			InitGluon(gameId, facebookWrapper, onLogMessage, onDisconnected, onException, endpoint, 1);

			encryption = enableEncryption;
			compression = enableCompression;
		}

		/// <summary>
		/// Same as the store and flags overload, but passes environmentNum on instead of 1.
		/// </summary>
		public override void InitGluon (string gameId, FacebookWrapper facebookWrapper, GluonClient.OnLogMessageDelegate onLogMessage, GluonClient.OnDisconnectedDelegateWithDescription onDisconnected, GluonClient.OnExceptionDelegate onException, Endpoint endpoint, int environmentNum, string store, bool enableEncryption, bool enableCompression)
		{

			if (store != null)
			{
				GluonClient.Instance.LogMessage("[GluonImpl] StoreType has been set! StoreType: " + store + " PlatformType: " + UnityEngine.Application.platform);
				Gluon.Instance.store = store;
			}

			InitGluon(gameId, facebookWrapper, onLogMessage, onDisconnected, onException, endpoint, environmentNum);

			encryption = enableEncryption;
			compression = enableCompression;
		}

		/// <summary>
		/// Host and port set here are cleared by InitGluon, so this has to be called after
		/// initialisation.
		/// </summary>
		public override void TestSetEdgeUri(string testUri, int testPort)
		{
			// Set the edge directly to override SLOBBER. This is US-SPECIFIC! Not relevant to EU/AU/etc...
			GluonClient.Instance.LogMessage("[GluonImpl] Edge Uri manually set to " + testUri + ":" + testPort + "\n**** ONLY USE FOR TESTING! DO NOT PUSH TO PRODUCTION! ***", LogLevel.LOG_LEVEL_WARN);
			GluonClient.Instance.host = testUri;
			GluonClient.Instance.port = testPort;
		}

		/// <summary>
		/// Because InitGluon keeps a non-empty loadBalancerUrl, calling this before InitGluon keeps
		/// the override in place.
		/// </summary>
		public override void TestSetLoadBalancerUrl(string testUrl)
		{
			// Test clients such as our test-runner need to override the SLOBBER url to ensure they can properly begin the flow. 
			GluonClient.Instance.LogMessage("[GluonImpl] SLOBBER Url manually set to " + testUrl + "\n**** ONLY USE FOR TESTING! DO NOT PUSH TO PRODUCTION! ***", LogLevel.LOG_LEVEL_WARN);
			GluonClient.Instance.loadBalancerUrl = testUrl;
		}

		#region Disconnect

		/// <summary>
		/// Removes only the LastLoginType, Session, GluonLoginId and PlayerId keys; other stored
		/// keys such as FacebookId or EmailHash are left in place. Save writes the removals to disk
		/// at once.
		/// </summary>
		public override void ClearLastLoginHistory()
		{
			// Wipe out all current player data once disconnected so that the next time Login() is executed, its a total fresh start
			GluonClient.Instance.LogMessage("[GluonImpl] Erasing LastLoginType and Session keys from PlayerPrefs...", LogLevel.LOG_LEVEL_DEBUG);

			if (PlayerPrefs.HasKey("LastLoginType"))
			{
				PlayerPrefs.DeleteKey("LastLoginType");
			}
			if (PlayerPrefs.HasKey("Session"))
			{
				PlayerPrefs.DeleteKey("Session");
			}
			if (PlayerPrefs.HasKey("GluonLoginId"))
			{
				PlayerPrefs.DeleteKey("GluonLoginId");
			}
			if (PlayerPrefs.HasKey("PlayerId"))
			{
				PlayerPrefs.DeleteKey("PlayerId");
			}
			PlayerPrefs.Save();
		}

		/// <summary>
		/// When connected, asks authenticatePlayerFlow to disconnect and report to
		/// OnDisconnectedByClient; when not, calls that handler at once with ClientInitiated, so
		/// the application callback runs in both cases.
		/// </summary>
		public override void Disconnect()
		{
			try
			{
				if (GluonClient.Instance.IsConnected())
				{
					// Disconnect from Edge
					GluonClient.Instance.LogMessage("[GluonImpl] DEPRECATED - Logout() should be used instead", LogLevel.LOG_LEVEL_WARN);
					authenticatePlayerFlow.Disconnect(OnDisconnectedByClient);
				}
				else
				{
					// We're already disconnected, just execute the callback 
					GluonClient.Instance.LogMessage("[GluonImpl] Disconnect called but we're already disconnected, trigger callback", LogLevel.LOG_LEVEL_DEBUG);
					OnDisconnectedByClient( DisconnectReason.ClientInitiated, "Already disconnected" );
				}
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
			}
		}

		/// <summary>
		/// Clears loginType before calling the application's callback, so a Login started from
		/// inside that callback is not refused as ALREADY_LOGGED_IN.
		/// </summary>
		private void OnDisconnectedByClient( DisconnectReason dr, string description )
		{
			try
			{
				Gluon.Instance.loginType = LoginType.NONE;

				GluonClient.Instance.LogMessage("[GluonImpl] Disconnected (client initiated)", LogLevel.LOG_LEVEL_INFO);
				if (onDisconnectedToClient != null)
				{
					// An exception thrown by the application's callback is sent to
					// GluonClient.OnException rather than the error log.
					try
					{
						onDisconnectedToClient(dr, description);
					}
					catch (Exception e)
					{
						// If our init is for some reason null, lets see more details of what happened
						// constructing a StackTrace moves the object one additinal line down the stack, so we need to accomplish that by subtracting 1
						// See https://msdn.microsoft.com/en-us/library/system.diagnostics.stacktrace.stacktrace%28v=vs.110%29.aspx for frame details
						var locationStackTrace = new System.Diagnostics.StackTrace(1, true);
						// The exception's own frames come first, followed by the frames of the
						// code that caught it; StackTrace(1, true) leaves out this method's frame.
						var exceptionStackTrace = new System.Diagnostics.StackTrace(e, true);
						var stackFrameList = exceptionStackTrace.GetFrames().ToList();
						stackFrameList.AddRange(locationStackTrace.GetFrames().ToList());

						GluonClient.Instance.OnException(e, stackFrameList);
					}
				}
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
			}
		}

		// Delegate for returning result of login attempt
		public delegate void OnDisconnectedDelegateInternal();

		/// <summary>
		/// Disconnect used inside the SDK: the caller's delegate takes no arguments and is called
		/// after loginType is cleared. When already disconnected it runs synchronously.
		/// </summary>
		public void DisconnectInternal(OnDisconnectedDelegateInternal callersDelegate)
		{
			try
			{
				if (GluonClient.Instance.IsConnected())
				{
					// Disconnect from Edge
					GluonClient.Instance.LogMessage("[GluonImpl] SDK initiated disconnect internally...", LogLevel.LOG_LEVEL_DEBUG);
					// Stored before the disconnect starts, because
					// OnDisconnectedInternalWithDescription reads this field when it runs.
					onDisconnectedInternal = callersDelegate;
					authenticatePlayerFlow.Disconnect(OnDisconnectedInternalWithDescription);
				}
				else
				{
					// We're already disconnected, just execute the callback 
					GluonClient.Instance.LogMessage("[GluonImpl] DisconnectInternal called but we're already disconnected, trigger callback", LogLevel.LOG_LEVEL_DEBUG);
					onDisconnectedInternal = callersDelegate;
					OnDisconnectedInternalWithDescription (DisconnectReason.ClientInitiated, "Already disconnected");
				}
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
			}
		}

		private void OnDisconnectedInternalWithDescription( DisconnectReason dr, string description )
		{
			try
			{
				Gluon.Instance.loginType = LoginType.NONE;

				GluonClient.Instance.LogMessage("[GluonImpl] Disconnected internally with Description (SDK initiated)", LogLevel.LOG_LEVEL_DEBUG);
				if (onDisconnectedInternal != null)
				{
					onDisconnectedInternal();
				}
				// Puts the unexpected-disconnect handler back on authenticatePlayerFlow after the
				// internal callback, so later disconnects reach the application's onDisconnected
				// again.
				authenticatePlayerFlow.onDisconnectedWithDescription = OnDisconnectedUninitiatedWithDescription;
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
			}
		}

		/// <summary>
		/// Handler for disconnects nobody asked for. The application callback is called without a
		/// null check; if it is missing, the exception is caught below and sent to OnException
		/// along with the combined stack frames.
		/// </summary>
		private void OnDisconnectedUninitiatedWithDescription( DisconnectReason dr, string description )
		{
			try
			{
				Gluon.Instance.loginType = LoginType.NONE;

				GluonClient.Instance.LogMessage("[GluonImpl] Disconnected from Edge unexpectedly, triggering onDisconnectedToClient callback with reason.", LogLevel.LOG_LEVEL_DEBUG);

				try
				{
					onDisconnectedToClient(dr, description);
				}
				catch (Exception e)
				{
					// If our init is for some reason null, lets see more details of what happened
					// constructing a StackTrace moves the object one additinal line down the stack, so we need to accomplish that by subtracting 1
					// See https://msdn.microsoft.com/en-us/library/system.diagnostics.stacktrace.stacktrace%28v=vs.110%29.aspx for frame details
					var locationStackTrace = new System.Diagnostics.StackTrace(1, true);
					var exceptionStackTrace = new System.Diagnostics.StackTrace(e, true);
					var stackFrameList = exceptionStackTrace.GetFrames().ToList();
					stackFrameList.AddRange(locationStackTrace.GetFrames().ToList());

					GluonClient.Instance.OnException(e, stackFrameList);
				}
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
			}
		}

		#endregion // Disconnect

		#region Reset

		public delegate void OnResetDelegate(bool success);
		/// <summary>
		/// Disconnects if connected, then reconnects; the result reaches onReset through
		/// OnConnectedForReset as true or false.
		/// </summary>
		public void Reset(OnResetDelegate onReset)
		{
			try
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Reset called...", LogLevel.LOG_LEVEL_DEBUG);
				onResetInternal = onReset;

				// We can reset and reconnect regardless if someone is currently logged in or not, RE-connecting however
				// always requires a previous login

				// Disconnect if we are connected, otherwise just connect
				if (GluonClient.Instance.IsConnected())
				{
					// DisconnectInternal calls OnDisconnectForReset once the disconnect completes,
					// which then reconnects.
					DisconnectInternal(OnDisconnectForReset);
				}
				else
				{
					GluonClient.Instance.LogMessage("[GluonImpl] Skipping Disconnect since we are not actually connected - triggering OnDisconnectForReset directly", LogLevel.LOG_LEVEL_DEBUG);
					// Our last login attempt may have failed, so reset this player login type
					loginType = LoginType.NONE;
					// Called directly when not connected, so the reconnect happens in both
					// branches.
					OnDisconnectForReset();
				}
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
			}
		}

		private void OnDisconnectForReset()
		{
			try
			{
				GluonClient.Instance.LogMessage("[GluonImpl] OnDisconnectForReset called! Let's connect again...", LogLevel.LOG_LEVEL_DEBUG);

				// Without running Login() again, connect will disconnect us unless we are already properly authenticated
				Connect(OnConnectedForReset);
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
			}
		}

		/// <summary>
		/// Clears GluonClient.OnConnected first, so a later connect does not call this handler
		/// again.
		/// </summary>
		private void OnConnectedForReset(bool success)
		{
			GluonClient.Instance.OnConnected = null;

			if (success)
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Connect success, invoking Reset callback", LogLevel.LOG_LEVEL_DEBUG);
				onResetInternal(true);
			}
			else
			{
				// We don't need to trigger the reset callback here, since we already trigger the developers OnDisconnected callback in the
				// even of a connect failure during reset
				GluonClient.Instance.LogMessage("[GluonImpl] Connect failed during Reset, need to trigger developers OnDisconnected", LogLevel.LOG_LEVEL_WARN);
				// On failure the application's onDisconnected receives NetworkError before
				// onReset(false) is called.
				if (onDisconnectedToClient != null)
				{
					onDisconnectedToClient(DisconnectReason.NetworkError, "Unable to connect during a Reset");
				}
				onResetInternal(false);
			}
		}

		#endregion // Reset

		/// <summary>
		/// True exactly when loginType is not NONE; an exception while reading it counts as not
		/// authenticated.
		/// </summary>
		private bool IsAuthenticated()
		{
			try
			{
				if (loginType != LoginType.NONE)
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
		}

		/// <summary>
		/// When not connected, the callback is stored on GluonClient.OnConnected and runs once the
		/// connect attempt finishes; when connected, it is called synchronously with true.
		/// </summary>
		public void Connect(GluonClient.OnConnectedDelegate OnConnected)
		{
			if (!GluonClient.Instance.IsConnected())
			{
				GluonClient.Instance.OnConnected = OnConnected;
				GluonClient.Instance.Connect();
			}
			else
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Connect called but we're already connected - we'll just fire the callback with success", LogLevel.LOG_LEVEL_DEBUG);
				OnConnected(true);
			}
		}

		/// <summary>
		/// Same as Connect, but uses the client's separate slot for the UTC time request, so it
		/// does not replace a pending OnConnected callback.
		/// </summary>
		public void ConnectForGetCurrentUTCTime(GluonClient.OnConnectedDelegate OnConnected)
		{
			if (!GluonClient.Instance.IsConnected())
			{
				GluonClient.Instance.OnConnectedForGetCurrentUTCTime = OnConnected;
				GluonClient.Instance.Connect();
			}
			else
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Connect called but we're already connected - we'll just fire the callback with success", LogLevel.LOG_LEVEL_DEBUG);
				OnConnected(true);
			}
		}

		/// <summary>
		/// Uses the client's separate slot for the forgot-password request.
		/// </summary>
		public void ConnectForForgotEmailPassword(GluonClient.OnConnectedDelegate OnConnected)
		{
			if (!GluonClient.Instance.IsConnected())
			{
				GluonClient.Instance.OnConnectedForForgotEmailPassword = OnConnected;
				GluonClient.Instance.Connect();
			}
			else
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Connect called but we're already connected - we'll just fire the callback with success", LogLevel.LOG_LEVEL_DEBUG);
				OnConnected(true);
			}
		}

		/// <summary>
		/// Uses the client's separate slot for the update-password request.
		/// </summary>
		public void ConnectForUpdateEmailPassword(GluonClient.OnConnectedDelegate OnConnected)
		{
			if (!GluonClient.Instance.IsConnected())
			{
				GluonClient.Instance.OnConnectedForUpdateEmailPassword = OnConnected;
				GluonClient.Instance.Connect();
			}
			else
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Connect called but we're already connected - we'll just fire the callback with success", LogLevel.LOG_LEVEL_DEBUG);
				OnConnected(true);
			}
		}

		/// <summary>
		/// Stores the login id, then runs the normal login.
		/// </summary>
		public override LoginState Login(string loginId, Gluon.OnLoginDelegate onLogin)
		{
			_loginId = loginId;
			return Login(onLogin);
		}

		/// <summary>
		/// Returns ALREADY_LOGGED_IN, LOGIN_IN_PROGRESS or the result of a resumed Facebook or
		/// email login, or ERROR. The final outcome reaches onLogin later through the stored
		/// callersOnLogin.
		/// </summary>
		public override LoginState Login(Gluon.OnLoginDelegate onLogin)
		{
			try
			{
				GluonClient.Instance.LogMessage("[GluonImpl] Beginning Login, first make sure we're not already logged in", LogLevel.LOG_LEVEL_DEBUG);
				LoginState result = LoginState.ERROR;

				//Don't do anything if we are already logged in
				if (loginType != LoginType.NONE)
				{
					GluonClient.Instance.LogMessage("[GluonImpl] User was already logged in with loginType: " + loginType, LogLevel.LOG_LEVEL_DEBUG);
					result = LoginState.ALREADY_LOGGED_IN;
				}
				else 
				{
					GluonClient.Instance.LogMessage("[GluonImpl] Connecting to Edge...", LogLevel.LOG_LEVEL_DEBUG);

					// Clears the previous attempt's error before a new one starts.
					Gluon.Instance.loginError = ErrorType.NO_ERROR;
					Gluon.Instance.loginErrorDescription = string.Empty;

					if (authenticatePlayerFlow == null)
					{
						authenticatePlayerFlow = new AuthenticatePlayerFlow();
						authenticatePlayerFlow.onDisconnectedWithDescription = OnDisconnectedUninitiatedWithDescription;
					}

					// Store the callback away for later
					callersOnLogin = onLogin;

					// With new login attempt, see if there was a previous login done, and see if that previous login type is still stored
					string lastLoginType = PlayerPrefs.GetString("LastLoginType", string.Empty);
					GluonClient.Instance.LogMessage("[GluonImpl] Last login type: " + lastLoginType, LogLevel.LOG_LEVEL_DEBUG);
					Gluon.Instance.lastLoginType = lastLoginType;

					string sessionId = PlayerPrefs.GetString("Session", string.Empty);
					GluonClient.Instance.LogMessage("[GluonImpl] Previous session present: " + !string.IsNullOrEmpty(sessionId), LogLevel.LOG_LEVEL_DEBUG);
					// Previous session, player id and Facebook or email details are loaded from
					// PlayerPrefs into Gluon.Instance before choosing a branch; missing keys give
					// empty strings.
					Gluon.Instance.session = sessionId;	//Only used for resume

					//Load Last User ID & Name
					string playerId = PlayerPrefs.GetString("PlayerId", string.Empty);
					if(!string.IsNullOrEmpty(playerId))
						GluonClient.Instance.LogMessage("[GluonImpl] PlayerId from previous login: " + playerId, LogLevel.LOG_LEVEL_DEBUG);
					Gluon.Instance.playerInfo.playerId = playerId;

					if(Gluon.Instance.lastLoginType == "Facebook")
					{
						string fbId = PlayerPrefs.GetString("FacebookId", string.Empty);
						GluonClient.Instance.LogMessage("[GluonImpl] FacebookId: " + fbId, LogLevel.LOG_LEVEL_DEBUG);
						Gluon.Instance.facebookId = fbId;

						string fbName = PlayerPrefs.GetString("FacebookName", string.Empty);
						GluonClient.Instance.LogMessage("[GluonImpl] facebookName: " + fbName, LogLevel.LOG_LEVEL_DEBUG);
						Gluon.Instance.facebookName = fbName;
					}

					if(Gluon.Instance.lastLoginType == "Email")
					{
						string emailAddress = PlayerPrefs.GetString("EmailAddress", string.Empty);
						GluonClient.Instance.LogMessage("[GluonImpl] emailAddress: " + emailAddress, LogLevel.LOG_LEVEL_DEBUG);
						Gluon.Instance.emailAddress = emailAddress;
					}

					// If we're not resuming a previous login process, connect to Edge so can login the LastLoginType or execute callback saying 'no previous login exists'
					if (string.IsNullOrEmpty(lastLoginType) || !string.IsNullOrEmpty(session))
					{
						// Taken when no previous login type is stored or when session is
						// non-empty; OnConnectedForLogin continues once the connection is made.
						Connect(OnConnectedForLogin);
						result = LoginState.LOGIN_IN_PROGRESS;
						return result;
					}

					// Since we are already connected in this 'resume' scenario, proceed accordign to previous login type
					if (lastLoginType == "Facebook")
					{
						// Otherwise the stored login type is resumed. A non-empty type that is
						// neither "Facebook" nor "Email" matches no branch and returns ERROR with
						// loginError still NO_ERROR.
						result = LoginFacebookPlayer(OnFacebookLoginCompleteForLogin);
					}
					else if (lastLoginType == "Email")
					{
						// Get the encrypted string for email and password
						string encryptedLoginEmailPasswordString = PlayerPrefs.GetString("EmailHash", string.Empty);
						GluonClient.Instance.LogMessage("[GluonImpl] encryptedLoginEmailPasswordString present: " + !String.IsNullOrEmpty(encryptedLoginEmailPasswordString), LogLevel.LOG_LEVEL_DEBUG);

						// Check if there is some issue with the email hash, such as someone deleting this value from PlayerPrefs and leaving the LastLoginType
						if (String.IsNullOrEmpty(encryptedLoginEmailPasswordString))
						{
							// A stored "Email" type with no EmailHash is handled by removing
							// LastLoginType and Session, clearing the local copies and then
							// connecting as a fresh login.
							GluonClient.Instance.LogMessage("[GluonImpl] LastLoginType set to email, but no credentials were set in PlayerPrefs", LogLevel.LOG_LEVEL_WARN);
							// If so, gloss over this issue and reset the AuthenticatePlayerFlow to its default state such that LOGIN_IN_PROGRESS continues without 'HasPreviousSession=true'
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
							Connect(OnConnectedForLogin);
							result = LoginState.LOGIN_IN_PROGRESS;
						}
						else
						{
							// Decrypt the encrypted string for email and password after converting to byte array first
							byte[] encryptedLoginEmailPasswordBytes = Encryption.DecryptAES(encryptedLoginEmailPasswordString, Constants.AesKey, true);
							// The AES-decrypted bytes from PlayerPrefs are read as UTF-8 text
							// holding the email address and password joined by a colon.
							var decryptedLoginEmailPasswordString = Encoding.UTF8.GetString(encryptedLoginEmailPasswordBytes);

							// Split the string, first half is email and second half is password
							if (!string.IsNullOrEmpty(decryptedLoginEmailPasswordString))
							{
								string[] emailPasswordArray = decryptedLoginEmailPasswordString.Split(new[] { ':' }, 2);
								result = LoginEmailPlayer(emailPasswordArray[0], emailPasswordArray[1], OnEmailLoginCompleteForLogin);
							}
							else
							{
								// Decryption that yields an empty string means the stored
								// credentials cannot be used; ERROR is returned without
								// connecting.
								loginError = ErrorType.INVALID_EMAIL;
								loginErrorDescription = "The email/password in PlayerPrefs is invalid, please have the user login again!";
								return LoginState.ERROR;
							}
						}
					}
				}

				return result;
			}
			catch (Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				// Any exception ends the attempt with loginError EXCEPTION and returns ERROR.
				loginError = ErrorType.EXCEPTION;
				return LoginState.ERROR;
			}
		}
	}
}
