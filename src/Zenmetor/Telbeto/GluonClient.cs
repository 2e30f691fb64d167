/*
 * Wraps one edge connection to a service gateway in a lazily created singleton, which the host
 * loop drives by calling Think; Think runs Update and then LateUpdate. Update copies the
 * connection's state into ClientState, replays a stored successful authentication response the
 * first time the state becomes Authorized, and pumps the connection's queue. OnEdgeMessage
 * receives each inbound message, handles the handshake, session and heartbeat messages, and
 * forwards the rest through TriggerMessageDelegates to type subscribers and passthrough callbacks.
 * The connect handshake runs OnEdgeConnect, GetPublicKeyRequest, GetPublicKeyResponse,
 * NewSessionRequest, NewSessionResponse and then OnNewSessionResponse, which raises the
 * OnConnected callbacks. LateUpdate polls conditional callbacks, expires passthrough timeouts, and
 * sends heartbeat requests while authorized. Most entry points catch exceptions and report them
 * through OnLogMessage or OnException instead of throwing to the caller.
 */
global using TelbetoClient = zenmetor.Telbeto.GluonClient;
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// A client that connects to the Gluon services.
    /// 
    /// Use this class to register notification callbacks and
    /// service message callbacks and to perform service operations.
    /// </summary>
    public class GluonClient
    {
        /// <summary>
        /// System id attached to the client's own log messages, so a log handler can tell SDK
        /// output apart from other systems; LOGTARGET_DEBUGLEVEL exposes the same value publicly.
        /// </summary>
        private const int LOGID_SDK = 0;
        public const int LOGTARGET_DEBUGLEVEL = LOGID_SDK;

        // Singleton Hand-Off Methods
        private GluonClient()
        {
            // The class derives from nothing, so no engine calls Awake for it; the constructor
            // calls it so the delegate fields, the Disconnected state and typeAssemblies exist
            // before Instance hands the object out.
            Awake();
        }

        ~GluonClient()
        {
            // When the instance is finalized, it routes through OnDestroy to Disconnect with the
            // ClientInitiated reason, which also clears the heartbeat flags.
            OnDestroy();
        }

        /// <summary>
        /// Update sets this from the connection's own state. Send transmits only in Connected or
        /// Authorized, and CheckTimeouts runs heartbeats only in Authorized, so these values gate
        /// all outbound traffic.
        /// </summary>
        private enum ClientState
        {
            Connecting = 0,
            Connected,
            AuthenticationFailed,
            Authorized,
            Disconnecting,
            Disconnected
        }

        /// <summary>
        /// Records which kind of authentication response OnEdgeMessage last stored, so Update knows
        /// which of the saved response fields to replay to subscribers.
        /// </summary>
        private enum AuthType
        {
            AuthenticatePlayer = 0,
            CreatePlayer,
            AuthenticateFacebookPlayer,
            AuthenticateEmailPlayer,
            RegisterFacebookPlayer,
            RegisterEmailPlayer,
            AuthenticateSession
        }

        private ClientState state;
        private EdgeConnection connection;
        /// <summary>
        /// Holds the latest response of each authentication kind. A successful response is not
        /// delivered when it arrives; Update delivers it from here on the pass where the state
        /// first becomes Authorized.
        /// </summary>
        private AuthenticatePlayerResponse apr;

        private CreatePlayerResponse cpr;
        private AuthenticateFacebookPlayerResponse afpr;
        private AuthenticateEmailPlayerResponse aepr;
        private RegisterFacebookPlayerResponse rfpr;
        private RegisterEmailPlayerResponse repr;
        private AuthenticateSessionResponse  asr;
        private AuthType authTypeInProgress;

        /// <summary>
        /// OnEdgeMessage sets both flags together from an authentication response's status, and
        /// Connect and OnEdgeDisconnect clear both. wasAuthorized decides whether Update maps a
        /// live connection to Authorized or Connected; wasAuthenticated decides whether
        /// OnEdgeMessage defers delivery of the response.
        /// </summary>
        private bool wasAuthorized = false;
        private bool wasAuthenticated = false;

        /// <summary>
        /// initialHeartbeatSent makes the first authorized pass send a heartbeat at once.
        /// waitingForHeartbeatResponse stays true from SendHeartbeat until any message arrives.
        /// heartbeatRetrying marks that a second attempt is outstanding, so the next timeout
        /// disconnects instead of retrying.
        /// </summary>
        private bool initialHeartbeatSent  = false;
        private bool waitingForHeartbeatResponse = false;
        private bool heartbeatRetrying = false;
        /// <summary>
        /// lastRecvTime is refreshed by every inbound message, and idle time for the heartbeat is
        /// measured from it; lastHeartbeatSentTime is the start of the current heartbeat's timeout
        /// window.
        /// </summary>
        private DateTime lastRecvTime;
        private DateTime lastHeartbeatSentTime;

        // Singleton Handle
        private static readonly object _instanceMutex = new object();
        /// <summary>
        /// Set once by the double-checked lock in Instance and never replaced by the shown code.
        /// </summary>
        private static GluonClient _instance = null;
        /// <summary>
        /// (long)20.0f is 20, and 20 * 10,000,000 gives 200,000,000 ticks; a tick is 100 ns, so
        /// this is 20 seconds.
        /// </summary>
        private long heartbeatInterval = (long)20.0f * 10000000; // seconds * 10,000,000 - the amount of time (in ticks) without traffic before a heartbeat is sent
        /// <summary>
        /// Here the cast applies after the multiply, so the fraction survives: 7.5 * 10,000,000 =
        /// 75,000,000 ticks, or 7.5 seconds.
        /// </summary>
        private long hearbeatTimeout   = (long)(7.5f * 10000000); // the amount of time (in ticks) a heartbeat is allowed to take
        /// <summary>
        /// Heartbeat requests carry this passthrough, and OnEdgeMessage compares a
        /// GetCurrentUTCTimeResponse's passthrough with it to recognise a heartbeat reply.
        /// </summary>
        private string heartbeatPassthrough = "heartbeat";

        // The game client application (defacto) singleton
        public static GluonClient Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check, under
                // the lock, makes two threads racing on first access build only one client.
                if (_instance == null)
                {
                    lock (_instanceMutex)
                    {
                        if (_instance == null)
                        {
                            _instance = new GluonClient();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// If set to true the client will use WebSockets to connect to the server(if available).
        /// </summary>
        public bool UseWebSockets { 
            get
            {
                return useWebSockets;
            }
            set
            {
                useWebSockets = value;
            }
        }

        /// <summary>
        /// The ip this client is currently connected to.
        /// </summary>
        public string host;

        /// <summary>
        /// The port this client is currently connected to.
        /// </summary>
        public int port = -1;

        // Public Publisher-Test Subscriber callback definitions
        public delegate void OnConnectedDelegate(bool success);
        public delegate void OnDisconnectedDelegateWithDescription(DisconnectReason reason, string description);
        /// <summary>
        /// The frame list passed here holds the exception's own frames followed by the frames of
        /// whoever called the method that caught it.
        /// </summary>
        public delegate void OnExceptionDelegate(Exception ex, List<StackFrame> stackFrames);
        public delegate void OnLogMessageDelegate(string messageText, LogLevel logLevel, int systemId);
        /// <summary>
        /// Shared by type subscriptions and passthrough callbacks; the object passed is the
        /// received message itself, with any time fields already converted to UTC.
        /// </summary>
        public delegate void OnMessageDelegate(object message);

        /// <summary>
        /// Receives the server time from heartbeat replies and from a successful
        /// NewSessionResponse, in both cases after ToUniversalTime.
        /// </summary>
        public delegate void OnUtcHeartbeatDelegate(DateTime currentTime);
        public string loadBalancerUrl;

        // Callbacks consumed by the game client
        public OnConnectedDelegate OnConnected;
        /// <summary>
        /// All four connected callbacks are raised together, in this order, with the same flag.
        /// They get false only from a failed OnEdgeConnect, and true from OnNewSessionResponse once
        /// the key and session exchange ends, whether that exchange succeeded or failed.
        /// </summary>
        public OnConnectedDelegate OnConnectedForGetCurrentUTCTime;
        public OnConnectedDelegate OnConnectedForForgotEmailPassword;
        public OnConnectedDelegate OnConnectedForUpdateEmailPassword;
        /// <summary>
        /// Raised by OnEdgeDisconnect with the connection's reason and the last description taken
        /// from a DisconnectionNotification.
        /// </summary>
        public OnDisconnectedDelegateWithDescription OnDisconnectedWithDescription;
        public OnExceptionDelegate OnException;
        public OnLogMessageDelegate OnLogMessage;
        public OnUtcHeartbeatDelegate OnUtcHeartbeat;

        // Internal Callbacks registered with the EdgeConnection object
        private EdgeConnection.OnConnectDelegate edgeConnectionConnectDelegate;
        private EdgeConnection.OnDisconnectDelegate edgeConnectionDisconnectDelegate;
        private EdgeConnection.OnMessageDelegate edgeConnectionMessageDelegate;
        private EdgeConnection.OnExceptionDelegate edgeConnectionExceptionDelegate;
        private EdgeConnection.OnLogMessageDelegate edgeConnectionLogMessageDelegate;
        public  bool redBlackLoginComplete = false;

        /// <summary>
        /// Both start true. A NewSessionResponse's e and c flags overwrite them, and a failed key
        /// or session exchange forces both false. The false cases also turn off
        /// Gluon.Instance.encryption and compression.
        /// </summary>
        public bool allowEncryption = true;
   	    public bool allowCompression = true;

        /// <summary>
        /// The server's key from GetPublicKeyResponse, used only to RSA-encrypt the session key for
        /// NewSessionRequest.
        /// </summary>
        private string publicKey = String.Empty;
        /// <summary>
        /// Null until a public key arrives; each successful GetPublicKeyResponse replaces it with a
        /// newly generated key.
        /// </summary>
        public byte[] sessionKey = null;

   	    //a string used to store the reason for the Server disconnecting with a disconnection code of 6
        public string disconnectReasonDescription = "(none)";

   		private bool useWebSockets;

        /// <summary>
        /// Keyed by exact runtime type: TriggerMessageDelegates looks up message.GetType(), so a
        /// subscription to a base type gets no derived messages. The HashSet keeps an equal
        /// delegate only once, so subscribing the same method on the same target twice still yields
        /// one call.
        /// </summary>
        private Dictionary<Type, HashSet<OnMessageDelegate>> callbacks = new Dictionary<Type, HashSet<OnMessageDelegate>>();
        /// <summary>
        /// One callback per passthrough; registering again replaces it. Delivering a response does
        /// not remove the entry; only UnregisterFromMessage does.
        /// </summary>
        private Dictionary<string, OnMessageDelegate> passthroughCallbacks = new Dictionary<string, OnMessageDelegate>();
        /// <summary>
        /// One pending timeout per passthrough, holding an absolute deadline in DateTime.Now ticks;
        /// CheckTimeouts removes entries as they fire, and UnregisterFromMessage removes them
        /// early.
        /// </summary>
        private Dictionary<string, TimeoutCallbackPair> waitingTimeouts = new Dictionary<string, TimeoutCallbackPair>();
        /// <summary>
        /// Polled in LateUpdate on every Think until each returns true or throws.
        /// </summary>
        private List<ConditionalCallback> conditions = new List<ConditionalCallback>();

        /// <summary>
        /// Pairs a callback with an absolute deadline measured in DateTime.Now ticks, which is the
        /// clock CheckTimeouts compares against.
        /// </summary>
        public class TimeoutCallbackPair
        {
            public TimeoutCallback timeoutCallback;
            public long time;

            /// <summary>
            /// Takes the deadline as given, already in absolute ticks, with no offset from now.
            /// </summary>
            public TimeoutCallbackPair(TimeoutCallback tc, long t)
            {
                timeoutCallback = tc;
                time = t;
            }

            /// <summary>
            /// Turns a delay in seconds into a deadline: 2.5 seconds gives 25,000,000 ticks added
            /// to the current DateTime.Now ticks.
            /// </summary>
            public TimeoutCallbackPair(TimeoutCallback tc, float interval)
            {
                timeoutCallback = tc;
                time = (long)(interval * 10000000.0f) + DateTime.Now.Ticks;
            }
        }

        public delegate void TimeoutCallback();
        /// <summary>
        /// Returns true when the condition is finished and should be dropped; false keeps it for
        /// the next pass.
        /// </summary>
        public delegate bool ConditionalCallback();

        /// <summary>
        /// A mapping of the names of types that this client should know about (such as a notification
        /// or response type and types that can be attached to or found within those notifications
        /// or responses) to the corresponding qualified type names.
        /// This map is supplied to the service gateway in a ConnectionOpenRequest during
        /// a handshake operation.
        /// </summary>
        public Dictionary<string, string> typeAssemblies { get; private set; }
        
        protected void Awake()
        {
            // A new client starts Disconnected, so Send refuses until Connect and the connection
            // report success.
            state = ClientState.Disconnected;

            // The delegates are cached in fields so Connect can assign the same instances to each
            // new connection and clear them later.
            edgeConnectionConnectDelegate = new EdgeConnection.OnConnectDelegate(OnEdgeConnect);
            edgeConnectionDisconnectDelegate = new EdgeConnection.OnDisconnectDelegate(OnEdgeDisconnect);
            edgeConnectionMessageDelegate = new EdgeConnection.OnMessageDelegate(OnEdgeMessage);
            edgeConnectionExceptionDelegate = new EdgeConnection.OnExceptionDelegate(OnEdgeConnectionException);
            edgeConnectionLogMessageDelegate = new EdgeConnection.OnLogMessageDelegate(OnEdgeConnectionLogMessage);

            typeAssemblies = new Dictionary<string, string>();
        }

        /// <summary>
        /// Forwards to OnException if a handler is set, and does nothing otherwise; an exception
        /// thrown by that handler is not caught here.
        /// </summary>
        public void OnNonGluonException(Exception ex, List<StackFrame> stackFrames)
        {
            if (OnException != null)
                OnException.Invoke(ex, stackFrames);
        }

        protected void Update()
        {
            try
            {
                // The previous state is kept so the code can log a change and replay the
                // authentication response only on the transition into Authorized.
                ClientState lastState = state;
                if (connection != null)
                {
                    switch (connection.State)
                    {
                        case EdgeConnection.ConnectionState.Connected:
                            // Example: a successful AuthenticatePlayerResponse arrives during
                            // ProcessQueue while the state is Connected. OnEdgeMessage sets
                            // wasAuthorized and returns early. On the next Update, lastState is
                            // Connected, so apr goes to subscribers and its passthrough callback,
                            // and the state becomes Authorized. Later passes see lastState
                            // Authorized and do not replay it.
                            if (wasAuthorized)
                            {
                                if (lastState != ClientState.Authorized)
                                {
                                    if (authTypeInProgress == AuthType.AuthenticatePlayer)
                                    {
                                        TriggerMessageDelegates(apr);
                                    }
                                    else if (authTypeInProgress == AuthType.CreatePlayer)
                                    {
                                        TriggerMessageDelegates(cpr);
                                    }
                                    else if (authTypeInProgress == AuthType.AuthenticateFacebookPlayer)
                                    {
                                        TriggerMessageDelegates(afpr);
                                    }
                                    else if(authTypeInProgress == AuthType.AuthenticateEmailPlayer)
                                    {
                                        TriggerMessageDelegates(aepr);
                                    }
                                    else if (authTypeInProgress == AuthType.RegisterEmailPlayer)
                                    {
                                        TriggerMessageDelegates(repr);
                                    }
                                    else if (authTypeInProgress == AuthType.RegisterFacebookPlayer)
                                    {
                                        TriggerMessageDelegates(rfpr);
                                    }
                                    else if (authTypeInProgress == AuthType.AuthenticateSession)
                                    {
                                        TriggerMessageDelegates(asr);
                                    }
                                }
                                state = ClientState.Authorized;
                            }
                            else
                            {
                                state = ClientState.Connected;
                            }
                            break;
                        case EdgeConnection.ConnectionState.Connecting:
                            state = ClientState.Connecting;
                            break;
                        case EdgeConnection.ConnectionState.Disconnected:
                            state = ClientState.Disconnected;
                            break;
                        case EdgeConnection.ConnectionState.Disconnecting:
                            state = ClientState.Disconnecting;
                            break;
                    }
                    // Runs after the switch, so a state change made while the queue is processed
                    // is only mapped on the next Update.
                    connection.ProcessQueue();
                }
                if (lastState != state)
                {
                    LogMessage("[GluonClient] Edge ConnectionState changed to: " + state, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                }
            }
            catch (GluonException gluonException)
            {
                // A GluonException is unwrapped so the log shows the inner exception; the current
                // environment trace records where it was caught.
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                // The skip count of 1 leaves out Update's own frame. The list is the exception's
                // frames followed by the frames of Update's callers, which gives the handler both
                // where the error happened and how the loop got there.
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }
                
        protected void OnDestroy()
        {
            // Ends any live connection with the ClientInitiated reason.
            Disconnect();
        }

        public void Think()
        {
            // Update comes first so the timeout and heartbeat checks in LateUpdate see the state
            // mapped on this pass. Timeouts, conditions and heartbeats advance only when the host
            // keeps calling Think.
            Update();
            LateUpdate();
        }
        
        // Connection operations
        public bool IsConnected()
        {
            // Asks the connection directly rather than ClientState; with no connection object,
            // before Connect or after OnEdgeDisconnect dropped it, the answer is false.
            if (connection != null)
            {
                if (connection.IsConnected())
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Connect to the gluon service. To connect to the Edge Service instead
        /// register for the OnConnect callback.
        /// </summary>
        public void Connect()
        {
            try
            {
                // The state is set before any work so a Send made while the old connection is torn
                // down is refused.
                state = ClientState.Connecting;
                if (connection != null)
                {
                    LogMessage("[GluonClient] Resetting the connection object in order to reconnect", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                    //clear the existing connection object so that a new one can be made (we do this so listeners can't be added/removed anymore)
                    connection.onConnectDelegate = null;
                    // The handlers are cleared before Disconnect, so the replaced connection has
                    // no handler of this client left to call when it reports its own disconnect.
                    // The authentication flags are reset because the new connection starts
                    // unauthorized.
                    connection.onDisconnectDelegate = null;
                    connection.onMessageDelegate = null;
                    connection.onExceptionDelegate = null;
                    connection.onLogMessageDelegate = null;
                    connection.Disconnect(DisconnectReason.ClientInitiated);
                    wasAuthenticated = false;
                    wasAuthorized = false;
                    connection = null; //make sure the connection gets re-inserted below
                }
                // Initialize the system queue and edge connection
                if (UseWebSockets)
                {
                    LogMessage("[GluonClient] WebSockets are not yet implemented in the SDK - reverting to RawSocket", LogLevel.LOG_LEVEL_WARN, LOGID_SDK);
                }
                connection = new RawSocketConnection();

                // A new connection starts with the first heartbeat pending, so the first
                // authorized pass sends one immediately.
                ResetHeartbeatState();
                connection.onConnectDelegate = edgeConnectionConnectDelegate;
                connection.onDisconnectDelegate = edgeConnectionDisconnectDelegate;
                connection.onMessageDelegate = edgeConnectionMessageDelegate;
                connection.onExceptionDelegate = edgeConnectionExceptionDelegate;
                connection.onLogMessageDelegate = edgeConnectionLogMessageDelegate;
                LogMessage("[GluonClient] Begin Connection Process", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                // The outcome arrives later through OnEdgeConnect, not as a return value.
                connection.Connect();
            }
            catch (System.Net.Sockets.SocketException)
            {
                // host and port go back to null and -1 so nothing reads a stale endpoint after a
                // failed attempt.
                Instance.host = null;
                Instance.port = -1;
                //Typically, this is when the device has no network connection available
                LogMessage("[GluonClient] Caught SocketException trying to connect - device is likely offline", LogLevel.LOG_LEVEL_WARN, LOGID_SDK);
                // Unlike the other catches, this one also runs Disconnect; the new connection
                // object already exists, so the state becomes Disconnecting and the connection is
                // told to disconnect.
                Disconnect();
            }
            catch (GluonException gluonException)
            {
                Instance.host = null;
                Instance.port = -1;
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                Instance.host = null;
                Instance.port = -1;
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }

        public void Disconnect()
        {
            // Client-requested disconnect; the private overload carries the reason through to the
            // connection.
            Disconnect(DisconnectReason.ClientInitiated);
        }

        private void Disconnect(DisconnectReason reason)
        {
            try
            {
                // Heartbeat flags are cleared even when there is no connection.
                ResetHeartbeatState();
                if (connection != null)
                {
                    // With no connection object, the state is left as it was. Otherwise it stays
                    // Disconnecting until Update maps the connection's state or OnEdgeDisconnect
                    // sets Disconnected.
                    state = ClientState.Disconnecting;
                    connection.Disconnect(reason);
                }
            }
            catch (GluonException gluonException)
            {
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }

        /// <summary>
        /// Register to be notified when a specific message type is received
        /// </summary>
        /// <param name="type">The Type to recieve notifications for - if the message is a
        /// ServiceMessage then the ServiceType must be a wilcard. Clients may register
        /// for wilcard ServiceMessages and specifict ServiceTypes of ServiceMessages independently.</param>
        /// <param name="function">The callback to have executed when the message is received</param>
        /// <returns></returns>
        public void SubscribeToMessage(Type type, OnMessageDelegate function)
        {
            try
            {
                LogMessage("[GluonClient] Subscribed to Message: " + type, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                HashSet<OnMessageDelegate> callbackHashSet;
                // The first subscription for a type creates its set. Later ones add to it, and an
                // equal delegate is not added twice.
                if (callbacks.TryGetValue(type, out callbackHashSet))
                {
                    callbackHashSet.Add(function);
                }
                else
                {
                    callbackHashSet = new HashSet<OnMessageDelegate>();
                    callbackHashSet.Add(function);
                    callbacks[type] = callbackHashSet;
                }
            }
            catch (Exception ex)
            {
                // Failures here, such as a null type, are only logged and never reach OnException.
                ExceptionDetailsToErrorLog(ex, Environment.StackTrace);
            }
        }

        /// <summary>
        /// Register to be notified when a response to a specific request is received. This is the
        /// mechanism to use to have the response handled by a callback instead of a synchronous operation.
        /// </summary>
        /// <param name="passthrough">The corresponding request's passthrough string used for routing.</param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public void RegisterForMessage(string passthrough, OnMessageDelegate callback)
        {
            LogMessage("[GluonClient] Registered for Message: " + callback, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
            // Registering an existing passthrough replaces its callback, so only the newest
            // callback receives the response. This method has no catch, so a null passthrough
            // throws to the caller.
            if (passthroughCallbacks.ContainsKey(passthrough))
            {
                passthroughCallbacks[passthrough] = callback;
            }
            else
            {
                passthroughCallbacks.Add(passthrough, callback);
            }
        }

        /// <summary>
        /// Removes the callback registered for the response to a specific request, along with
        /// any timeout waiting on it.
        /// </summary>
        /// <param name="passthrough">The corresponding request's passthrough string used for routing.</param>
        /// <returns></returns>
        public void UnregisterFromMessage(string passthrough)
        {
            LogMessage("[GluonClient] Unregistered from Message with passthrough: " + passthrough, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
            // The warning is only logged; the method carries on and still clears any timeout.
            if (passthroughCallbacks.Remove(passthrough) == false)
            {
                LogMessage("[GluonClient] No callback registerd with that passthrough", LogLevel.LOG_LEVEL_WARN, LOGID_SDK);
            }
            // The timeout is removed whether or not a callback existed, so it can no longer fire
            // after the caller has stopped listening.
            waitingTimeouts.Remove(passthrough); // messages have been sent by the cloud even after the client was shutting down
        }

        /// <summary>
        /// Removes your subscription to recieve notifications and responses of a specific message type.
        /// </summary>
        /// <param name="type">The Type to stop receving notifications for - if the message is a
        /// ServiceMessage then the ServiceType must be a wilcard. Clients may register
        /// for wilcard ServiceMessages and specifict ServiceTypes of ServiceMessages independently.</param>
        /// <param name="function">The callback to remove</param>
        /// <returns></returns>
        public void UnsubscribeFromMessage(Type type, OnMessageDelegate function)
        {
            try
            {
                LogMessage("[GluonClient] Unsubscribed from Message: " + type, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                HashSet<OnMessageDelegate> callbackHashSet;
                // An unknown type or delegate is a no-op; a set emptied by removal stays in the
                // dictionary.
                if (callbacks.TryGetValue(type, out callbackHashSet))
                {
                    callbackHashSet.Remove(function);
                }
            }
            catch (Exception ex)
            {
                ExceptionDetailsToErrorLog(ex, Environment.StackTrace);
            }
        }

        /// <summary>
        /// Maps <paramref name="type"/> into it's assembly-qualified name.
        /// </summary>
        /// <param name="type">The Type which should be mapped, if used with anything other
        /// than both BriroRex and API Message Types(containing [GluonTypeAttribute(string,Version)] 
        /// and [AMF3ClassNameAttribute(string,Version)] attributes) USage will be undefined.</param>
        public void MapTypeToAssembly(Type type)
        {
            LogMessage("[GluonClient] Mapping type " + type.Name + " with assembly qualified name: " + type.AssemblyQualifiedName, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
            // Keyed by the short Name, so mapping a type twice, or two types that share a Name in
            // different namespaces, throws ArgumentException from Add, which this method does not
            // catch.
            typeAssemblies.Add(type.Name, type.AssemblyQualifiedName);
        }

        /// <summary>
        /// Sends <paramref name="message"/> on the edge connection if the client is in either the
        /// <code>Connected</code> or <code>Authorized</code> state, otherwise this operation is
        /// a no-op.
        /// </summary>
        /// <param name="message">The outbound message to send.</param>
        public bool Send(object message)
        {
            try
            {
                // Decided by the cached ClientState, not by asking the connection. The handshake
                // and heartbeat messages also go through here, so they are dropped when the state
                // is anything else.
                switch (state)
                {
                    case ClientState.Connected:
                    case ClientState.Authorized:
                        connection.Send(message);
                        return true;
                    default:
                        return false;
                }
            }
            catch (GluonException gluonException)
            {
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
                // Every failure path returns false, so the caller cannot tell a refused send from
                // one that threw.
                return false;
            }
            catch (Exception ex)
            {
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
                return false;
            }
        }
               
        /// <summary>
        /// Directs <paramref name="messageText"/> to the client's attached <code>LogMessageDelegate</code>.
        /// </summary>
        /// <param name="messageText">Message.</param>
        /// <param name="logLevel">Log level.</param>
        public void LogMessage(string messageText, LogLevel logLevel = LogLevel.LOG_LEVEL_INFO, int systemId = LOGID_SDK)
        {
            // Without a handler, nothing is logged.
            if (OnLogMessage != null)
            {
                try
                {
                    OnLogMessage(messageText, logLevel, systemId);
                }
                catch (Exception ex)
                {
                    StackTrace localTrace = new StackTrace(1, true);
                    StackTrace exTrace = new StackTrace(ex, true);
                    List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                    stackFrames.AddRange(localTrace.GetFrames().ToList());
                    // A throwing log handler is reported to OnException instead of propagating
                    // into the code that was logging.
                    this.OnNonGluonException(ex, stackFrames);
                }
            }            
        }
        
        // Internal edge connection callbacks
        private void OnNewSessionResponse( bool useNewProtocol )
        {
            try
            {
                if(useNewProtocol)
                {
                    // Only the success path raises the protocol version; when called with false,
                    // the connection keeps whatever version it had.
                    connection.protocolVersion = 2;
                }

                // Pass service availability events along to the client application
                if (OnConnected != null)
                    OnConnected(true);
                if (OnConnectedForGetCurrentUTCTime != null)
                    OnConnectedForGetCurrentUTCTime(true);
                if (OnConnectedForForgotEmailPassword != null)
                    OnConnectedForForgotEmailPassword(true);
                if (OnConnectedForUpdateEmailPassword != null)
                    OnConnectedForUpdateEmailPassword(true);
            }
            catch (GluonException gluonException)
            {
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }

        
        void OnEdgeConnect(bool success)
        {
            try
            {
                // On failure, the four connected callbacks get false here and the handshake never
                // starts. On success they are not raised yet, because they wait for the session
                // exchange.
                if (!success)
                {
                    // Pass service availability events along to the client application
                    if (OnConnected != null)
                        OnConnected(success);
                    if (OnConnectedForGetCurrentUTCTime != null)
                        OnConnectedForGetCurrentUTCTime(success);
                    if (OnConnectedForForgotEmailPassword != null)
                        OnConnectedForForgotEmailPassword(success);
                    if (OnConnectedForUpdateEmailPassword != null)
                        OnConnectedForUpdateEmailPassword(success);

                    LogMessage("[GluonClient] Unable to connect to Edge", LogLevel.LOG_LEVEL_ERROR, LOGID_SDK);
                    state = ClientState.Disconnected;
                }
                else
                {
                // The state must be Connected before the request is sent, because Send refuses in
                // any other state and the handshake would then never start.
                state = ClientState.Connected;
                Send(new GetPublicKeyRequest("2.1.7"));
                }
            }
            catch (GluonException gluonException)
            {
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }

        void OnEdgeConnectionException(Exception ex)
        {
            if(ex is GluonException)
            {
                // A null trace means the log holds only the exception's own stack trace, with no
                // environment section.
                ExceptionDetailsToErrorLog(((GluonException)ex).exception, null );
            }
            else
            {
                ExceptionDetailsToErrorLog(ex, null);//this is almost certainly never going to occur
            }
        }

        void OnEdgeConnectionLogMessage( string messageText, LogLevel logLevel)
        {
            // Adapts the connection's two-argument log callback to LogMessage by adding the SDK
            // system id.
            LogMessage(messageText, logLevel, LOGID_SDK);
        }

        void OnEdgeDisconnect(DisconnectReason reason)
        {
            try
            {
                // Heartbeat tracking restarts so a later connection does not inherit a pending or
                // retrying heartbeat.
                ResetHeartbeatState();

                connection.onConnectDelegate = null;
                connection.onDisconnectDelegate = null;
                connection.onMessageDelegate = null;
                connection.onExceptionDelegate = null;
                connection.onLogMessageDelegate = null;
                // The connection is dropped after its handlers are detached. IsConnected then
                // returns false, Update stops mapping state, and the next Connect builds a fresh
                // connection.
                connection = null;
                wasAuthorized = false;
                wasAuthenticated = false;
                // The state is set before the callback runs, so a handler that calls Connect or
                // Send sees Disconnected.
                state = ClientState.Disconnected;

                if (OnDisconnectedWithDescription != null)
                    OnDisconnectedWithDescription(reason, disconnectReasonDescription);
            }
            catch (GluonException gluonException)
            {
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }

        void OnEdgeMessage(object message)
        {
            try
            {
                // Any inbound message counts as proof the link is alive, so a pending or retrying
                // heartbeat is satisfied even when the message is not the heartbeat reply.
                lastRecvTime = DateTime.Now;
                waitingForHeartbeatResponse = false;
                heartbeatRetrying = false;
                // The seven authentication response types share one path: store the response, set
                // both auth flags from its status, and record which kind it was.
                if (message is AuthenticatePlayerResponse || 
                    message is CreatePlayerResponse ||
                    message is AuthenticateFacebookPlayerResponse||
                    message is AuthenticateEmailPlayerResponse||
                    message is AuthenticateSessionResponse ||
                    message is RegisterEmailPlayerResponse ||
                    message is RegisterFacebookPlayerResponse)
                {
                    if (message is AuthenticatePlayerResponse)
                    {
                        apr = (AuthenticatePlayerResponse)message;
                        if (apr.status == GluonResponseStatus.SUCCESS)
                        {
                            wasAuthenticated = true;
                            wasAuthorized = true;
                        }
                        else
                        {
                            wasAuthenticated = false;
                            wasAuthorized = false;
                        }
                        authTypeInProgress = AuthType.AuthenticatePlayer;
                    }
                    else if (message is CreatePlayerResponse)
                    {
                        cpr = (CreatePlayerResponse)message;
                        if (cpr.status == GluonResponseStatus.SUCCESS)
                        {
                            wasAuthenticated = true;
                            wasAuthorized = true;
                        }
                        else
                        {
                            wasAuthenticated = false;
                            wasAuthorized = false;
                        }
                        authTypeInProgress = AuthType.CreatePlayer;
                    }
                    else if (message is AuthenticateFacebookPlayerResponse)
                    {
                        afpr = (AuthenticateFacebookPlayerResponse)message;
                        if (afpr.status == GluonResponseStatus.SUCCESS)
                        {
                            wasAuthenticated = true;
                            wasAuthorized = true;
                        }
                        else
                        {
                            wasAuthenticated = false;
                            wasAuthorized = false;
                        }
                        authTypeInProgress = AuthType.AuthenticateFacebookPlayer;
                    }
                    else if (message is AuthenticateEmailPlayerResponse)
                    {
                        aepr = (AuthenticateEmailPlayerResponse)message;
                        if (aepr.status == GluonResponseStatus.SUCCESS)
                        {
                            wasAuthenticated = true;
                            wasAuthorized = true;
                        }
                        else
                        {
                            wasAuthenticated = false;
                            wasAuthorized = false;
                        }
                        authTypeInProgress = AuthType.AuthenticateEmailPlayer;
                    }
                    else if (message is RegisterEmailPlayerResponse)
                    {
                        repr = (RegisterEmailPlayerResponse)message;
                        if (repr.status == GluonResponseStatus.SUCCESS)
                        {
                            wasAuthenticated = true;
                            wasAuthorized = true;
                        }
                        else
                        {
                            wasAuthenticated = false;
                            wasAuthorized = false;
                        }
                        authTypeInProgress = AuthType.RegisterEmailPlayer;
                    }
                    else if (message is RegisterFacebookPlayerResponse)
                    {
                        rfpr = (RegisterFacebookPlayerResponse)message;
                        if (rfpr.status == GluonResponseStatus.SUCCESS)
                        {
                            wasAuthenticated = true;
                            wasAuthorized = true;
                        }
                        else
                        {
                            wasAuthenticated = false;
                            wasAuthorized = false;
                        }
                        authTypeInProgress = AuthType.RegisterFacebookPlayer;
                    }
                    else if (message is AuthenticateSessionResponse)
                    {
                        asr = (AuthenticateSessionResponse)message;
                        if (asr.status == GluonResponseStatus.SUCCESS)
                        {
                            wasAuthenticated = true;
                            wasAuthorized = true;
                        }
                        else
                        {
                            wasAuthenticated = false;
                            wasAuthorized = false;
                        }
                        authTypeInProgress = AuthType.AuthenticateSession;
                    }

                    // A successful response stops here and is delivered by Update after the state
                    // turns Authorized. A failed one leaves both flags false and falls through to
                    // TriggerMessageDelegates on this pass, while the state stays Connected.
                    if (wasAuthenticated)
                        return; // do post TriggerMessageDelegates
                }
                else if (message is ServiceAttached)
                {
                    ServiceAttached response = (ServiceAttached)message;
                    // ServiceAttached is only logged here and then still reaches subscribers
                    // below.
                    LogMessage("[GluonClient] Received ServiceAttached: " + response.serviceType.ToString(), LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                }
                else if (message is PlayerAuthorized)
                {
                    PlayerAuthorized playerAuthorized = (PlayerAuthorized)message;
                    LogMessage(
                            "[GluonClient] Received PlayerAuthorized message: " +
                            "\nPlayer: " + playerAuthorized.playerId + 
                            "\nEdgeServerAddress: " + playerAuthorized.edgeServerAddress, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                    // PlayerAuthorized, SessionNotification and DisconnectionNotification are
                    // consumed here and never reach type subscribers or passthrough callbacks.
                    return;
                }
                else if (message is SessionNotification)
                {
                    SessionNotification sessionNotification = (SessionNotification)message;
                    LogMessage("[GluonClient] Received SessionNotification message: " + sessionNotification.session, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                    return;
                }
                else if (message is DisconnectionNotification)
                {
                    DisconnectionNotification disconnectionNotification = (DisconnectionNotification)message;
                    LogMessage("[GluonClient] Received DisconnectionNotification! Reason: " + disconnectionNotification.reason, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                    // Kept for OnEdgeDisconnect, which passes it to OnDisconnectedWithDescription
                    // when the connection later drops.
                    disconnectReasonDescription = disconnectionNotification.reason;
                    return;
                }
                else if (message is GetCurrentUTCTimeResponse)
                {
                    ((GetCurrentUTCTimeResponse)message).time = ((GetCurrentUTCTimeResponse)message).time.ToUniversalTime();
                    // Heartbeat replies also fall through to TriggerMessageDelegates, so
                    // GetCurrentUTCTimeResponse subscribers and any callback registered under the
                    // heartbeat passthrough receive them too.
                    if (((GetCurrentUTCTimeResponse)message).passthrough == heartbeatPassthrough)
                    {
                        LogMessage("[GluonClient] Received heartbeat response (UTCTimeResponse)", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                        waitingForHeartbeatResponse = false;
                        if (heartbeatRetrying)
                        {
                            heartbeatRetrying = false;
                        }
                        // OnUtcHeartbeat fires here only for heartbeat replies; other UTC time
                        // responses reach listeners only through TriggerMessageDelegates.
                        if (OnUtcHeartbeat != null)
                        {
                            OnUtcHeartbeat(((GetCurrentUTCTimeResponse)message).time);
                        }
                    }
                }
                else if(message is GetPublicKeyResponse )
                {
                    GetPublicKeyResponse getPublicKeyResponse = (GetPublicKeyResponse)message;

                    // A key is accepted only with SUCCESS status and a non-empty p. The session
                    // key is generated fresh, encrypted with that key, and sent in
                    // NewSessionRequest, whose reply is handled in the next branch.
                    if( getPublicKeyResponse.status == GluonResponseStatus.SUCCESS && !string.IsNullOrEmpty(getPublicKeyResponse.p)){
                        publicKey = getPublicKeyResponse.p;
                        sessionKey = Encryption.GenerateSessionKey();
		                string encryptedSessionKey = Encryption.EncryptRSA( publicKey, sessionKey);
                        Send(new NewSessionRequest( "2.1.7", encryptedSessionKey));
                    }else{
                        //public key Failed , Assume we can't use encryption or compression(which aren't possible to use without encryption encrypted)
                        LogMessage("[GluonClient] Failed to receive public key from server, disabling encryption/compression/protocol-upgrade", LogLevel.LOG_LEVEL_ERROR, LOGID_SDK);
                        allowEncryption = false;
                        Gluon.Instance.encryption = false;
                        allowCompression = false;
                        Gluon.Instance.compression = false;
                        // Failure still ends the handshake, so the OnConnected callbacks fire with
                        // true and login can proceed unencrypted. This response also reaches
                        // subscribers below.
                        OnNewSessionResponse(false); //treat the "failure" here as a used-response to keep the connect process going
                    }


                }
                else if(message is NewSessionResponse )
                {
                    NewSessionResponse nsr = (NewSessionResponse)message;
                    if( nsr.status == GluonResponseStatus.SUCCESS )
                    {
                        ((NewSessionResponse)message).t =  ((NewSessionResponse)message).t.ToUniversalTime();

                        // nsr and message are the same object, so the time seen by OnUtcHeartbeat
                        // and by subscribers is the converted value.
                        nsr.t = nsr.t.ToUniversalTime();

                        LogMessage("[GluonClient] Received NewSessionResponse with serverTime: " + nsr.t + ", allowEncryption: " + nsr.e + ", allowCompression: " + nsr.c, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                        // The server's flags replace the local ones. Only false values are pushed
                        // to Gluon.Instance; a true value leaves Gluon.Instance.encryption and
                        // compression as they were.
                        allowEncryption = nsr.e;
                        allowCompression = nsr.c;
                        if( !allowEncryption )
                        {
                            Gluon.Instance.encryption = false;//this affects our game logic for what we encrypt
                            LogMessage("[GluonClient] disabling encryption because Server told us to", LogLevel.LOG_LEVEL_WARN, LOGID_SDK);
                        }
                        if( !allowCompression)
                        {
                            Gluon.Instance.compression = false;//this affects our game logic for what we compress
                            LogMessage("[GluonClient] disabling compression because Server told us to", LogLevel.LOG_LEVEL_WARN, LOGID_SDK);
                        }
                        if (OnUtcHeartbeat != null)
                        {
                            // The server time from the session reply gives time listeners a first
                            // UTC sample before any heartbeat has run.
                            OnUtcHeartbeat(nsr.t);
                        }
                        //call this last since GameConfig.Load connects/"finishes" the SDK
                        OnNewSessionResponse(true);
                    }else{
                        //only case where we disable all our optimization settings (besides if client likely connecting to an old server)
                        LogMessage("[GluonClient] NewSessionResponse message returned FAILURE status, disabling encryption/compression/protocol-upgrade", LogLevel.LOG_LEVEL_ERROR, 0);
                        // Same fallback as a failed public key: both features are disabled locally
                        // and on Gluon.Instance, and the connect sequence still completes.
                        allowEncryption = false;
                        Gluon.Instance.encryption = false;
                        allowCompression = false;
                        Gluon.Instance.compression = false;
                        OnNewSessionResponse(false); //treat the "failure" here as a used-response to keep the connect process going
                    }
                }
                else if (message is ErrorResponse)
                {
                    LogMessage("[GluonClient] Received ErrorResponse, meaning there was a duplicate request (which will timeout)", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                    //Don't trigger our generic message responses because the ErrorResponse doesn't contain a reference to the original response type we're expecting
                    return;
                }
                // Everything not returned above reaches listeners here, including failed
                // authentication responses, time, key and session responses, and ServiceAttached.
                TriggerMessageDelegates(message);
            }
            catch (GluonException gluonException)
            {
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }

        private void TriggerMessageDelegates(object message)
        {
            HashSet<OnMessageDelegate> callbackHashSet;
            // Lookup is by exact runtime type, so the message reaches only delegates subscribed to
            // that precise type.
            if (callbacks.TryGetValue(message.GetType(), out callbackHashSet))
            {
                // Have to copy the HashSet to a List in case it is removed while we're iterating
                List<OnMessageDelegate> copy = callbackHashSet.ToList<OnMessageDelegate>();
                if (copy != null)
                {
                    foreach (OnMessageDelegate cb in copy)
                    {
                        // Each subscriber runs in its own try block, so one that throws is logged
                        // and the rest are still called.
                        try
                        {
                            LogMessage("[GluonClient] Triggering Notification delegate", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                            cb(message);
                        }
                        catch (Exception ex)
                        {
                            ExceptionDetailsToErrorLog(ex, Environment.StackTrace);
                        }
                    }
                }
            }
            // Only response messages are routed by passthrough; notifications stop after the type
            // subscribers.
            if (typeof(AbstractGluonResponseMessage).IsAssignableFrom(message.GetType()))
            {
                if (((AbstractGluonMessage)message).passthrough == null)
                {
                    LogMessage("[GluonClient] Message passthrough set to null:\n" + message.ToString(), LogLevel.LOG_LEVEL_WARN, LOGID_SDK);
                }
                else
                {
                    OnMessageDelegate callback;
                    // The callback stays registered after it runs, and any timeout set under the
                    // same passthrough is not cancelled here; only UnregisterFromMessage removes
                    // both.
                    if (passthroughCallbacks.TryGetValue(((AbstractGluonMessage)message).passthrough, out callback))
                    {
                        try
                        {
                            LogMessage("[GluonClient] Triggering response message delegate", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                            callback(message);
                        }
                        catch (Exception ex)
                        {
                            ExceptionDetailsToErrorLog(ex, Environment.StackTrace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called from Connect, Disconnect and OnEdgeDisconnect; lastRecvTime is not touched, so
        /// idle time is measured from the last message actually received.
        /// </summary>
        public void ResetHeartbeatState()
        {
            waitingForHeartbeatResponse = false;
            heartbeatRetrying = false;
            initialHeartbeatSent = false; // important - accounts for when we time out while trying to login and need to not send a premature heartbeat
        }

        /// <summary>
        /// Tells the client to call the callback after a given number of seconds elapse - ensure that the client's Think function is called
        /// </summary>
        /// <param name="timeoutCallback">Callback.</param>
        /// <param name="interval">The number of seconds to let elapse before calling the callback.</param>
        public void SetTimeout(TimeoutCallback timeoutCallback, float interval, string passthrough)
        {
            try
            {
                // A null callback is ignored with a warning, so no entry is stored for that
                // passthrough.
                if (timeoutCallback == null)
                {
                    LogMessage("[GluonClient] SetTimeout - timeoutCallback set to null", LogLevel.LOG_LEVEL_WARN, LOGID_SDK);
                    return;
                }
                LogMessage("[GluonClient] SetTimeout - interval: " + interval, LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                // Dictionary.Add throws for a passthrough that already has a timeout, and for a
                // null one. The exception is caught below and sent to OnException, and any
                // existing timeout is kept.
                waitingTimeouts.Add(passthrough, new TimeoutCallbackPair(timeoutCallback, interval));
            }
            catch (GluonException gluonException)
            {
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }

        private void CheckTimeouts()
        {
            // One timestamp is used for every check in this pass, so timeouts and heartbeat
            // decisions agree on the current time.
            long now = DateTime.Now.Ticks;

            foreach (KeyValuePair<string, TimeoutCallbackPair> entry in waitingTimeouts)
            {
                // At most one expired timeout is handled per call. Example: three deadlines that
                // pass together fire on three successive Think calls.
                if (entry.Value.time <= now)
                {
                    try
                    {
                        // After the caller's callback runs, a timed-out request is taken as a sign
                        // the link may be dead. A heartbeat is sent already in retry mode, so one
                        // more unanswered heartbeat disconnects.
                        entry.Value.timeoutCallback();
                        LogMessage("[GluonClient] Request timed out, so let's skip ahead to a 'retry' heartbeat", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                        if (!heartbeatRetrying)
                        {
                            heartbeatRetrying = true;
                            SendHeartbeat();
                        }
                        else
                        {
                            LogMessage("[GluonClient] Nevermind last log, heartbeat is already retrying so no need", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                        }
                    }
                    catch (GluonException gluonException)
                    {
                        ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
                    }
                    catch (Exception ex)
                    {
                        StackTrace localTrace = new StackTrace(1, true);
                        StackTrace exTrace = new StackTrace(ex, true);
                        List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                        stackFrames.AddRange(localTrace.GetFrames().ToList());
                        this.OnNonGluonException(ex, stackFrames);
                    }
                    finally
                    {
                        waitingTimeouts.Remove(entry.Key); // this removal happens regardless of whether the callback is triggers exceptions
                    }
                    break; // the dictionary was modified, so stop iterating; remaining timeouts are handled on the next pass
                }
            }

            // Heartbeats run only while Authorized, so a connection that is connected but not
            // logged in is never probed.
            if (state == ClientState.Authorized)
            {
                // Example: the last message arrives at time T. The first pass after T+20s sends a
                // heartbeat. With no reply, a retry goes out after T+27.5s. With still no reply,
                // the client disconnects after T+35s, each step waiting for the next Think.
                if ((initialHeartbeatSent == false) || 
                    (waitingForHeartbeatResponse == false && now > (lastRecvTime.Ticks+heartbeatInterval))) 
                {
                    if (initialHeartbeatSent == false)
                    {
                        // This flag is set only once per connection, so only the first authorized
                        // pass sends without waiting for the idle interval.
                        initialHeartbeatSent = true;
                    }
                    LogMessage("[GluonClient] Sending heartbeat..", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                    SendHeartbeat();
                }
                else if (waitingForHeartbeatResponse == true && now-lastHeartbeatSentTime.Ticks > hearbeatTimeout)
                {
                    if (heartbeatRetrying)
                    {
                        waitingForHeartbeatResponse = false;
                        LogMessage("[GluonClient] No heartbeat response received twice in a row, assume we're disconnected", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                        // The NetworkError reason passes through Disconnect to the connection, so
                        // the client disconnects as it would if the socket had dropped.
                        Disconnect(DisconnectReason.NetworkError);//treat this condition the same as the socket disconnecting
                    }
                    else
                    {
                        LogMessage("[GluonClient] No heartbeat response received - retrying..", LogLevel.LOG_LEVEL_DEBUG, LOGID_SDK);
                        heartbeatRetrying = true;
                        // The retry restarts the timeout window, because SendHeartbeat records a
                        // new send time.
                        SendHeartbeat();
                    }
                }
            }
        }
       
        private void SendHeartbeat()
        {
            // The send time and the waiting flag are set before Send, which stamps the start of
            // this heartbeat's timeout window.
            lastHeartbeatSentTime = DateTime.Now;
            waitingForHeartbeatResponse = true;

            // The fixed heartbeat passthrough lets OnEdgeMessage pick out the reply among other
            // time responses.
            Send(new GetCurrentUTCTimeRequest(heartbeatPassthrough));
        }

        private void CheckConditions()
        {
            //iterate backwards so removal works
            for (int i = conditions.Count - 1; i >= 0; i--)
            {
                bool true_delete = false;
                try
                {
                    // A condition returning true is removed. Walking backwards means RemoveAt(i)
                    // never shifts an entry that has not been checked yet, and a condition added
                    // during the loop lands past i and first runs on the next pass.
                    true_delete = conditions[i]();
                }
                catch (GluonException gluonException)
                {
                    true_delete = true; // continual exceptions are bad, so we need to remove the condition from the client
                    ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
                }
                catch (Exception ex)
                {
                    true_delete = true; // continual exceptions are bad, so we need to remove the condition from the client
                    StackTrace localTrace = new StackTrace(1, true);
                    StackTrace exTrace = new StackTrace(ex, true);
                    List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                    stackFrames.AddRange(localTrace.GetFrames().ToList());
                    this.OnNonGluonException(ex, stackFrames);
                }
                finally
                {
                    if (true_delete)
                    {
                        // Removal happens in finally, so a condition that returned true and one
                        // that threw are both dropped in this pass.
                        conditions.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Tells the client to call the given conditions every game loop until it returns true.
        /// </summary>
        /// <param name="conditionalCallback">The callback which checks a condition's truth and returns true when it is time to delete it</param>
        public void AddConditionalCallback(ConditionalCallback conditionalCallback)
        {
            try
            {
                // A null callback is silently ignored.
                if (conditionalCallback == null)
                {
                    return;
                }
                // Contains uses delegate equality, so adding the same method on the same target
                // again does nothing.
                if (conditions.Contains(conditionalCallback) == false)
                {
                    conditions.Add(conditionalCallback);
                }
            }
            catch (GluonException gluonException)
            {
                ExceptionDetailsToErrorLog(gluonException.exception, Environment.StackTrace);
            }
            catch (Exception ex)
            {
                StackTrace localTrace = new StackTrace(1, true);
                StackTrace exTrace = new StackTrace(ex, true);
                List<StackFrame> stackFrames = exTrace.GetFrames().ToList();
                stackFrames.AddRange(localTrace.GetFrames().ToList());
                this.OnNonGluonException(ex, stackFrames);
            }
        }

        private void LateUpdate()
        {
            // Conditions run before timeouts, so a condition that unregisters a passthrough on
            // this pass stops its timeout from firing.
            CheckConditions();
            CheckTimeouts();

        }

        public void ExceptionDetailsToErrorLog(Exception ex, string stackTrace)
        {
            if (!String.IsNullOrEmpty(stackTrace))
            {
                // Environment.StackTrace starts with its own getter frame, and the trace can
                // include the relay and engine exception handlers. Those lines, and the blank
                // lines after them, are removed so the logged trace starts at frames that matter.
                stackTrace = Regex.Replace(stackTrace, @"(?m)^.*get_StackTrace.*\n*", string.Empty, RegexOptions.Multiline);
                stackTrace = Regex.Replace(stackTrace, @"(?m)^.*OnEdgeConnectionException.*\n*", string.Empty, RegexOptions.Multiline);
                stackTrace = Regex.Replace(stackTrace, @"(?m)^.*ExceptionEvent.*\n*", string.Empty, RegexOptions.Multiline);//this is unity code
            }
            StringBuilder sbEx = new StringBuilder();
            // Any Details text stored in the exception's Data comes first, then the type and
            // message, the trace where the exception was caught if one was given, and finally the
            // exception's own trace.
            if (!String.IsNullOrEmpty((string)ex.Data["Details"]))
            {
                sbEx.AppendLine((string)ex.Data["Details"]);
            }
            sbEx.AppendLine("Exception type: " + ex.GetType());
            sbEx.AppendLine("Details: " + ex.Message);

            if (!String.IsNullOrEmpty(stackTrace))
            {
                sbEx.AppendLine("Environment stack trace (where exception was caught): " + stackTrace);
            }
            sbEx.AppendLine("Exception stack trace: " + ex.StackTrace);
            // The combined report goes out as one ERROR entry, so a handler receives the whole
            // report in one message.
            LogMessage(sbEx.ToString(), LogLevel.LOG_LEVEL_ERROR, LOGID_SDK);
        }
    }
}
