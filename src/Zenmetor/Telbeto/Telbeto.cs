using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace zenmetor.Telbeto
{
	abstract public class Telbeto
	{
		/// <summary>
		/// These start as null and are filled in by subclasses or through the public setters below.
		/// Before login or initialization, readers should expect null.
		/// </summary>
		protected string _gameId = null;
		protected string _deviceId = null;
		protected string _zenmetorId = null;
		/// <summary>
		/// This is a public field with no default, so it is null until something writes it. It sits
		/// beside loginError, which starts at NO_ERROR.
		/// </summary>
		public string loginErrorDescription;
		protected string _loginId = null;
		protected string _password = null;
		protected string _session = null;
		protected string _facebookId;
		protected string _facebookName;
		protected string _emailAddress;
		public string store;
		
		/// <summary>
		/// Non-null from construction, but the public playerInfo setter accepts any value,
		/// including null. Code reading it cannot rely on the initial instance surviving.
		/// </summary>
		protected PlayerInfo _playerInfo = new PlayerInfo();
		protected FacebookWrapper _facebookWrapper = null;
		
		/// <summary>
		/// Starts as null and is read only through currentUtc here. currentUtc stays null until
		/// both this and lastHeartbeatResponseTime are assigned.
		/// </summary>
		protected DateTime? lastServerTime = null;
		/// <summary>
		/// This is the local moment the server time in lastServerTime was received. currentUtc
		/// measures elapsed time from it.
		/// </summary>
		protected DateTime? lastHeartbeatResponseTime = null;
		
		/// <summary>
		/// The default factory is created when the type is first initialized. The setter below can
		/// replace it, so callers that swap it should do so before anything reads Instance.
		/// </summary>
		static TelbetoFactory telbetoFactory = new DefaultTelbetoFactory();
		
		/// <summary>
		/// Public, static and unsynchronized, so assignment and reads from different threads are
		/// not ordered by this code.
		/// </summary>
		public static TelbetoFactory TelbetoFactory {
			get {
				return telbetoFactory;
			} set {
				telbetoFactory = value;
			}
		}
		
		/// <summary>
		/// Every read goes through whatever factory is currently installed, and nothing is cached
		/// here. Replacing TelbetoFactory changes what later reads return. Setting it to null
		/// makes this getter throw NullReferenceException.
		/// </summary>
		public static Telbeto Instance {
			get {
				return TelbetoFactory.Telbeto;
			}
		}
		
		/// <summary>
		/// Like encryption and compression, this is an auto-property defaulting to false until set.
		/// Being virtual, a subclass may override it with its own storage.
		/// </summary>
		public virtual bool UseWebSockets {
			get; set;
		}
		
		/// <summary>
		/// This returns the same backing field as the loginId property further down. The two differ
		/// only in that this one is read-only and virtual.
		/// </summary>
		public virtual string LoginId {
			get {return _loginId;}
		}
		
		/// <summary>
		/// Defaults to false. The InitGluon overloads taking enableEncryption also carry this
		/// choice, and how the two interact is up to the subclass.
		/// </summary>
		public virtual bool encryption {
			get; set;
		}
		
		/// <summary>
		/// Defaults to false, in the same way as encryption.
		/// </summary>
		public virtual bool compression {
			get; set;
		}
		
		/// <summary>
		/// Init the Telbeto, construct some members, memory allocations
		/// needed by it. Normally called by the game
		/// </summary>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='facebookWrapper'>
		/// Facebook wrapper.
		/// </param>
		/// <param name='onLogMessage'>
		/// On log message delegate.
		/// </param>
		/// <param name='onDisconnected'>
		/// On disconnected delegate.
		/// </param>
		/// <param name='onException'>
		/// On exception delegate.
		/// </param>
		public abstract void InitGluon(string gameId, 
						FacebookWrapper facebookWrapper, TelbetoClient.OnLogMessageDelegate onLogMessage, 
						TelbetoClient.OnDisconnectedDelegateWithDescription onDisconnected, TelbetoClient.OnExceptionDelegate onException);
		
		/// <summary>
		/// Init the Telbeto, construct some members, memory allocations
		/// needed by it. Normally called by the game
		/// </summary>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='facebookWrapper'>
		/// Facebook wrapper.
		/// </param>
		/// <param name='onLogMessage'>
		/// On log message delegate.
		/// </param>
		/// <param name='onDisconnected'>
		/// On disconnected delegate.
		/// </param>
		/// <param name='onException'>
		/// On exception delegate.
		/// </param>
		public abstract void InitGluon(string gameId, 
						FacebookWrapper facebookWrapper, TelbetoClient.OnLogMessageDelegate onLogMessage, 
						TelbetoClient.OnDisconnectedDelegateWithDescription onDisconnected, TelbetoClient.OnExceptionDelegate onException,
						Endpoint endpoint);
		
		/// <summary>
		/// Init the Telbeto, construct some members, memory allocations
		/// needed by it. Normally called by the game
		/// </summary>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='facebookWrapper'>
		/// Facebook wrapper.
		/// </param>
		/// <param name='onLogMessage'>
		/// On log message delegate.
		/// </param>
		/// <param name='onDisconnected'>
		/// On disconnected delegate.
		/// </param>
		/// <param name='onException'>
		/// On exception delegate.
		/// </param>
		public abstract void InitGluon(string gameId, 
						FacebookWrapper facebookWrapper, TelbetoClient.OnLogMessageDelegate onLogMessage, 
						TelbetoClient.OnDisconnectedDelegateWithDescription onDisconnected, TelbetoClient.OnExceptionDelegate onException,
						Endpoint endpoint, string store);
		
		/// <summary>
		/// Inits the telbeto.
		/// </summary>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='facebookWrapper'>
		/// Facebook wrapper.
		/// </param>
		/// <param name='onLogMessage'>
		/// On log message.
		/// </param>
		/// <param name='onDisconnected'>
		/// On disconnected.
		/// </param>
		/// <param name='onException'>
		/// On exception.
		/// </param>
		/// <param name='endpoint'>
		/// Endpoint.
		/// </param>
		/// <param name='environmentNum'>
		/// Environment number.
		/// </param>
		public abstract void InitGluon(string gameId, 
						FacebookWrapper facebookWrapper, TelbetoClient.OnLogMessageDelegate onLogMessage, 
						TelbetoClient.OnDisconnectedDelegateWithDescription onDisconnected, TelbetoClient.OnExceptionDelegate onException,
						Endpoint endpoint, int environmentNum);
		
		/// <summary>
		/// Inits the telbeto.
		/// </summary>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='facebookWrapper'>
		/// Facebook wrapper.
		/// </param>
		/// <param name='onLogMessage'>
		/// On log message.
		/// </param>
		/// <param name='onDisconnected'>
		/// On disconnected.
		/// </param>
		/// <param name='onException'>
		/// On exception.
		/// </param>
		/// <param name='endpoint'>
		/// Endpoint.
		/// </param>
		/// <param name='store'>
		/// Store.
		/// </param>
		/// <param name='enableEncryption'>
		/// Enable encryption.
		/// </param>
		/// <param name='enableCompression'>
		/// Enable compression.
		/// </param>
		public abstract void InitGluon(string gameId, 
						FacebookWrapper facebookWrapper, TelbetoClient.OnLogMessageDelegate onLogMessage, 
						TelbetoClient.OnDisconnectedDelegateWithDescription onDisconnected, TelbetoClient.OnExceptionDelegate onException,
						Endpoint endpoint, string store, bool enableEncryption, bool enableCompression);
		
		/// <summary>
		/// Inits the telbeto.
		/// </summary>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='facebookWrapper'>
		/// Facebook wrapper.
		/// </param>
		/// <param name='onLogMessage'>
		/// On log message.
		/// </param>
		/// <param name='onDisconnected'>
		/// On disconnected.
		/// </param>
		/// <param name='onException'>
		/// On exception.
		/// </param>
		/// <param name='endpoint'>
		/// Endpoint.
		/// </param>
		/// <param name='environmentNum'>
		/// Environment number.
		/// </param>
		/// <param name='store'>
		/// Store.
		/// </param>
		/// <param name='enableEncryption'>
		/// Enable encryption.
		/// </param>
		/// <param name='enableCompression'>
		/// Enable compression.
		/// </param>
		public abstract void InitGluon(string gameId, 
						FacebookWrapper facebookWrapper, TelbetoClient.OnLogMessageDelegate onLogMessage, 
						TelbetoClient.OnDisconnectedDelegateWithDescription onDisconnected, TelbetoClient.OnExceptionDelegate onException,
						Endpoint endpoint, int environmentNum, string store, bool enableEncryption, bool enableCompression);
		
		
		/// <summary>
		/// Tests the set edge URI.
		/// </summary>
		/// <param name='testUri'>
		/// Test URI.
		/// </param>
		/// <param name='testPort'>
		/// Test port.
		/// </param>
		public abstract void TestSetEdgeUri(string testUri, int testPort);
		
		/// <summary>
		/// Test Method to override the entire URL from the load balancer
		/// This is typically used to hit an independant EDGE server instance that is not load balanced
		/// </summary>
		/// <param name='testUrl'>
		/// Test URL.
		/// </param>
		public abstract void TestSetLoadBalancerUrl(string testUrl);
		
		/// <summary>
		/// Clears the last login history.
		/// </summary>
		public abstract void ClearLastLoginHistory();
		
		/// <summary>
		/// Processes the telbeto internals. This is required to be placed into the games update loop.
		/// </summary>
		public abstract void Think();
		
		/// <summary>
		/// These start at the "nothing yet" values: no login type, an empty last type rather than
		/// null, no error and an unknown platform. Checks comparing against these defaults will
		/// treat a fresh instance as not logged in.
		/// </summary>
		public LoginType loginType = LoginType.NONE;
		/// <summary>
		/// This is initialized to string.Empty, not null, unlike the other string fields. Code
		/// testing for "never logged in" should compare against the empty string.
		/// </summary>
		public string lastLoginType = string.Empty;
		public ErrorType loginError = ErrorType.NO_ERROR;
		public PlatformType platform = PlatformType.UNKNOWN;
		
		/// <summary>
		/// Login the Telbeto using a randomly generated loginId. Used for anonymous logins.
		/// </summary>
		/// <param name='onLogin'>
		/// On login.
		/// </param>
		public abstract LoginState Login(OnLoginDelegate onLogin);
		
		/// <summary>
		/// Login the Telbeto using an explicit loginId. Only needed if no facebookId can be found.
		/// </summary>
		/// <param name='loginId'>
		/// Login identifier.
		/// </param>
		/// <param name='onLogin'>
		/// On login.
		/// </param>
		public abstract LoginState Login(string loginId, OnLoginDelegate onLogin);
		
		/// <summary>
		/// Changes the name of my nick.
		/// </summary>
		/// <param name='currentName'>
		/// Current name.
		/// </param>
		/// <param name='proposedName'>
		/// Proposed name.
		/// </param>
		/// <param name='onChangedNickName'>
		/// On changed nick name.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract void ChangeNickName (string currentName, string proposedName, AuthenticatePlayerFlow.OnChangedNickName onChangedNickName, float? timeoutInSeconds);
		
		/// <summary>
		/// Registers for push notifications.
		/// </summary>
		/// <param name='pushNotificationToken'>
		/// Push notification token.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='onRegisterPushNotification'>
		/// On register push notification.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract void RegisterPushNotification (string pushNotificationToken, List<string> tags, RegisterPushNotificationTokenMessage.OnResponse onRegisterPushNotification, float? timeoutInSeconds);
		
		/// <summary>
		/// This is the callback used by both Login overloads; it reports only success or failure.
		/// Detail about a failure has to be read from loginError or loginErrorDescription.
		/// </summary>
		public delegate void OnLoginDelegate(bool success);
		
		/// <summary>
		/// Registers the type of the Custom Game Server payload type.
		/// </summary>
		/// <param name='type'>
		/// Custom Game Server payload type.
		/// </param>
		public abstract void RegisterCGSType (System.Type type);
		
		/// <summary>
		/// Gets the last server time.
		/// </summary>
		/// <returns>
		/// The utc time.
		/// </returns>
		public abstract DateTime? GetUtcTime ();
		
		/// <summary>
		/// Gets the current UTC.
		/// </summary>
		protected DateTime? currentUtc
		{
			get {
				// Both values are needed. The server time alone cannot be advanced without knowing
				// when it was received, so until both have been set this returns null rather than
				// a partial guess.
				if (this.lastServerTime == null || this.lastHeartbeatResponseTime == null) {
					return null;
				}
				// Elapsed time since the last heartbeat response, taken from the local clock, is
				// added to the server time that response carried. Example: if the server reported
				// 12:00:00 and 30 seconds have passed locally, the result is 12:00:30. This only
				// holds if lastHeartbeatResponseTime was also taken from DateTime.Now. A jump in
				// the local clock between the two readings shifts the result by the same amount.
				// The arithmetic is lifted over the nullable types, but the check above means both
				// operands are set by this point.
				return this.lastServerTime + (DateTime.Now - this.lastHeartbeatResponseTime);
			}
		}
		
		/// <summary>
		/// Disconnects the Telbeto.
		/// </summary>
		public abstract void Disconnect();
		
		/// <summary>
		/// Gets the facebook name.
		/// </summary>
		/// <returns>
		/// The facebook name.
		/// </returns>
		public abstract string GetFacebookName();
		
		/// <summary>
		/// Gets the facebook identifier.
		/// </summary>
		/// <value>
		/// The facebook identifier.
		/// </value>
		public string facebookId {
			// This is a plain pass-through to _facebookId with no validation. Assigning here does
			// not involve facebookWrapper.
			get {return this._facebookId;}
			set {this._facebookId = value;}
		}
		
		/// <summary>
		/// Gets the name of the facebook.
		/// </summary>
		/// <value>
		/// The name of the facebook.
		/// </value>
		public string facebookName {
			// This is a plain pass-through to _facebookName. GetFacebookName is a separate
			// abstract call and may not read this field.
			get {return this._facebookName;}
			set {this._facebookName = value;}
		}
		
		/// <summary>
		/// Gets the name of the email address.
		/// </summary>
		/// <value>
		/// The name of the email address.
		/// </value>
		public string emailAddress {
			// This is a plain pass-through. The email login methods take their own email argument,
			// so setting this does not change what they send.
			get {return this._emailAddress;}
			set {this._emailAddress = value;}
		}

		/// <summary>
		/// Gets the game identifier.
		/// </summary>
		/// <value>
		/// The game identifier.
		/// </value>
		public string gameId {
			// This is read-only. _gameId is only written by code outside this class, such as
			// InitGluon implementations.
			get {return this._gameId;}
		}
		
		/// <summary>
		/// Gets the device identifier.
		/// </summary>
		/// <value>
		/// The device identifier.
		/// </value>
		public string deviceId {
			// This is settable from outside, so a caller can replace the device id after
			// initialization.
			get {return this._deviceId;}
			set {this._deviceId = value;}
		}

		/// <summary>
		/// Gets the ZenmetorId.
		/// </summary>
		/// <value>
		/// The zenmetor identifier.
		/// </value>
		public string zenmetorId {
			// This is a plain pass-through to _zenmetorId, null until assigned.
			get {return this._zenmetorId;}
			set {this._zenmetorId = value;}
		}
		
		/// <summary>
		/// Gets the login identifier.
		/// </summary>
		/// <value>
		/// The login identifier.
		/// </value>
		public string loginId {
			// This is a settable twin of the LoginId property above. Both share _loginId, so
			// writes here are seen there, but an override of LoginId would not see them.
			get {return this._loginId;}
			set {this._loginId = value;}
		}
		
		
		/// Gets the PlayerInfo
		/// <value>
		/// Player's information
		/// </value>
		public PlayerInfo playerInfo {
			// This can be replaced, or set to null, by any caller. Holders of the old reference
			// keep the old object.
			get {return this._playerInfo;}
			set {this._playerInfo = value;}
		}
		
		
		/// <summary>
		/// Gets the password.
		/// </summary>
		/// <value>
		/// The password.
		/// </value>
		public string password {
			// This is a plain pass-through to _password, null until assigned.
			get {return this._password;}
			set {this._password = value;}
		}
		
		/// <summary>
		/// Gets the session.
		/// </summary>
		/// <value>
		/// The session.
		/// </value>
		public string session {
			// This is a plain pass-through to _session, null until assigned. Nothing in this class
			// clears it on Logout or Disconnect.
			get {return this._session;}
			set {this._session = value;}
		}
		
		/// <summary>
		/// Gets the facebook wrapper.
		/// </summary>
		/// <value>
		/// The facebook wrapper.
		/// </value>
		public FacebookWrapper facebookWrapper {
			// This is read-only. _facebookWrapper is null until a subclass assigns it, presumably
			// from InitGluon's argument.
			get {return this._facebookWrapper;}
		}
		
		/// <summary>
		/// Handles logging in the facebook player.
		/// </summary>
		/// <param name='onFacebookLoginComplete'>
		/// On facebook login complete.
		/// </param>
		public abstract LoginState LoginFacebookPlayer (LoginFacebookFlow.OnFacebookLoginCompleteDelegate onFacebookLoginComplete);
		
		/// <summary>
		/// Handles registering a facebook player.
		/// </summary>
		/// <param name='onFacebookLoginComplete'>
		/// On facebook login complete.
		/// </param>
		public abstract LoginState RegisterFacebook (LoginFacebookFlow.OnFacebookLoginCompleteDelegate onFacebookLoginComplete);
		
		/// <summary>
		/// Handles associating a facebook identifier to an additional player.
		/// </summary>
		/// <param name='onFacebookLoginComplete'>
		/// On facebook login complete.
		/// </param>
		public abstract LoginState AssociateFacebookToAdditionalPlayer(LoginFacebookFlow.OnFacebookLoginCompleteDelegate onFacebookLoginComplete);
		
		/// <summary>
		/// Handles logging in the email player.
		/// </summary>
		/// <param name='email'>
		/// Email.
		/// </param>
		/// <param name='password'>
		/// Password.
		/// </param>
		/// <param name='onEmailLoginComplete'>
		/// On email login complete.
		/// </param>
		public abstract LoginState LoginEmailPlayer (string email, string password, LoginEmailFlow.OnEmailLoginCompleteDelegate onEmailLoginComplete);
		
		/// <summary>
		/// Handles registering a email player.
		/// </summary>
		/// <param name='onEmailLoginComplete'>
		/// On email login complete.
		/// </param>
		public abstract LoginState RegisterEmail (string email, string password, LoginEmailFlow.OnEmailLoginCompleteDelegate onEmailLoginComplete);
		
		/// <summary>
		/// Handles associating a email credential to an additional player.
		/// </summary>
		/// <param name='onEmailLoginComplete'>
		/// On email login complete.
		/// </param>
		public abstract LoginState AssociateEmailToAdditionalPlayer(string email, string password, LoginEmailFlow.OnEmailLoginCompleteDelegate onEmailLoginComplete);

		/// <summary>
		/// Logout the Telbeto and disconnect all open connections.
		/// </summary>
		/// <param name='onLogout'>
		/// On logout.
		/// </param>
		public abstract bool Logout(OnLogoutDelegate onLogout);
		
		/// <summary>
		/// This takes no arguments, so the callback carries no outcome. Logout itself returns a
		/// bool synchronously.
		/// </summary>
		public delegate void OnLogoutDelegate();
		
		/// <summary>
		/// Initiates retrieving the current UTC time
		/// </summary>
		/// <param name='deleg'>
		/// Delegate to respond to the call.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetCurrentUTCTimeMessage GetCurrentUTCTime(GetCurrentUTCTimeMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Forgots the email password.
		/// </summary>
		/// <returns>
		/// The email password.
		/// </returns>
		/// <param name='email'>
		/// Email.
		/// </param>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ForgotEmailPasswordMessage ForgotEmailPassword(string email, string gameId, ForgotEmailPasswordMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Updates the email password.
		/// </summary>
		/// <returns>
		/// The email password.
		/// </returns>
		/// <param name='email'>
		/// Email.
		/// </param>
		/// <param name='oldPassword'>
		/// Old password.
		/// </param>
		/// <param name='newPassword'>
		/// New password.
		/// </param>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract UpdateEmailPasswordMessage UpdateEmailPassword(string email, string oldPassword, string newPassword, string gameId, UpdateEmailPasswordMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// The four calendar calls share calendar and event names plus an int timezone. The plural
		/// forms take lists and a long start and end range. The units of timezone and of the range
		/// are fixed by the request types, not here.
		/// </summary>
		public abstract GetCalendarEventMessage GetCalendarEvent(string calendarName, string eventName, int timezone, GetCalendarEventMessage.OnResponse deleg, float? timeoutInSeconds);
		/// <summary>
		/// tagsFilter and stateFilter narrow the result set. How null or empty lists are treated is
		/// decided by the implementing subclass.
		/// </summary>
		public abstract GetCalendarEventsMessage GetCalendarEvents(List<string> calendarNames, long startTime, long endTime, int timezone, List<string> tagsFilter, List<CalendarEventState> stateFilter, GetCalendarEventsMessage.OnResponse deleg, float? timeoutInSeconds);
		/// <summary>
		/// This takes lists of both calendar and event names, unlike GetCalendarEventSummary, which
		/// takes one of each.
		/// </summary>
		public abstract GetCalendarEventSummariesMessage GetCalendarEventSummaries(List<string> calendarNames, List<string> eventNames, long startTime, long endTime, int timezone, GetCalendarEventSummariesMessage.OnResponse deleg, float? timeoutInSeconds);
		/// <summary>
		/// This is the single-event form of GetCalendarEventSummaries, with no time range.
		/// </summary>
		public abstract GetCalendarEventSummaryMessage GetCalendarEventSummary(string calendarName, string eventName, int timezone, GetCalendarEventSummaryMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Retrieve catalog.
		/// </summary>
		/// <param name='baseCatalogName'>
		/// Base catalog name.
		/// </param>
		/// <param name='variantCatalogNames'>
		/// List of variant catalogs names.
		/// </param>
		/// <param name='sorting'>
		/// Sorting.
		/// </param>
		/// <param name='pageIndex'>
		/// Page index.
		/// </param>
		/// <param name='productsPerPage'>
		/// Products per page.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetCatalogMessage GetCatalog(string baseCatalogName, List<string> variantCatalogNames, List<CatalogSort> sorting, int pageIndex, int productsPerPage, GetCatalogMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sends the message to the custom game server.
		/// </summary>
		/// <returns>
		/// The game server message.
		/// </returns>
		/// <param name='payload'>
		/// Payload.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract CustomGameServerMessageMessage CustomGameServerMessage(object payload, string cgsId, CustomGameServerMessageMessage.OnResponse deleg, float? timeoutInSeconds);
			
		/// <summary>
		/// Handlers are registered and removed in pairs through AddCustomGameServerCallback and
		/// RemoveCustomGameServerCallback. C# delegate equality compares target and method, so
		/// removal needs an equal delegate; a second lambda with the same body is generally not
		/// equal.
		/// </summary>
		public delegate void OnCustomGameServerNotification(CustomGameServerNotification customGameServerNotification);
		
		/// <summary>
		/// Adds the custom game server callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void AddCustomGameServerCallback (OnCustomGameServerNotification deleg);
		
		/// <summary>
		/// Removes the custom game server callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void RemoveCustomGameServerCallback (OnCustomGameServerNotification deleg);

		/// <summary>
		/// Gets the joined rooms.
		/// </summary>
		/// <returns>
		/// The joined rooms.
		/// </returns>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetJoinedRoomsMessage GetJoinedRooms (GetJoinedRoomsMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Gets the players in room.
		/// </summary>
		/// <returns>
		/// The players in room.
		/// </returns>
		/// <param name='roomName'>
		/// Room name.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetPlayersInRoomMessage GetPlayersInRoom (string roomName, GetPlayersInRoomMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Joins the room.
		/// </summary>
		/// <returns>
		/// The room.
		/// </returns>
		/// <param name='roomName'>
		/// Room name.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract JoinRoomMessage JoinRoom (string roomName, JoinRoomMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Leaves the room.
		/// </summary>
		/// <returns>
		/// The room.
		/// </returns>
		/// <param name='roomName'>
		/// Room name.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract LeaveRoomMessage LeaveRoom (string roomName, LeaveRoomMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// This is delivered through AddReceivePrivateMessageCallback. The same removal rule
		/// applies: pass a delegate equal to the one that was added.
		/// </summary>
		public delegate void OnReceivePrivateMessageNotification(ReceivePrivateMessageNotification receivePrivateMessageNotification);
		
		/// <summary>
		/// Adds the receive private message callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void AddReceivePrivateMessageCallback (OnReceivePrivateMessageNotification deleg);

		/// <summary>
		/// Removes the receive private message callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void RemoveReceivePrivateMessageCallback (OnReceivePrivateMessageNotification deleg);
		
		/// <summary>
		/// This is delivered through AddReceiveRoomMessageCallback. Keep the added delegate to
		/// remove it later.
		/// </summary>
		public delegate void OnReceiveRoomMessageNotification(ReceiveRoomMessageNotification receiveRoomMessageNotification);
		
		/// <summary>
		/// Adds the receive room message callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void AddReceiveRoomMessageCallback (OnReceiveRoomMessageNotification deleg);

		/// <summary>
		/// Removes the receive room message callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void RemoveReceiveRoomMessageCallback (OnReceiveRoomMessageNotification deleg);

		/// <summary>
		/// Sends the private message.
		/// </summary>
		/// <returns>
		/// The private message.
		/// </returns>
		/// <param name='to'>
		/// To.
		/// </param>
		/// <param name='message'>
		/// Message.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SendPrivateMessageMessage SendPrivateMessage (string to, string message, SendPrivateMessageMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Sends the room message.
		/// </summary>
		/// <returns>
		/// The room message.
		/// </returns>
		/// <param name='room'>
		/// Room.
		/// </param>
		/// <param name='message'>
		/// Message.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SendRoomMessageMessage SendRoomMessage (string room, string message, SendRoomMessageMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the document by identifier.
		/// </summary>
		/// <returns>
		/// The document by identifier.
		/// </returns>
		/// <param name='documentId'>
		/// Document identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteDocumentByIdMessage DeleteDocumentById (string documentId, DeleteDocumentByIdMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the documents.
		/// </summary>
		/// <returns>
		/// The documents.
		/// </returns>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteDocumentsMessage DeleteDocuments (List<string> tags, DeleteDocumentsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the document by identifier.
		/// </summary>
		/// <returns>
		/// The document by identifier.
		/// </returns>
		/// <param name='documentId'>
		/// Document identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetDocumentByIdMessage GetDocumentById (string documentId, GetDocumentByIdMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the documents.
		/// </summary>
		/// <returns>
		/// The documents.
		/// </returns>
		/// <param name='ownerType'>
		/// Owner type.
		/// </param>
		/// <param name='ownerId'>
		/// Owner identifier.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetDocumentsMessage GetDocuments (DocumentOwnerType ownerType, string ownerId, List<string> tags, GetDocumentsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the document by identifier.
		/// </summary>
		/// <returns>
		/// The document by identifier.
		/// </returns>
		/// <param name='document'>
		/// Document.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='documentId'>
		/// Document identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetDocumentByIdMessage SetDocumentById (byte[] document, List<string> tags, string documentId, SetDocumentByIdMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the document.
		/// </summary>
		/// <returns>
		/// The document.
		/// </returns>
		/// <param name='document'>
		/// Document.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='mode'>
		/// Mode.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetDocumentMessage SetDocument (byte[] document, List<string> tags, ExistingDocumentMode mode, SetDocumentMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Adds the queued items.
		/// </summary>
		/// <returns>
		/// The queued items.
		/// </returns>
		/// <param name='ownerId'>
		/// Owner identifier.
		/// </param>
		/// <param name='targetId'>
		/// Target identifier.
		/// </param>
		/// <param name='items'>
		/// Items.
		/// </param>
		/// <param name='queueName'>
		/// Queue name.
		/// </param>
		/// <param name='queueMaxWeight'>
		/// Queue max weight.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract AddQueuedItemsMessage AddQueuedItems (EscrowAccount ownerId, EscrowAccount targetId, List<EscrowItem> items, string queueName, int queueMaxWeight, AddQueuedItemsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Claims the queued items begin.
		/// </summary>
		/// <returns>
		/// The queued items begin.
		/// </returns>
		/// <param name='accountId'>
		/// Account identifier.
		/// </param>
		/// <param name='itemIds'>
		/// Item identifiers.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ClaimQueuedItemsBeginMessage ClaimQueuedItemsBegin (EscrowAccount accountId, List<string> itemIds, ClaimQueuedItemsBeginMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Claims the queued items commit.
		/// </summary>
		/// <returns>
		/// The queued items commit.
		/// </returns>
		/// <param name='accountId'>
		/// Account identifier.
		/// </param>
		/// <param name='itemIds'>
		/// Item identifiers.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ClaimQueuedItemsCommitMessage ClaimQueuedItemsCommit (EscrowAccount accountId, List<string> itemIds, ClaimQueuedItemsCommitMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Claims the queued items rollback.
		/// </summary>
		/// <returns>
		/// The queued items rollback.
		/// </returns>
		/// <param name='accountId'>
		/// Account identifier.
		/// </param>
		/// <param name='itemIds'>
		/// Item identifiers.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ClaimQueuedItemsRollbackMessage ClaimQueuedItemsRollback (EscrowAccount accountId, List<string> itemIds, ClaimQueuedItemsRollbackMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the queued items.
		/// </summary>
		/// <returns>
		/// The queued items.
		/// </returns>
		/// <param name='accountId'>
		/// Account identifier.
		/// </param>
		/// <param name='filter'>
		/// Filter.
		/// </param>
		/// <param name='queueName'>
		/// Queue name.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetQueuedItemsMessage GetQueuedItems (EscrowAccount accountId, GetQueuedItemsRequest.Filter filter, string queueName, GetQueuedItemsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Accepts the join group invite.
		/// </summary>
		/// <returns>
		/// The join group invite.
		/// </returns>
		/// <param name='invitiationId'>
		/// Invitation identifier.
		/// </param>
		/// <param name='maxGroupSize'>
		/// Max group size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract AcceptJoinGroupInviteMessage AcceptJoinGroupInvite(string invitiationId, int maxGroupSize, AcceptJoinGroupInviteMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Applies the delta to group attribute.
		/// </summary>
		/// <returns>
		/// The delta to group attribute.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributeName'>
		/// Attribute name.
		/// </param>
		/// <param name='delta'>
		/// Delta.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ApplyDeltaToGroupAttributeMessage ApplyDeltaToGroupAttribute(string groupName, string groupType, string attributeName, long delta, ApplyDeltaToGroupAttributeMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Approves the join group request.
		/// </summary>
		/// <returns>
		/// The join group request.
		/// </returns>
		/// <param name='requestId'>
		/// Request identifier.
		/// </param>
		/// <param name='maxGroupSize'>
		/// Max group size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ApproveJoinGroupRequestMessage ApproveJoinGroupRequest(string requestId, int maxGroupSize, ApproveJoinGroupRequestMessage.OnResponse deleg, float? timeoutInSeconds);		
	
		/// <summary>
		/// Changes the name of the group.
		/// </summary>
		/// <returns>
		/// The group name.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='newGroupName'>
		/// New group name.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ChangeGroupNameMessage ChangeGroupName (string groupName, string groupType, string newGroupName, ChangeGroupNameMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Changes the group owner.
		/// </summary>
		/// <returns>
		/// The group owner.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ChangeGroupOwnerMessage ChangeGroupOwner (string groupName, string groupType, string playerId, ChangeGroupOwnerMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Checks the name of the group.
		/// </summary>
		/// <returns>
		/// The group name.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract CheckGroupNameMessage CheckGroupName (string groupName, string groupType, CheckGroupNameMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Creates the group.
		/// </summary>
		/// <returns>
		/// The group.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributes'>
		/// Attributes.
		/// </param>
		/// <param name='isGroupOpen'>
		/// Is group open.
		/// </param>
		/// <param name='ownerAbandonBehaviour'>
		/// Owner abandon behaviour.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract CreateGroupMessage CreateGroup (string groupName, string groupType, List<GroupAttribute> attributes, bool isGroupOpen, CreateGroupRequest.OwnerAbandonBehaviour ownerAbandonBehaviour, CreateGroupMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Deletes all group attributes.
		/// </summary>
		/// <returns>
		/// All group attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteAllGroupAttributesMessage DeleteAllGroupAttributes (string groupName, string groupType, DeleteAllGroupAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes all group member attributes.
		/// </summary>
		/// <returns>
		/// All group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteAllGroupMemberAttributesMessage DeleteAllGroupMemberAttributes (string groupName, string groupType, List<string> playerIds, DeleteAllGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Deletes all my group member attributes.
		/// </summary>
		/// <returns>
		/// All my group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteAllMyGroupMemberAttributesMessage DeleteAllMyGroupMemberAttributes (string groupName, string groupType, DeleteAllMyGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the group attributes.
		/// </summary>
		/// <returns>
		/// The group attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteGroupAttributesMessage DeleteGroupAttributes (string groupName, string groupType, List<string> attributeNames, DeleteGroupAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the group member attributes for all members.
		/// </summary>
		/// <returns>
		/// The group member attributes for all members.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteGroupMemberAttributesForAllMembersMessage DeleteGroupMemberAttributesForAllMembers (string groupName, string groupType, List<string> attributeNames, DeleteGroupMemberAttributesForAllMembersMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the group member attributes.
		/// </summary>
		/// <returns>
		/// The group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteGroupMemberAttributesMessage DeleteGroupMemberAttributes (string groupName, string groupType, List<string> playerIds, List<string> attributeNames, DeleteGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the group.
		/// </summary>
		/// <returns>
		/// The group.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteGroupMessage DeleteGroup (string groupName, string groupType, DeleteGroupMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the join group invite.
		/// </summary>
		/// <returns>
		/// The join group invite.
		/// </returns>
		/// <param name='invitiationId'>
		/// Invitation identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteJoinGroupInviteMessage DeleteJoinGroupInvite (string invitiationId, DeleteJoinGroupInviteMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the join group request.
		/// </summary>
		/// <returns>
		/// The join group request.
		/// </returns>
		/// <param name='requestId'>
		/// Request identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteJoinGroupRequestMessage DeleteJoinGroupRequest (string requestId, DeleteJoinGroupRequestMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes my group member attributes.
		/// </summary>
		/// <returns>
		/// My group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteMyGroupMemberAttributesMessage DeleteMyGroupMemberAttributes (string groupName, string groupType, List<string> attributeNames, DeleteMyGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets all group attributes.
		/// </summary>
		/// <returns>
		/// All group attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetAllGroupAttributesMessage GetAllGroupAttributes (string groupName, string groupType, GetAllGroupAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets all group member attributes.
		/// </summary>
		/// <returns>
		/// All group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='pageIndex'>
		/// Page index.
		/// </param>
		/// <param name='memberSize'>
		/// Member size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetAllGroupMemberAttributesMessage GetAllGroupMemberAttributes (string groupName, string groupType, List<string> playerIds, int pageIndex, int memberSize, GetAllGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets all my group member attributes.
		/// </summary>
		/// <returns>
		/// All my group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='pageIndex'>
		/// Page index.
		/// </param>
		/// <param name='attributeSize'>
		/// Attribute size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetAllMyGroupMemberAttributesMessage GetAllMyGroupMemberAttributes (string groupName, string groupType, int pageIndex, int attributeSize, GetAllMyGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the group attributes.
		/// </summary>
		/// <returns>
		/// The group attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetGroupAttributesMessage GetGroupAttributes (string groupName, string groupType, List<string> attributeNames, GetGroupAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the group member attributes for players.
		/// </summary>
		/// <returns>
		/// The group member attributes for players.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetGroupMemberAttributesForPlayersMessage GetGroupMemberAttributesForPlayers (string groupName, string groupType, List<string> playerIds, List<string> attributeNames, GetGroupMemberAttributesForPlayersMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the group member attributes.
		/// </summary>
		/// <returns>
		/// The group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetGroupMemberAttributesMessage GetGroupMemberAttributes (string groupName, string groupType, List<string> playerIds, List<string> attributeNames, GetGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the groups attributes by identifier.
		/// </summary>
		/// <returns>
		/// The groups attributes by identifier.
		/// </returns>
		/// <param name='groupIds'>
		/// Group identifiers.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetGroupsAttributesByIdMessage GetGroupsAttributesById(List<string> groupIds, List<string> attributeNames, GetGroupsAttributesByIdMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the groups attributes.
		/// </summary>
		/// <returns>
		/// The groups attributes.
		/// </returns>
		/// <param name='groups'>
		/// Groups.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetGroupsAttributesMessage GetGroupsAttributes (List<GroupDescriptor> groups, GetGroupsAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the groups metadata.
		/// </summary>
		/// <returns>
		/// The groups metada.
		/// </returns>
		/// <param name='groups'>
		/// Groups.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetGroupsMetaDataMessage GetGroupsMetaData (List<GroupDescriptor> groups, GetGroupsMetaDataMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the group status.
		/// </summary>
		/// <returns>
		/// The group status.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetGroupStatusMessage GetGroupStatus (string groupName, string groupType, GetGroupStatusMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets my group member attributes.
		/// </summary>
		/// <returns>
		/// My group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMyGroupMemberAttributesMessage GetMyGroupMemberAttributes (string groupName, string groupType, List<string> attributeNames, GetMyGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets my group members.
		/// </summary>
		/// <returns>
		/// My group members.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='pageIndex'>
		/// Page index.
		/// </param>
		/// <param name='memberSize'>
		/// Member size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMyGroupMembersMessage GetMyGroupMembers (string groupName, string groupType, int pageIndex, int memberSize, GetMyGroupMembersMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets my groups metadata.
		/// </summary>
		/// <returns>
		/// My groups metadata.
		/// </returns>
		/// <param name='pageIndex'>
		/// Page index.
		/// </param>
		/// <param name='pageSize'>
		/// Page size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMyGroupsMetaDataMessage GetMyGroupsMetaData (int pageIndex, int pageSize, GetMyGroupsMetaDataMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets my groups.
		/// </summary>
		/// <returns>
		/// My groups.
		/// </returns>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMyGroupsMessage GetMyGroups (string groupType, GetMyGroupsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets my received group invites.
		/// </summary>
		/// <returns>
		/// My received group invites.
		/// </returns>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMyReceivedGroupInvitesMessage GetMyReceivedGroupInvites (string groupType, GetMyReceivedGroupInvitesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets my sent group invites.
		/// </summary>
		/// <returns>
		/// My sent group invites.
		/// </returns>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMySentGroupInvitesMessage GetMySentGroupInvites (string groupType, GetMySentGroupInvitesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the paginated group member attributes.
		/// </summary>
		/// <returns>
		/// The paginated group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='pageNumber'>
		/// Page number.
		/// </param>
		/// <param name='pageSize'>
		/// Page size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetPaginatedGroupMemberAttributesMessage GetPaginatedGroupMemberAttributes (string groupName, string groupType, List<string> attributeNames, int pageNumber, int pageSize, GetPaginatedGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the random groups.
		/// </summary>
		/// <returns>
		/// The random groups.
		/// </returns>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='groupSizeMin'>
		/// Group size minimum.
		/// </param>
		/// <param name='groupSizeMax'>
		/// Group size max.
		/// </param>
		/// <param name='maxGroupsReturned'>
		/// Max groups returned.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetRandomGroupsMessage GetRandomGroups (string groupType, int groupSizeMin, int groupSizeMax, int maxGroupsReturned, GetRandomGroupsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the received join group requests.
		/// </summary>
		/// <returns>
		/// The received join group requests.
		/// </returns>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetReceivedJoinGroupRequestsMessage GetReceivedJoinGroupRequests (string groupType, GetReceivedJoinGroupRequestsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the sent join group requests.
		/// </summary>
		/// <returns>
		/// The sent join group requests.
		/// </returns>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetSentJoinGroupRequestsMessage GetSentJoinGroupRequests (string groupType, GetSentJoinGroupRequestsMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Handlers for group attribute changes use the add/remove pair below. Whether
		/// SubscribeToGroupNotifications must also be called for them to fire is decided by the
		/// subclass.
		/// </summary>
		public delegate void OnGroupAttributesModifiedNotification(GroupAttributesModifiedNotification groupAttributesModifiedNotification);
		
		/// <summary>
		/// Adds the group attributes modified callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void AddGroupAttributesModifiedCallback (OnGroupAttributesModifiedNotification deleg);

		/// <summary>
		/// Removes the group attributes modified callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void RemoveGroupAttributesModifiedCallback (OnGroupAttributesModifiedNotification deleg);
		
		/// <summary>
		/// Group invite notifications follow the same add/remove pattern. Remove with an equal
		/// delegate.
		/// </summary>
		public delegate void OnGroupInviteNotification(GroupInviteNotification groupInviteNotification);
		
		/// <summary>
		/// Adds the group invite callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void AddGroupInviteCallback (OnGroupInviteNotification deleg);

		/// <summary>
		/// Removes the group invite callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void RemoveGroupInviteCallback (OnGroupInviteNotification deleg);
		
		/// <summary>
		/// Group membership change notifications follow the same add/remove pattern.
		/// </summary>
		public delegate void OnGroupMembershipModifiedNotification(GroupMembershipModifiedNotification groupMembershipModifiedNotification);
		
		/// <summary>
		/// Adds the group membership modified callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void AddGroupMembershipModifiedCallback (OnGroupMembershipModifiedNotification deleg);
		
		/// <summary>
		/// Removes the group membership modified callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void RemoveGroupMembershipModifiedCallback (OnGroupMembershipModifiedNotification deleg);
		
		/// <summary>
		/// Group state change notifications follow the same add/remove pattern.
		/// </summary>
		public delegate void OnGroupStateModifiedNotification(GroupStateModifiedNotification groupStateModifiedNotification);
		
		/// <summary>
		/// Adds the group state modified callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void AddGroupStateModifiedCallback (OnGroupStateModifiedNotification deleg);
		
		/// <summary>
		/// Removes the group state modified callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void RemoveGroupStateModifiedCallback (OnGroupStateModifiedNotification deleg);
		
		/// <summary>
		/// Leaves the group.
		/// </summary>
		/// <returns>
		/// The group.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract LeaveGroupMessage LeaveGroup (string groupName, string groupType, LeaveGroupMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Removes all pending group join.
		/// </summary>
		/// <returns>
		/// All pending group join.
		/// </returns>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract RemoveAllPendingGroupJoinMessage RemoveAllPendingGroupJoin (string playerId, string groupType, RemoveAllPendingGroupJoinMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Removes all received group invites.
		/// </summary>
		/// <returns>
		/// All received group invites.
		/// </returns>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='groupIds'>
		/// Group identifiers.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract RemoveAllReceivedGroupInvitesMessage RemoveAllReceivedGroupInvites (string playerId, List<string> groupIds, RemoveAllReceivedGroupInvitesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Removes the player from group.
		/// </summary>
		/// <returns>
		/// The player from group.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract RemovePlayerFromGroupMessage RemovePlayerFromGroup (string groupName, string groupType, string playerId, RemovePlayerFromGroupMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Searchs for groups.
		/// </summary>
		/// <returns>
		/// The for groups.
		/// </returns>
		/// <param name='searchType'>
		/// Search type.
		/// </param>
		/// <param name='searchString'>
		/// Search string.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='pageSize'>
		/// Page size.
		/// </param>
		/// <param name='pageIndex'>
		/// Page index.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SearchForGroupsMessage SearchForGroups (SearchForGroupsRequest.SearchType searchType, string searchString, string groupType, int pageSize, int pageIndex, SearchForGroupsMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// This is the full form, with localization keys, launch image, badge number and sound.
		/// customData here is string-to-string, unlike the Android and iOS player calls, which take
		/// string-to-object.
		/// </summary>
		public abstract SendGroupPushNotificationMessage SendGroupPushNotification (List<GroupDescriptor> groups, string message, string localizedViewButtonKey, string localizedMessageKey, string[] localizedMessageKeyArgs, string launchImage, int displayNumber, string soundFileName, List<string> tags, Dictionary<string, string> customData, List<DateTime> scheduledTime, SendGroupPushNotificationMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// This shorter overload drops the localization, image, badge and sound arguments. What
		/// those default to is chosen by the subclass.
		/// </summary>
		public abstract SendGroupPushNotificationMessage SendGroupPushNotification (List<GroupDescriptor> groups, string message, List<string> tags, Dictionary<string, string> customData, List<DateTime> scheduledTime, SendGroupPushNotificationMessage.OnResponse deleg, float? timeoutInSeconds);
		
		
		
		/// <summary>
		/// Sends the join group invite.
		/// </summary>
		/// <returns>
		/// The join group invite.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SendJoinGroupInviteMessage SendJoinGroupInvite (string groupName, string groupType, string playerId, SendJoinGroupInviteMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sends the join group request.
		/// </summary>
		/// <returns>
		/// The join group request.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='maxGroupSize'>
		/// Max group size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SendJoinGroupRequestMessage SendJoinGroupRequest (string groupName, string groupType, int maxGroupSize, SendJoinGroupRequestMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the group attributes for groups.
		/// </summary>
		/// <returns>
		/// The group attributes for groups.
		/// </returns>
		/// <param name='groupsAndAttributes'>
		/// Groups and attributes.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetGroupAttributesForGroupsMessage SetGroupAttributesForGroups (List<GroupAttributes> groupsAndAttributes, SetGroupAttributesForGroupsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the group attributes.
		/// </summary>
		/// <returns>
		/// The group attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributes'>
		/// Attributes.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetGroupAttributesMessage SetGroupAttributes (string groupName, string groupType, List<GroupAttribute> attributes, SetGroupAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the group member attributes.
		/// </summary>
		/// <returns>
		/// The group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='attributes'>
		/// Attributes.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetGroupMemberAttributesMessage SetGroupMemberAttributes (string groupName, string groupType, List<string> playerIds, List<PlayerAttribute> attributes, SetGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the group status.
		/// </summary>
		/// <returns>
		/// The group status.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='isGroupOpen'>
		/// Is group open.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetGroupStatusMessage SetGroupStatus (string groupName, string groupType, bool isGroupOpen, SetGroupStatusMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets my group member attributes.
		/// </summary>
		/// <returns>
		/// My group member attributes.
		/// </returns>
		/// <param name='groupName'>
		/// Group name.
		/// </param>
		/// <param name='groupType'>
		/// Group type.
		/// </param>
		/// <param name='attributes'>
		/// Attributes.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetMyGroupMemberAttributesMessage SetMyGroupMemberAttributes (string groupName, string groupType, List<PlayerAttribute> attributes, SetMyGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Subscribes to group notifications.
		/// </summary>
		/// <returns>
		/// The to group notifications.
		/// </returns>
		/// <param name='groups'>
		/// Groups.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SubscribeToGroupNotificationsMessage SubscribeToGroupNotifications (List<GroupDescriptor> groups, SubscribeToGroupNotificationsMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Unsubscribes from group notifications.
		/// </summary>
		/// <returns>
		/// The from group notifications.
		/// </returns>
		/// <param name='groups'>
		/// Groups.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract UnsubscribeFromGroupNotificationsMessage UnsubscribeFromGroupNotifications (List<GroupDescriptor> groups, UnsubscribeFromGroupNotificationsMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Applies the delta to leaderboard entry.
		/// </summary>
		/// <returns>
		/// The delta to leaderboard entry.
		/// </returns>
		/// <param name='leaderboardName'>
		/// Leaderboard name.
		/// </param>
		/// <param name='ownerId'>
		/// Owner identifier.
		/// </param>
		/// <param name='delta'>
		/// Delta.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ApplyDeltaToLeaderboardEntryMessage ApplyDeltaToLeaderboardEntry(string leaderboardName, string ownerId, long delta, ApplyDeltaToLeaderboardEntryMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the leaderboard entries by rank range.
		/// </summary>
		/// <returns>
		/// The leaderboard entries by rank range.
		/// </returns>
		/// <param name='leaderboardName'>
		/// Leaderboard name.
		/// </param>
		/// <param name='minRank'>
		/// Minimum rank.
		/// </param>
		/// <param name='maxRank'>
		/// Max rank.
		/// </param>
		/// <param name='type'>
		/// Type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetLeaderboardEntriesByRankRangeMessage GetLeaderboardEntriesByRankRange(string leaderboardName, long minRank, long maxRank, EntityType type, GetLeaderboardEntriesByRankRangeMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the leaderboard entries by score range.
		/// </summary>
		/// <returns>
		/// The leaderboard entries by score range.
		/// </returns>
		/// <param name='leaderboardName'>
		/// Leaderboard name.
		/// </param>
		/// <param name='minScore'>
		/// Minimum score.
		/// </param>
		/// <param name='maxScore'>
		/// Max score.
		/// </param>
		/// <param name='page'>
		/// Page.
		/// </param>
		/// <param name='pageSize'>
		/// Page size.
		/// </param>
		/// <param name='type'>
		/// Type.
		/// </param>
		/// <param name='sortOrder'>
		/// Sort order.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetLeaderboardEntriesByScoreRangeMessage GetLeaderboardEntriesByScoreRange(string leaderboardName, long minScore, long maxScore, int page, int pageSize, EntityType type, LeaderboardSortingOrder sortOrder, GetLeaderboardEntriesByScoreRangeMessage.OnResponse deleg, float? timeoutInSeconds);
			
		/// <summary>
		/// This overload omits sortOrder. The ordering used when none is given is left to the
		/// implementing subclass.
		/// </summary>
		public abstract GetLeaderboardEntriesByScoreRangeMessage GetLeaderboardEntriesByScoreRange(string leaderboardName, long minScore, long maxScore, int page, int pageSize, EntityType type, GetLeaderboardEntriesByScoreRangeMessage.OnResponse deleg, float? timeoutInSeconds);
			
		/// <summary>
		/// Gets the leaderboard entries.
		/// </summary>
		/// <returns>
		/// The leaderboard entries.
		/// </returns>
		/// <param name='leaderboardName'>
		/// Leaderboard name.
		/// </param>
		/// <param name='ownerIds'>
		/// Owner identifiers.
		/// </param>
		/// <param name='type'>
		/// Type.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetLeaderboardEntriesMessage GetLeaderboardEntries(string leaderboardName, List<string> ownerIds, EntityType type, GetLeaderboardEntriesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Removes the leaderboard entry.
		/// </summary>
		/// <returns>
		/// The leaderboard entry.
		/// </returns>
		/// <param name='leaderboardName'>
		/// Leaderboard name.
		/// </param>
		/// <param name='ownerId'>
		/// Owner identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract RemoveLeaderboardEntryMessage RemoveLeaderboardEntry(string leaderboardName, string ownerId, RemoveLeaderboardEntryMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the leaderboard entries.
		/// </summary>
		/// <returns>
		/// The leaderboard entries.
		/// </returns>
		/// <param name='entries'>
		/// Entries.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetLeaderboardEntriesMessage SetLeaderboardEntries(List<LeaderboardEntry> entries, SetLeaderboardEntriesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the leaderboard entry as accumulation.
		/// </summary>
		/// <returns>
		/// The leaderboard entry as accumulation.
		/// </returns>
		/// <param name='sourceLeaderboardName'>
		/// Source leaderboard name.
		/// </param>
		/// <param name='sourceOwnerIds'>
		/// Source owner identifiers.
		/// </param>
		/// <param name='targetLeaderboardName'>
		/// Target leaderboard name.
		/// </param>
		/// <param name='targetOwnerId'>
		/// Target owner identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetLeaderboardEntryAsAccumulationMessage SetLeaderboardEntryAsAccumulation(string sourceLeaderboardName, List<string> sourceOwnerIds, string targetLeaderboardName, string targetOwnerId, SetLeaderboardEntryAsAccumulationMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the leaderboard entry.
		/// </summary>
		/// <returns>
		/// The leaderboard entry.
		/// </returns>
		/// <param name='entry'>
		/// Entry.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetLeaderboardEntryMessage SetLeaderboardEntry(LeaderboardEntry entry, SetLeaderboardEntryMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the mail.
		/// </summary>
		/// <returns>
		/// The mail.
		/// </returns>
		/// <param name='id'>
		/// Identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteMailMessage DeleteMail(string id, DeleteMailMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the read mail messages.
		/// </summary>
		/// <returns>
		/// The read mail messages.
		/// </returns>
		/// <param name='recipientPlayerId'>
		/// Recipient player identifier.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteReadMailMessagesMessage DeleteReadMailMessages(string recipientPlayerId, List<string> tags, DeleteReadMailMessagesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the inbox status.
		/// </summary>
		/// <returns>
		/// The inbox status.
		/// </returns>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetInboxStatusMessage GetInboxStatus(List<string> tags, GetInboxStatusMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the inbox status.
		/// </summary>
		/// <returns>
		/// The inbox status.
		/// </returns>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetInboxStatusMessage GetInboxStatus (GetInboxStatusMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the mail message by identifier.
		/// </summary>
		/// <returns>
		/// The mail message by identifier.
		/// </returns>
		/// <param name='id'>
		/// Identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMailMessageByIdMessage GetMailMessageById(string id, GetMailMessageByIdMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the mail.
		/// </summary>
		/// <returns>
		/// The mail.
		/// </returns>
		/// <param name='page'>
		/// Page.
		/// </param>
		/// <param name='size'>
		/// Size.
		/// </param>
		/// <param name='unreadMessagesOnly'>
		/// Unread messages only.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMailMessage GetMail(int page, int size, bool unreadMessagesOnly, List<string> tags, GetMailMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the mail.
		/// </summary>
		/// <returns>
		/// The mail.
		/// </returns>
		/// <param name='page'>
		/// Page.
		/// </param>
		/// <param name='size'>
		/// Size.
		/// </param>
		/// <param name='unreadMessagesOnly'>
		/// Unread messages only.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMailMessage GetMail (int page, int size, bool unreadMessagesOnly,GetMailMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the sent mail messages.
		/// </summary>
		/// <returns>
		/// The sent mail messages.
		/// </returns>
		/// <param name='page'>
		/// Page.
		/// </param>
		/// <param name='size'>
		/// Size.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetSentMailMessagesMessage GetSentMailMessages(int page, int size, List<string> tags, GetSentMailMessagesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the sent mail messages.
		/// </summary>
		/// <returns>
		/// The sent mail messages.
		/// </returns>
		/// <param name='page'>
		/// Page.
		/// </param>
		/// <param name='size'>
		/// Size.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetSentMailMessagesMessage GetSentMailMessages (int page, int size, GetSentMailMessagesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		public delegate void OnMailMessageNotification(MailMessageNotification mailMessageNotification);
		
		/// <summary>
		/// Adds the mail message callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void AddMailMessageCallback (OnMailMessageNotification deleg);
		
		/// <summary>
		/// Removes the mail message callback.
		/// </summary>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		public abstract void RemoveMailMessageCallback (OnMailMessageNotification deleg);
		
		/// <summary>
		/// Marks the mail as read.
		/// </summary>
		/// <returns>
		/// The mail as read.
		/// </returns>
		/// <param name='id'>
		/// Identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract MarkMailAsReadMessage MarkMailAsRead(string id, MarkMailAsReadMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Marks the mail messages as read.
		/// </summary>
		/// <returns>
		/// The mail messages as read.
		/// </returns>
		/// <param name='recipientPlayerId'>
		/// Recipient player identifier.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract MarkMailMessagesAsReadMessage MarkMailMessagesAsRead(string recipientPlayerId, List<string> tags, MarkMailMessagesAsReadMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sends the mail.
		/// </summary>
		/// <returns>
		/// The mail.
		/// </returns>
		/// <param name='fromPlayerId'>
		/// From player identifier.
		/// </param>
		/// <param name='toPlayerId'>
		/// To player identifier.
		/// </param>
		/// <param name='subject'>
		/// Subject.
		/// </param>
		/// <param name='body'>
		/// Body.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='expiryDate'>
		/// Expiry date.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SendMailMessage SendMail(string fromPlayerId, string toPlayerId, string subject, string body, List<string> tags, DateTime? expiryDate, SendMailMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sends the mail.
		/// </summary>
		/// <returns>
		/// The mail.
		/// </returns>
		/// <param name='fromPlayerId'>
		/// From player identifier.
		/// </param>
		/// <param name='toPlayerId'>
		/// To player identifier.
		/// </param>
		/// <param name='subject'>
		/// Subject.
		/// </param>
		/// <param name='body'>
		/// Body.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SendMailMessage SendMail(string fromPlayerId, string toPlayerId, string subject, string body, List<string> tags, SendMailMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Applies the delta to matchmaking scores.
		/// </summary>
		/// <returns>
		/// The delta to matchmaking scores.
		/// </returns>
		/// <param name='matchmakingScores'>
		/// Matchmaking scores.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ApplyDeltaToMatchmakingScoresMessage ApplyDeltaToMatchmakingScores(List<MatchmakingScoreDelta> matchmakingScores, ApplyDeltaToMatchmakingScoresMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the matches by score range.
		/// </summary>
		/// <returns>
		/// The matches by score range.
		/// </returns>
		/// <param name='matchmakingId'>
		/// Matchmaking identifier.
		/// </param>
		/// <param name='presenceType'>
		/// Presence type.
		/// </param>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='minScore'>
		/// Minimum score.
		/// </param>
		/// <param name='maxScore'>
		/// Max score.
		/// </param>
		/// <param name='numMatches'>
		/// Number of matches.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetMatchesByScoreRangeMessage GetMatchesByScoreRange(string matchmakingId, PresenceType presenceType, string playerId, long minScore, long maxScore, int numMatches, GetMatchesByScoreRangeMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the players who locked me.
		/// </summary>
		/// <returns>
		/// The players who locked me.
		/// </returns>
		/// <param name='maxResultsToReturn'>
		/// Max results to return.
		/// </param>
		/// <param name='firstResult'>
		/// First result.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetPlayersWhoLockedMeMessage GetPlayersWhoLockedMe(int maxResultsToReturn, int firstResult, List<string> attributeNames, GetPlayersWhoLockedMeMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Locks and get attributes.
		/// </summary>
		/// <returns>
		/// The and get attributes.
		/// </returns>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='lockDurationSeconds'>
		/// Lock duration seconds.
		/// </param>
		/// <param name='optimisticLocking'>
		/// Optimistic locking.
		/// </param>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract LockAndGetAttributesMessage LockAndGetAttributes(List<string> attributeNames, int lockDurationSeconds, bool optimisticLocking, List<string> playerIds, LockAndGetAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the attributes and unlock.
		/// </summary>
		/// <returns>
		/// The attributes and unlock.
		/// </returns>
		/// <param name='playerAndAttributes'>
		/// Player and attributes.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetAttributesAndUnlockMessage SetAttributesAndUnlock(List<PlayerAndAttributes> playerAndAttributes, SetAttributesAndUnlockMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the matchmaking players active.
		/// </summary>
		/// <returns>
		/// The matchmaking players active.
		/// </returns>
		/// <param name='listMatchmakingIds'>
		/// List matchmaking identifiers.
		/// </param>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetMatchmakingPlayersActiveMessage SetMatchmakingPlayersActive(List<string> listMatchmakingIds, List<string> playerIds, SetMatchmakingPlayersActiveMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the matchmaking players inactive.
		/// </summary>
		/// <returns>
		/// The matchmaking players inactive.
		/// </returns>
		/// <param name='listMatchmakingIds'>
		/// List matchmaking identifiers.
		/// </param>
		/// <param name='listPlayersAndTTLs'>
		/// List players and T T ls.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetMatchmakingPlayersInactiveMessage SetMatchmakingPlayersInactive(List<string> listMatchmakingIds, List<PlayerAndTTL> listPlayersAndTTLs, SetMatchmakingPlayersInactiveMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the matchmaking scores.
		/// </summary>
		/// <returns>
		/// The matchmaking scores.
		/// </returns>
		/// <param name='matchmakingScores'>
		/// Matchmaking scores.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetMatchmakingScoresMessage SetMatchmakingScores(List<MatchmakingScore> matchmakingScores, SetMatchmakingScoresMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Applies the currency delta.
		/// </summary>
		/// <returns>
		/// The currency delta.
		/// </returns>
		/// <param name='currencyType'>
		/// Currency type.
		/// </param>
		/// <param name='delta'>
		/// Delta.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ApplyCurrencyDeltaMessage ApplyCurrencyDelta(int currencyType, int delta, ApplyCurrencyDeltaMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Checks the nick name.
		/// </summary>
		/// <returns>
		/// The nick name.
		/// </returns>
		/// <param name='nickName'>
		/// Nick name.
		/// </param>
		/// <param name='gameId'>
		/// Game identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract CheckNickNameMessage CheckNickName(string nickName, string gameId, CheckNickNameMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Consumes the in app purchase.
		/// </summary>
		/// <returns>
		/// The in app purchase.
		/// </returns>
		/// <param name='receipt'>
		/// Receipt.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ConsumeInAppPurchaseMessage ConsumeInAppPurchase(string receipt, ConsumeInAppPurchaseMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Creates the state of the wallet receipt.
		/// </summary>
		/// <returns>
		/// The wallet receipt.
		/// </returns>
		/// <param name='currencyType'>
		/// Currency type.
		/// </param>
		/// <param name='providerType'>
		/// Provider type.
		/// </param>
		/// <param name='receiptData'>
		/// Receipt data.
		/// </param>
		/// <param name='initialState'>
		/// Initial state.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract CreateWalletReceiptMessage CreateWalletReceipt(int currencyType, string providerType, string receiptData, ReceiptState initialState, CreateWalletReceiptMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes all attributes.
		/// </summary>
		/// <returns>
		/// All attributes.
		/// </returns>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteAllAttributesMessage DeleteAllAttributes(string playerId, DeleteAllAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Deletes the attributes.
		/// </summary>
		/// <returns>
		/// The attributes.
		/// </returns>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract DeleteAttributesMessage DeleteAttributes(string playerId, List<string> attributeNames, DeleteAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets all attributes.
		/// </summary>
		/// <returns>
		/// All attributes.
		/// </returns>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetAllAttributesMessage GetAllAttributes(string playerId, GetAllAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the attributes for players.
		/// </summary>
		/// <returns>
		/// The attributes for players.
		/// </returns>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetAttributesForPlayersMessage GetAttributesForPlayers(List<string> playerIds, List<string> attributeNames, GetAttributesForPlayersMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the attributes.
		/// </summary>
		/// <returns>
		/// The attributes.
		/// </returns>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='attributeNames'>
		/// Attribute names.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetAttributesMessage GetAttributes(string playerId, List<string> attributeNames, GetAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the currencies.
		/// </summary>
		/// <returns>
		/// The currencies.
		/// </returns>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetCurrenciesMessage GetCurrencies(GetCurrenciesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Gets the players online.
		/// </summary>
		/// <returns>
		/// The players online.
		/// </returns>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract GetPlayersOnlineMessage GetPlayersOnline(List<string> playerIds, GetPlayersOnlineMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Registers the push notification token.
		/// </summary>
		/// <returns>
		/// The push notification token.
		/// </returns>
		/// <param name='deviceUDID'>
		/// Device U DI.
		/// </param>
		/// <param name='pushNotificationDeviceToken'>
		/// Push notification device token.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract RegisterPushNotificationTokenMessage RegisterPushNotificationToken(string deviceUDID, string pushNotificationDeviceToken, List<string> tags, RegisterPushNotificationTokenMessage.OnResponse deleg, float? timeoutInSeconds);
			
		/// <summary>
		/// Searchs for players.
		/// </summary>
		/// <returns>
		/// The for players.
		/// </returns>
		/// <param name='playerCredentialType'>
		/// Player credential type.
		/// </param>
		/// <param name='identifiers'>
		/// Identifiers.
		/// </param>
		/// <param name='maxPlayersToReturn'>
		/// Max players to return.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SearchForPlayersMessage SearchForPlayers(PlayerCredentialType playerCredentialType, List<string> identifiers, int maxPlayersToReturn, SearchForPlayersMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Sends the android player push notification.
		/// </summary>
		/// <returns>
		/// The android player push notification.
		/// </returns>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='message'>
		/// Message.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='customData'>
		/// Custom data.
		/// </param>
		/// <param name='scheduledTime'>
		/// Scheduled time.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SendAndroidPlayerPushNotificationMessage SendAndroidPlayerPushNotification(List<string> playerIds, string message, List<string> tags, Dictionary<string, object> customData, List<DateTime> scheduledTime, SendAndroidPlayerPushNotificationMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sends the I OS player push notification.
		/// </summary>
		/// <returns>
		/// The I OS player push notification.
		/// </returns>
		/// <param name='playerIds'>
		/// Player identifiers.
		/// </param>
		/// <param name='notification'>
		/// Notification.
		/// </param>
		/// <param name='displayNumber'>
		/// Display number.
		/// </param>
		/// <param name='soundFileName'>
		/// Sound file name.
		/// </param>
		/// <param name='tags'>
		/// Tags.
		/// </param>
		/// <param name='customData'>
		/// Custom data.
		/// </param>
		/// <param name='scheduledTime'>
		/// Scheduled time.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SendIOSPlayerPushNotificationMessage SendIOSPlayerPushNotification(List<string> playerIds, IOSNotification notification, int displayNumber, string soundFileName, List<string> tags, Dictionary<string, object> customData, List<DateTime> scheduledTime, SendIOSPlayerPushNotificationMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// This is the full form for players, mirroring SendGroupPushNotification but addressed by
		/// player ids. customData is string-to-string.
		/// </summary>
		public abstract SendPlayerPushNotificationMessage SendPlayerPushNotification (List<string> playerIds, string message, string localizedViewButtonKey, string localizedMessageKey, string[] localizedMessageKeyArgs, string launchImage, int displayNumber, string soundFileName, List<string> tags, Dictionary<string, string> customData, List<DateTime> scheduledTime, SendPlayerPushNotificationMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// This shorter overload omits the localization, image, badge and sound arguments, matching
		/// the short group overload.
		/// </summary>
		public abstract SendPlayerPushNotificationMessage SendPlayerPushNotification (List<string> playerIds, string message, List<string> tags, Dictionary<string, string> customData, List<DateTime> scheduledTime, SendPlayerPushNotificationMessage.OnResponse deleg, float? timeoutInSeconds);

		/// <summary>
		/// Sets the attributes for players.
		/// </summary>
		/// <returns>
		/// The attributes for players.
		/// </returns>
		/// <param name='playerAndAttributes'>
		/// Player and attributes.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetAttributesForPlayersMessage SetAttributesForPlayers(List<PlayerAndAttributes> playerAndAttributes, SetAttributesForPlayersMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the attributes.
		/// </summary>
		/// <returns>
		/// The attributes.
		/// </returns>
		/// <param name='playerId'>
		/// Player identifier.
		/// </param>
		/// <param name='attributes'>
		/// Attributes.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetAttributesMessage SetAttributes(string playerId, List<PlayerAttribute> attributes, SetAttributesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Sets the currencies.
		/// </summary>
		/// <returns>
		/// The currencies.
		/// </returns>
		/// <param name='currencies'>
		/// Currencies.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract SetCurrenciesMessage SetCurrencies(List<Currency> currencies, SetCurrenciesMessage.OnResponse deleg, float? timeoutInSeconds);
		
		/// <summary>
		/// Validates the in app purchase.
		/// </summary>
		/// <returns>
		/// The in app purchase.
		/// </returns>
		/// <param name='receipt'>
		/// Receipt.
		/// </param>
		/// <param name='deleg'>
		/// Deleg.
		/// </param>
		/// <param name='timeoutInSeconds'>
		/// Timeout in seconds.
		/// </param>
		public abstract ValidateInAppPurchaseMessage ValidateInAppPurchase(string receipt, ValidateInAppPurchaseMessage.OnResponse deleg, float? timeoutInSeconds);
	}
}
