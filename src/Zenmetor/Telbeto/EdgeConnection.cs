/*
 * Keeps one client connection to an edge server open and passes its traffic to the application.
 * When no host and port are stored, Connect() first asks a load balancer over HTTP for them, then
 * hands them to the abstract Connect(host, port); ConnectCallback completes the asynchronous
 * socket connect. Receiving runs as a chain of asynchronous callbacks: each message is a 4-byte
 * length header, then a body holding a message code, a sequence id and a BSON payload. A dedicated
 * thread does the sending. Socket threads never call the public delegates directly; they enqueue
 * Event objects, which ProcessQueue runs later on the caller's thread.
 */
using CoreLib.Serialization;
using zenmetor.json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace zenmetor.Telbeto {
	public abstract class EdgeConnection : IDisposable
	{
		/// <summary>
		/// Of these states, the shown code sets only Initialized (constructor),
		/// EdgeDistributorRequest and EdgeDistributorResponse (load-balancer path), Connected
		/// (ConnectCallback) and Disconnected (DisconnectEvent).
		/// </summary>
		public enum ConnectionState { Uninitialized, Initialized, EdgeDistributorRequest, EdgeDistributorResponse, ResolvingDNS, ResolvedDNS, Connecting, Connected, Disconnecting, Disconnected };

		public delegate void OnConnectDelegate(bool success);
		public delegate void OnMessageDelegate(object packet);
		public delegate void OnDisconnectDelegate(DisconnectReason reason);
		public delegate void OnExceptionDelegate(Exception ex);
		public delegate void OnLogMessageDelegate(string messageText, LogLevel logLevel);

		/// <summary>
		/// These delegates are invoked only from ProcessQueue, through the queued Event objects, so
		/// they run on whichever thread drains the queue, never on a socket thread.
		/// </summary>
		public OnConnectDelegate onConnectDelegate;
		public OnMessageDelegate onMessageDelegate;
		public OnDisconnectDelegate onDisconnectDelegate;
		public OnExceptionDelegate onExceptionDelegate;
		public OnLogMessageDelegate onLogMessageDelegate;

		protected int messageSequenceId; 
        protected int _protocolVersion;

		// queue of received events that haven't been dispatched
		private Queue<Event> qeueue = new Queue<Event>();
        
        // sanity check for creating connections
        protected ConnectionState state;

        // was this already disposed?
        private bool disposed;

        // TCP
        private Socket socket;	

		// buffer pool
		private DynamicObjectPool<byte[]> bufferPool;

		// Client receive state
		private byte[] headerBuffer = new byte[4];
		/// <summary>
		/// Count of header bytes received so far; the header read repeats until this reaches
		/// HeaderBufferSize.
		/// </summary>
		private int headerBufferOffset;
        /// <summary>
        /// Starts at MinBufferSize; ReadHeaderCallback shrinks it, GrowReceiveBuffer enlarges it,
        /// and ReadBodyCallback resets it to MinBufferSize once it passes 1000 times that size.
        /// </summary>
        private byte[] recvBuffer = new byte[MinBufferSize];
		/// <summary>
		/// Bytes of the current body received so far.
		/// </summary>
		private int recvBufferOffset;
		/// <summary>
		/// Body length taken from the header; a body read is complete when recvBufferOffset reaches
		/// this value.
		/// </summary>
		private int recvBufferExpectedSize;

		// Send Thread state
        private object sendLock;
        /// <summary>
        /// Segments the send thread is writing right now. It touches this list outside sendLock,
        /// and only the send thread uses it.
        /// </summary>
        private List<ArraySegment<byte>> activeSendBuffers;
        /// <summary>
        /// Segments waiting for the next send. SendThreadProc swaps this list with
        /// activeSendBuffers under sendLock, so new data can be added while the other list is on
        /// the wire.
        /// </summary>
        private List<ArraySegment<byte>> pendingSendBuffers;
        private Thread sendThread;
        /// <summary>
        /// Manual reset: once set, it stays signaled, so the send thread sees index 0 on every
        /// later wait and ends its loop after one last flush.
        /// </summary>
        private EventWaitHandle exitEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        /// <summary>
        /// Auto reset: each signal wakes the send thread once, and that one wake sends everything
        /// pending at that moment.
        /// </summary>
        private EventWaitHandle messageWaiting = new EventWaitHandle(false, EventResetMode.AutoReset);

		protected class ConnectEvent : Event
		{
			public  bool success;

			public ConnectEvent(bool success)
			{
				this.success = success;
			}

			/// <summary>
			/// Runs on the ProcessQueue thread; a missing handler just drops the event.
			/// </summary>
			public override void Process(EdgeConnection owner)
			{
				if (owner.onConnectDelegate != null)
					owner.onConnectDelegate(success);
			}
		}

		protected class DisconnectEvent : Event
		{
			public DisconnectReason reason;

			public DisconnectEvent(DisconnectReason reason)
			{
				this.reason = reason;
			}

			/// <summary>
			/// The state becomes Disconnected only here, after the handler returns. During the
			/// handler, State still shows the value it had before.
			/// </summary>
			public override void Process(EdgeConnection owner)
			{
				if (owner.onDisconnectDelegate != null)
					owner.onDisconnectDelegate(reason);
                owner.state = ConnectionState.Disconnected;
			}
		}

		protected class MessageEvent : Event
		{
			public object message;

			public MessageEvent(object message)
			{
				this.message = message;
			}

			public override void Process(EdgeConnection owner)
			{
				if (owner.onMessageDelegate != null)
					owner.onMessageDelegate(message);
			}
		}

		protected class ExceptionEvent : Event
		{
			public Exception ex;

			public ExceptionEvent(Exception ex)
			{
				this.ex = ex;
			}

			public override void Process(EdgeConnection owner)
			{
				if (owner.onExceptionDelegate != null)
					owner.onExceptionDelegate(ex);
			}
		}



		/// <summary>
		/// Queued work item. Socket callbacks create these, and ProcessQueue calls Process with
		/// this connection as owner.
		/// </summary>
		protected abstract class Event
		{
			public abstract void Process(EdgeConnection owner);
		}

		public EdgeConnection()
		{
			bufferPool = new DynamicObjectPool<byte[]>();
			sendLock = new object();
			
			activeSendBuffers = new List<ArraySegment<byte>>();
			pendingSendBuffers = new List<ArraySegment<byte>>();

            // Connect() accepts only this state, so each instance can make one connection attempt.
            state = ConnectionState.Initialized;
			// Starting values: sequence ids begin at 1 and the protocol version defaults to 1.
			messageSequenceId = 1;
            protocolVersion = 1;
        }

        public int protocolVersion
        {
            get { return _protocolVersion; }
            set { _protocolVersion = value; }
        }

        public ConnectionState State
        {
            get { return state; }
        }

        public abstract bool IsConnected();

        /// <summary>
        /// Connects to the supplied host and port.
        /// 
        /// This method is NOT thread-safe and not to be used in client applications; use Connect() instead
        /// </summary>
        /// <param name="host">the hostname to connect to</param>
        /// <param name="port">The port to connect to</param>
        public abstract void Connect(string host, int port);

        /// <summary>
        /// Connects to the Telbeto Edge instance where the provided gameInstanceId is running.
        /// </summary>
        public void Connect()
        {
            // Any earlier call has already moved the state away from Initialized, so a second
            // Connect() call throws here.
            if (state != ConnectionState.Initialized)
            {
                  throw new InvalidOperationException("connection has already been used");
            }

            // Because && binds tighter than ||, the load balancer is asked when there is no stored
            // host and the port is -1, or when redBlackLoginComplete is false, whatever the stored
            // host holds.
            if ( string.IsNullOrEmpty(TelbetoClient.Instance.host) && TelbetoClient.Instance.port == -1 || !TelbetoClient.Instance.redBlackLoginComplete)
            {
                TelbetoClient.Instance.LogMessage("[EdgeConnection] Beginning Load Balancer Request to determine which Edge we should connnect to, hitting distributor at: " + TelbetoClient.Instance.loadBalancerUrl, LogLevel.LOG_LEVEL_DEBUG,0);
                state = ConnectionState.EdgeDistributorRequest;
                Dictionary<string, string> headers = new Dictionary<string, string>();

                // The flag is set, and a playerId header added, only when a player id is known.
                // Without one, the next Connect() still goes through the load balancer.
                if (!string.IsNullOrEmpty(Telbeto.Instance.playerInfo.playerId))
                {
                    TelbetoClient.Instance.redBlackLoginComplete = true;
                    TelbetoClient.Instance.LogMessage("[EdgeConnection] Setting Header \"playerId\": " + Telbeto.Instance.playerInfo.playerId, LogLevel.LOG_LEVEL_DEBUG,0);
                    headers.Add("playerId", Telbeto.Instance.playerInfo.playerId); 
                }

                // The request runs asynchronously; OnEdgeLoadBalancerResponse continues the
                // connect when it answers.
                new WebRequest("get", TelbetoClient.Instance.loadBalancerUrl, headers, OnEdgeLoadBalancerResponse);
            }
            else
            {
                TelbetoClient.Instance.LogMessage("[EdgeConnection] Beginning Connect() using pre-existing host/port: " + TelbetoClient.Instance.host + ":" +TelbetoClient.Instance.port, LogLevel.LOG_LEVEL_DEBUG,0);
                // The stored host and port come from an earlier load-balancer answer;
                // ConnectCallback clears them again afterwards.
                Connect(TelbetoClient.Instance.host, TelbetoClient.Instance.port);
            }
        }

        /// <summary>
        /// Disconnects from the remote host.
        /// 
        /// This method is NOT thread-safe and not to be used in client applications
        /// </summary>
        /// <param name="reason">The reason for the disconnect (used in debugging)</param>
        public abstract void Disconnect(DisconnectReason reason);

        public abstract void Send(object message);

        /// <summary>
        /// Called when the Telbeto load balancer responds to our request to determine on which Edge the game is running
        /// </summary>
        /// <param name="req">The WebRequest object that contains the LB response data</param>
        private void OnEdgeLoadBalancerResponse(WebRequest req)
        {
            // resp stays null when the reply has no text or fails to decode, and that sends the
            // code to the empty-response branch below.
            Hashtable resp = null;
            TelbetoResponseStatus status = TelbetoResponseStatus.FAILURE;

            if (req.text != null)
            {
                try
                {
                    TelbetoClient.Instance.LogMessage("[EdgeConnection] Decoding EdgeLoadBalancerResponse", LogLevel.LOG_LEVEL_DEBUG,0);
                    resp = (Hashtable)JSON.Decode(req.text);
                }
                catch
                {
                    TelbetoClient.Instance.LogMessage("[EdgeConnection] Error Decoding EdgeLoadBalancerResponse",LogLevel.LOG_LEVEL_ERROR,0);
                    resp = null;
                }

                if (resp != null)
                {
                    // Successful Response
                    try
                    {
                        // The status string must match a TelbetoResponseStatus name exactly, or
                        // Enum.Parse throws and the catch below reports UNKNOWN_EDGELB_RESPONSE.
                        status = (TelbetoResponseStatus)Enum.Parse(typeof(TelbetoResponseStatus), (string)resp["status"]);
                        if (status == TelbetoResponseStatus.SUCCESS)
                        {
                            TelbetoClient.Instance.host = (string)resp["host"];
                            // The JSON decoder gives numbers as double, so the port is unboxed as
                            // double and then converted; an integer-typed value would throw into
                            // the catch.
                            TelbetoClient.Instance.port = Convert.ToInt32((double)resp["port"]);

                        }
                        else
                        {
                            // A non-success reply must name an ErrorType in "errorType". It is
                            // stored for the login code, and the failure is reported through a
                            // ConnectEvent(false).
                            Telbeto.Instance.loginError =  (ErrorType)Enum.Parse(typeof(ErrorType), (string)resp["errorType"]);
                            Telbeto.Instance.loginErrorDescription = (string)resp["description"];

                            TelbetoClient.Instance.LogMessage("[EdgeConnection] Failure response from EdgeLB. errorType: " 
                                + Telbeto.Instance.loginError + "| description: "+Telbeto.Instance.loginErrorDescription, 
                                LogLevel.LOG_LEVEL_ERROR,0);

                            EnqueueEvent(new ConnectEvent(false));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading status, host, port or the error fields lands
                        // here and is reported as a connect failure.
                        TelbetoClient.Instance.LogMessage("[EdgeConnection] Error converting status: " + resp["status"] + "|host: " + resp["host"] + "|port: " + resp["port"] + " to variables. Exception = " + ex.ToString(), LogLevel.LOG_LEVEL_ERROR,0);
                        Telbeto.Instance.loginError = ErrorType.UNKNOWN_EDGELB_RESPONSE;
                        Telbeto.Instance.loginErrorDescription = "Unable to get a valid edge server to connect to";
                        status = TelbetoResponseStatus.FAILURE;
                        EnqueueEvent(new ConnectEvent(false));
                    }

                    // This is outside the try, so an exception from Connect(host, port) goes to
                    // the caller and is not logged as a bad load-balancer reply.
                    if (status == TelbetoResponseStatus.SUCCESS)
                    {
                        TelbetoClient.Instance.LogMessage("[EdgeConnection] Successfully retrieved host: " + TelbetoClient.Instance.host + " and port: " + TelbetoClient.Instance.port + " from EdgeLB. Connecting...", LogLevel.LOG_LEVEL_DEBUG,0);
                        state = ConnectionState.EdgeDistributorResponse;
                        Connect(TelbetoClient.Instance.host, TelbetoClient.Instance.port);
                    }
                }
            }
            
            // This covers both null reply text and a JSON decode failure, since both leave resp
            // null.
            if (resp == null)
            {
                TelbetoClient.Instance.LogMessage("[EdgeConnection] Empty Response from EdgeLoadBalancer", LogLevel.LOG_LEVEL_ERROR, 0);
                Telbeto.Instance.loginError = ErrorType.EMPTY_EDGELB_RESPONSE;
                Telbeto.Instance.loginErrorDescription = "Empty response from EdgeLB; Check for a valid gameId";
                EnqueueEvent(new ConnectEvent(false));
            }

        }

        /// <summary>
        /// Socket callback threads and the send thread call this, so it locks the queue.
        /// </summary>
        protected void EnqueueEvent(Event evt)
        {
            lock (qeueue)
            {
                qeueue.Enqueue(evt);
            }
        }

		/// <summary>
		/// Returns null on an empty queue, which is how ProcessQueue knows to stop.
		/// </summary>
		protected Event DequeueEvent()
		{
			lock (qeueue)
			{
				if (qeueue.Count > 0)
					return qeueue.Dequeue();

				return null;
			}
		}

        /// <summary>
        /// The finalizer passes false, so it skips Disconnect but still clears the delegates.
        /// </summary>
        ~EdgeConnection()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated Dispose calls do nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Disconnect runs only on explicit disposal, with the reason ClientInitiated.
                if (disposing)
                {
                    Disconnect(DisconnectReason.ClientInitiated);
                }
                onConnectDelegate =null;
                onDisconnectDelegate = null;
                onMessageDelegate = null;
                onExceptionDelegate = null;
            }
            disposed = true;
        }

		/// <summary>
		/// Length of the header that precedes each body: one 32-bit body length.
		/// </summary>
		const int HeaderBufferSize = 4;
		/// <summary>
		/// Smallest receive buffer. The shrink logic never goes below it, and a very large buffer
		/// is reset to it.
		/// </summary>
		const int MinBufferSize = 1024;

        /// <summary>
        /// Completes the asynchronous connect started for the socket. On success it starts the send
        /// thread, queues a ConnectEvent(true) and begins the first header read.
        /// </summary>
        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                // EndConnect throws if the connect failed; that path queues a ConnectEvent(false)
                // followed by the exception.
                socket.EndConnect(ar);
                state = ConnectionState.Connected;

				sendThread = new Thread(SendThreadProc);
				sendThread.Name = "SendThread";
                sendThread.Start();

				// The connect event is queued before the first read starts, so ProcessQueue always
				// delivers it ahead of any message from this connection.
				EnqueueEvent(new ConnectEvent(true));

				// BEGIN RECEIVE PROCESSING
				StartHeaderRead(false);

                // reset these in false, our connection process is complete
                TelbetoClient.Instance.host = null;
                // With host null and port -1, a later Connect() on a new instance goes back to the
                // load balancer.
                TelbetoClient.Instance.port = -1;
            }
            catch (Exception ex)
            {
                // Host and port are cleared on failure too, so a retry asks the load balancer
                // again and does not reuse an address that just failed.
                TelbetoClient.Instance.host = null;
                TelbetoClient.Instance.port = -1;
                EnqueueEvent(new ConnectEvent(false));
                ex.Data.Add("Details", "*Exception completing connection to Telbeto services*");
                EnqueueEvent(new ExceptionEvent(new TelbetoException(ex)));
            }
        }

		/// <summary>
		/// Passing false starts a new 4-byte header; passing true keeps the offset so a short read
		/// is continued where it stopped.
		/// </summary>
		private void StartHeaderRead(bool continuationOfExistingRead)
		{
			if (!continuationOfExistingRead) {
				headerBufferOffset = 0;
			}

			socket.BeginReceive(headerBuffer, headerBufferOffset, headerBuffer.Length - headerBufferOffset, SocketFlags.None, ReadHeaderCallback, this);
		}

		private void ReadHeaderCallback(IAsyncResult ar)
		{
			try
			{
				// Reaching here after the socket closed starts a NetworkError disconnect, unless a
				// disconnect is already under way.
				if (socket == null || !socket.Connected)
                {
                    TelbetoClient.Instance.LogMessage("[EdgeConnection] Socket receive callback triggered, but socket is null or not connected", LogLevel.LOG_LEVEL_DEBUG,0);
                    if (state != ConnectionState.Disconnecting && state != ConnectionState.Disconnected)
                    {
                        Disconnect(DisconnectReason.NetworkError);
                    }
                    return;
                }
				
				int count = socket.EndReceive(ar);
				// A zero-byte receive means the peer closed the connection.
				if (count == 0)
				{
					// This means socket closure - we shouldn't get an empty read here since we specifically won't call this until we have data waiting
                    TelbetoClient.Instance.LogMessage("[EdgeConnection] 0 bytes read on the socket in ReadHeaderCallback - this implies that the backend shutdown/closed the socket", LogLevel.LOG_LEVEL_DEBUG, 0);					
					Disconnect(DisconnectReason.ServerDisconnected);
					return;
				}

				headerBufferOffset = headerBufferOffset + count;

				// The header may arrive in pieces. For example, 3 bytes then 1 byte gives offsets
				// 3 and then 4, and only then is the length parsed.
				if (headerBufferOffset < HeaderBufferSize)
				{
					// we didn't read the whole buffer -- initiate a read for the remainder
					StartHeaderRead(true);
					return;
				}

                using (MemoryStream stream = new MemoryStream(headerBuffer, false))
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // BinaryReader reads the length as little-endian. It covers the whole body:
                    // the 4-byte message code, the 4-byte sequence id and the payload.
                    recvBufferExpectedSize = reader.ReadInt32();

                    // A zero or negative length has no body, so the code skips straight to the
                    // next header.
                    if (recvBufferExpectedSize <= 0)
                    {
                        StartHeaderRead(false);
                        return;
                    }
                    else if (recvBuffer.Length > MinBufferSize*2 && recvBufferExpectedSize <= recvBuffer.Length / 2)
                    {
                        // The buffer shrinks only when it is over 2048 bytes and at least twice
                        // the needed size. For example, with 16384 bytes and a 1500-byte body it
                        // halves to 8192, then 4096, then 2048, and stops because 1500 is not
                        // below 1024.
                        int newSize = recvBuffer.Length / 2;
                        while (recvBufferExpectedSize < newSize / 2) newSize /= 2;
                        // Keeps the result at MinBufferSize or more when a tiny body makes the
                        // loop halve too far.
                        if (newSize < MinBufferSize) newSize = MinBufferSize;

                        TelbetoClient.Instance.LogMessage("[EdgeConnection] Resizing recvBuffer from " + recvBuffer.Length + " to " + newSize, LogLevel.LOG_LEVEL_DEBUG, 0);
                        
                        recvBuffer = new byte[newSize];
                    }
                }

                // Every body read starts at offset 0 in the current buffer.
                recvBufferOffset = 0;
                StartMessageRead();
			}
			catch (Exception e)
			{
                // Header read errors are queued as exceptions and close the connection, which also
                // ends the receive chain.
                EnqueueEvent(new ExceptionEvent(e));
				Disconnect(DisconnectReason.NetworkError);
			}
		}

		/// <summary>
		/// Each read asks for no more than the buffer's free space and no more than the bytes still
		/// missing from the body. Callbacks chain this method until the full body is in.
		/// </summary>
		private void StartMessageRead()
		{
            // the buffer grows as the body arrives, so its size follows the bytes actually received
            if (recvBufferOffset == recvBuffer.Length)
            {
                GrowReceiveBuffer();
            }

            // With a 1024-byte buffer and a 3000-byte body, the first read asks for 1024 bytes.
            // After the buffer grows to 2048, the next asks for 2048 - 1024 = 1024, and after it
            // grows to 3000, the last asks for 952.
            int readSize = Math.Min(recvBuffer.Length, recvBufferExpectedSize) - recvBufferOffset;
            socket.BeginReceive(recvBuffer, recvBufferOffset, readSize, SocketFlags.None, ReadBodyCallback, this);
		}

		private void GrowReceiveBuffer()
		{
            // The buffer doubles while it holds half the body or less. Once it holds more than
            // half, it jumps straight to the exact body size, so it never grows past what the body
            // needs.
            int newSize = recvBuffer.Length > recvBufferExpectedSize / 2 ? recvBufferExpectedSize : recvBuffer.Length * 2;

            TelbetoClient.Instance.LogMessage("[EdgeConnection] Resizing recvBuffer from " + recvBuffer.Length + " to " + newSize, LogLevel.LOG_LEVEL_DEBUG,0);

            byte[] grown = new byte[newSize];
            // Copies only the bytes received so far; the rest of the new array is filled by the
            // next reads.
            Buffer.BlockCopy(recvBuffer, 0, grown, 0, recvBufferOffset);
            recvBuffer = grown;
		}

		/// <summary>
		/// Counts received body bytes. Once the body is complete, it decodes the message, queues it
		/// and starts the next header read.
		/// </summary>
		private void ReadBodyCallback(IAsyncResult ar)
		{
			try {
				// Unlike the header callback, this returns without a disconnect and without
				// starting another read.
				if (socket == null || !socket.Connected) { return; }

				int count = socket.EndReceive(ar);

				if (count == 0) {
                    TelbetoClient.Instance.LogMessage("[EdgeConnection] 0 bytes read on the socket in ReadBodyCallback; this is interpreted as a disonnect from Edge.", LogLevel.LOG_LEVEL_DEBUG, 0);
					Disconnect (DisconnectReason.ServerDisconnected);
					return;
				}

				recvBufferOffset += count;

				// The body is still short, so the code reads more, growing the buffer first if it
				// is full.
				if (recvBufferOffset < recvBufferExpectedSize) {
					StartMessageRead ();
					return;
				}

				// Construct the object, send up the event
				object msg = null;
		
				// The stream covers only the body length, because the buffer may be larger than
				// the body.
				using (MemoryStream stream = new MemoryStream(recvBuffer,0,recvBufferExpectedSize,false))
				using (BinaryReader reader = new BinaryReader(stream))
				{
					// The message code is the key for looking up the payload's type.
					int messageCode =  reader.ReadInt32();
					Type msgType = EdgeMessageTypes.GetTypeByCode( new EdgeMessageType(messageCode));
					// The sequence id is read only to move past it; its value is not used.
					int sequenceId = reader.ReadInt32(); //future use

					// An unknown code is logged and no event is queued, but the connection keeps
					// reading.
					if (msgType != null)
					{
						EdgeMessageType temp= new EdgeMessageType(messageCode);

                        TelbetoClient.Instance.LogMessage("[EdgeConnection] Deserializing message type: " + temp.GetStringValue(), LogLevel.LOG_LEVEL_DEBUG,0);
						msg = Bson.Deserialize(msgType, reader);
					}
					else
						TelbetoClient.Instance.LogMessage("[EdgeConnection] Received unknown message type: " + messageCode , LogLevel.LOG_LEVEL_WARN,0);

                    // A buffer over 1,024,000 bytes goes back to MinBufferSize after one message,
                    // so a single huge message does not hold that memory.
                    if (recvBuffer.Length > MinBufferSize * 1000)
                    {
                        TelbetoClient.Instance.LogMessage("[EdgeConnection] Resizing recvBuffer from " + recvBuffer.Length + " to " + MinBufferSize, LogLevel.LOG_LEVEL_DEBUG, 0);
                        recvBuffer = new byte[MinBufferSize];
                    }
				}

                if (msg != null)
                {
                    EnqueueEvent(new MessageEvent(msg));
                }

				// BEGIN RECEIVE PROCESSING
				StartHeaderRead(false);
			}
			catch (Exception ex) {
                ex.Data.Add("Details", "Exception reading/deserializing a message on the socket - likely means we're disconnected");
                EnqueueEvent(new ExceptionEvent(new TelbetoException(ex)));
                Disconnect(DisconnectReason.NetworkError);
			}
		}

		/// <summary>
		/// Runs on its own thread from ConnectCallback until exitEvent is set, then closes the
		/// socket.
		/// </summary>
		private void SendThreadProc()
		{
			// WaitAny returns the index of the signaled handle: 0 for exit, 1 for new data.
			WaitHandle[] handles = { exitEvent, messageWaiting };

			while (true) {
				int signal = WaitHandle.WaitAny(handles);

				// Only the list swap happens under sendLock; the blocking Send runs outside the
				// lock.
				lock (sendLock) {
					if (pendingSendBuffers.Count > 0) {
						List<ArraySegment<byte>> t = activeSendBuffers;
						activeSendBuffers = pendingSendBuffers;
						pendingSendBuffers = t;
					}
				}

				// This runs for the exit signal too, so data queued before exit is still sent.
				if (activeSendBuffers.Count > 0) {
					try {
						socket.Send(activeSendBuffers, SocketFlags.None);
					}
					catch (Exception e) {
                        e.Data.Add("Details", "*Exception trying to send on the socket*");
                        EnqueueEvent(new ExceptionEvent(new TelbetoException(e)));
                        Disconnect(DisconnectReason.NetworkError);
					}

					// Buffers go back to bufferPool even when the send failed, and the list is
					// cleared for the next swap.
					for (int i = 0; i < activeSendBuffers.Count; ++i) {
						bufferPool.ReturnObject(activeSendBuffers[i].Array);
					}
					activeSendBuffers.Clear();
				}

				// The code breaks only after the flush above, so the last batch is not dropped.
				if (signal == 0) {
					break;
				}
			}

			// The send thread closes the socket, so the socket closes only after the final flush.
			socket.Close();
		}

        protected void log(LogLevel level, string message)
        {
            TelbetoClient.Instance.LogMessage(message, level, 0);
        }

        protected void log_debug(string message)
        {
            log(LogLevel.LOG_LEVEL_DEBUG, message);
        }

        protected void log_info(string message)
        {
            log(LogLevel.LOG_LEVEL_INFO, message);
        }

        protected void log_warn(string message)
        {
            log(LogLevel.LOG_LEVEL_WARN, message);
        }

        protected void log_error(string message)
        {
            log(LogLevel.LOG_LEVEL_ERROR, message);
        }

        /// <summary>
        /// Dispatches every queued event, in order, on the calling thread.
        /// </summary>
        public void ProcessQueue()
        {
            try
            {
                while (true)
                {
                    Event evt = DequeueEvent();
                    if (evt == null)
                        break;
                    evt.Process(this);
                }
            }
            catch (Exception ex)
            {
                // If a handler throws, the loop stops, events after it stay queued for the next
                // call, and the error is rethrown as a TelbetoException.
                ThrowExceptionWithDetails(ex, null);
            }
        }

        /// <summary>
        /// Always throws. It unwraps a TelbetoException so the result is wrapped only once, and
        /// adds any details to the exception's Data.
        /// </summary>
        protected void ThrowExceptionWithDetails(Exception ex, string details)
        {
            if (ex is TelbetoException)
            {
                ex = ((TelbetoException)ex).exception;
            }

            if (!string.IsNullOrEmpty(details))
            {
                // New details go in front of any existing "Details" entry, each part marked with
                // asterisks and separated by a newline.
                if (string.IsNullOrEmpty((string)ex.Data["Details"]))
                    ex.Data.Add("Details", "*" + details + "*");
                else
                    ex.Data["Details"] = "*" + details + "*\n" + ex.Data["Details"];
            }

            throw new TelbetoException(ex);
        }
	}
}
