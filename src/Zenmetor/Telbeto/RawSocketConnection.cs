/*
 * A TCP client connection that sends and receives length-prefixed, BSON-encoded messages. Connect
 * tries the host as a literal IP address and otherwise resolves it with async DNS; ConnectCallback
 * then starts a dedicated send thread and a chain of async receives. Send frames each message as
 * protocol 1 or 2 (2 adds a BSON header and optional compression and encryption) and queues it in
 * pendingSendBuffers under sendLock. SendThreadProc swaps the queues and writes them to the
 * socket. The receive side reads a 4-byte length, then that many body bytes, and enqueues the
 * decoded message as an event. Disconnect sets exitEvent, which makes the send thread do a final
 * flush and close the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CoreLib.Serialization;

namespace zenmetor.Telbeto
{
    public class RawSocketConnection : EdgeConnection, IDisposable
    {

        /// <summary>
        /// Created in BeginConnect as an IPv4 TCP socket. It is closed only by SendThreadProc once
        /// exitEvent is signalled.
        /// </summary>
        private Socket socket = null;

        /// <summary>
        /// Size of the int32 length prefix that starts each inbound packet; headerBuffer gathers
        /// exactly this many bytes before the body read begins.
        /// </summary>
        private const int HeaderBufferSize = 4;
        private const int HeaderBsonSize = 4;
        private const int ProtocolVersionSize = 4;
        private const int MinBufferSize = 1024;
        private byte[] headerBuffer = new byte[HeaderBufferSize];
        /// <summary>
        /// Holds one inbound packet body, without the length prefix. ReadHeaderCallback grows or
        /// shrinks it to fit the announced size, and it never drops below MinBufferSize.
        /// </summary>
        private byte[] recvBuffer = new byte[MinBufferSize];
        
        public struct Packet
        {
            public int size;
            public byte debug;
            public byte[] objectData;
            public int objectDataSize;
        }

        /// <summary>
        /// SendThreadProc hands the array behind each sent segment back to this pool.
        /// </summary>
        protected DynamicObjectPool<byte[]> bufferPool;

        /// <summary>
        /// Bytes of the length prefix received so far. A partial header read resumes from this
        /// offset.
        /// </summary>
        private int headerBufferOffset;
        private int recvBufferOffset;
        /// <summary>
        /// Body length taken from the current packet's length prefix; the body read continues until
        /// recvBufferOffset reaches it.
        /// </summary>
        private int recvBufferExpectedSize;
        
        // Send thread management
        private object sendLock;
        /// <summary>
        /// Manual reset, so once Disconnect sets it, it stays set and every later WaitAny in
        /// SendThreadProc returns index 0.
        /// </summary>
        private EventWaitHandle exitEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        /// <summary>
        /// Auto reset. Several Sends before the thread wakes cause a single wake-up, but the queue
        /// swap still takes every pending buffer.
        /// </summary>
        private EventWaitHandle messageWaiting = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// Send appends to pendingSendBuffers under sendLock, and the send thread swaps the two
        /// lists so it can write one batch while new messages go to the other.
        /// </summary>
        private List<ArraySegment<byte>> activeSendBuffers;
        private List<ArraySegment<byte>> pendingSendBuffers;
        private Thread sendThread;

        public RawSocketConnection()
        {
            bufferPool = new DynamicObjectPool<byte[]>();

            sendLock = new object();
                        
            activeSendBuffers = new List<ArraySegment<byte>>();
            pendingSendBuffers = new List<ArraySegment<byte>>();
        }

        /// <summary>
        /// Both checks must hold: a socket must exist and the state must have reached Connected in
        /// ConnectCallback.
        /// </summary>
        public override bool IsConnected()
        {
            if (null != socket && state == ConnectionState.Connected)
            {
                return true;
            }

            return false;
        }

        public override void Connect(string host, int port)
        {
            try
            {
                IPAddress ip = null;
                // IPAddress.Parse throws for anything that is not a literal address, and the catch
                // below then falls back to DNS. BeginConnect handles its own exceptions, so the
                // fallback is only reached through Parse.
                ip = IPAddress.Parse(host);
                this.BeginConnect(ip, port);
            }
            catch (Exception resolveException)
            {
                GluonClient.Instance.LogMessage("[RawSocketConnection] Expected exception attempting to resolve host name as an IP address: " + resolveException.ToString(), LogLevel.LOG_LEVEL_DEBUG);

                state = ConnectionState.ResolvingDNS;
                // The resolve state carries host and port to GetHostEntryCallback, which picks an
                // address and calls BeginConnect.
                Dns.BeginGetHostEntry(host, GetHostEntryCallback, new EdgeConnectionResolveState(host, port));
            }
        }

        /// <summary>
        /// Signals the send thread to flush and close the socket, then marks the state so Send and
        /// the receive callbacks stop, and reports the reason as an event. If any of these steps
        /// throws ObjectDisposedException, it is logged as a warning and not rethrown.
        /// </summary>
        public override void Disconnect(DisconnectReason reason)
        {
            try
            {
                exitEvent.Set();
                state = ConnectionState.Disconnecting;
                EnqueueEvent(new DisconnectEvent(reason));
            }
            catch(ObjectDisposedException)
            {
                GluonClient.Instance.LogMessage("[RawSocketConnection] Caught ObjectDisposedException in Disconnect", LogLevel.LOG_LEVEL_WARN);
            }
        }

        public override void Send(object message)
        {
            // Messages sent while disconnecting or disconnected are dropped silently, with no
            // event or log.
            if (state == ConnectionState.Disconnecting || state == ConnectionState.Disconnected)
            {
                // Don't try to send anything once we're disconnected or in the process of disconnecting
                return;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    // A message whose type has no registered code is only logged, below. A
                    // protocolVersion other than 1 or 2 queues nothing and logs nothing.
                    EdgeMessageType type = EdgeMessageTypes.GetCodeByType(message.GetType());

                    byte[] messageBsonData = null;
                    byte[] compressedData = new byte[0];

                    if (type != null)
                    {
                        // Protocol 1 frame: int32 length (excluding itself), int32 type code,
                        // int32 sequence id, then the BSON body.
                        if (this.protocolVersion == 1)
                        {
                            writer.Seek(4, SeekOrigin.Begin);      // make room for size
                            writer.Write(EdgeMessageTypes.GetCodeByType(message.GetType()).GetIntValue());

                            // Post-increment: the message carries the current sequence id, and the
                            // next message gets that value plus one.
                            writer.Write(this.messageSequenceId++);
                            try
                            {
                                Bson.Serialize(message, writer);
                            }
                            catch (Exception exc)
                            {
                                ThrowExceptionWithDetails(exc, "Exception serializing message to bson");
                            }

                            // The current position equals the frame's total length. Writing endpos
                            // - 4 at offset 0 fills the reserved slot, so a 60-byte frame gets a
                            // prefix of 56.
                            int endpos = (int)writer.Seek(0, SeekOrigin.Current);

                            writer.Seek(0, SeekOrigin.Begin);
                            writer.Write(endpos - 4);



                            lock (sendLock)
                            {
                                // GetBuffer exposes the stream's whole underlying array, which can
                                // be longer than the frame. The segment count of endpos limits the
                                // send to the written bytes, and the array stays referenced after
                                // the stream is disposed.
                                pendingSendBuffers.Add(new ArraySegment<byte>(ms.GetBuffer(), 0, endpos));
                                messageWaiting.Set();
                            }
                        }
                        else if (this.protocolVersion == 2)
                        {
                            string encryptedData = String.Empty;

                            bool isCompressed = false;

                            messageBsonData = Bson.SerializeToByteArray(message, writer);

                            // Defaults to the raw BSON bytes; it is replaced only when compression
                            // is enabled and IsCompressionNeeded agrees.
                            compressedData = messageBsonData;
                            // Compressing and encrypting messages
                            if (GluonClient.Instance.allowCompression && Gluon.Instance.compression)
                            {
                                if (Compression.IsCompressionNeeded(messageBsonData))
                                {
                                    compressedData = Compression.Compress(messageBsonData);
                                    // When compressing, the body becomes a base64 string of the
                                    // compressed bytes. If encryption is also enabled, the line
                                    // below replaces that string.
                                    encryptedData = Convert.ToBase64String(compressedData);
                                    isCompressed = true;
                                }
                                else
                                {
                                    isCompressed = false;
                                }
                            }

                            if (GluonClient.Instance.allowEncryption && Gluon.Instance.encryption)
                            {
                                // Encrypts compressedData, which holds either the compressed or
                                // the raw BSON bytes, depending on the step above.
                                encryptedData = Encryption.EncryptAES(compressedData, GluonClient.Instance.sessionKey);
                            }

                            GluonHeader header = new GluonHeader();
                            // The signature covers the UTF-8 bytes of the string that will be sent
                            // when one was produced, and otherwise the raw BSON bytes.
                            if (!string.IsNullOrEmpty(encryptedData))
                            {
                                header.signature = Encryption.GenerateSignature(Encoding.UTF8.GetBytes(encryptedData), GluonClient.Instance.sessionKey);
                            }
                            else
                            {
                                header.signature = Encryption.GenerateSignature(compressedData, GluonClient.Instance.sessionKey);
                            }

                            header.messageType = type.GetIntValue();
                            header.encrypted = GluonClient.Instance.allowEncryption && Gluon.Instance.encryption;
                            header.compressed = isCompressed;

                            // Trace: the writer is at 4, the version write moves it to 8, and
                            // Seek(4, Current) returns 12, so the header-length slot is at 8 and
                            // the header starts at 12.
                            writer.Seek(4, SeekOrigin.Begin);   // make room for protocol version number, header length, header, and data length

                            writer.Write(this.protocolVersion);

                            int posOfHeaderLength = (int)writer.Seek(4, SeekOrigin.Current);

                            posOfHeaderLength -= 4;    // This is the position of the Header Length field

                            // Write header (header length is determined after serialization)
                            try
                            {
                                Bson.Serialize(header, writer);
                            }
                            catch (Exception exc)
                            {
                                ThrowExceptionWithDetails(exc, "Exception serializing header to bson");
                            }

                            int posAfterSerializingHeader = (int)writer.Seek(0, SeekOrigin.Current);

                            // Subtracts the 12 bytes of prefix, version and header-length fields.
                            // For example, a header ending at position 52 gives a headerLength of
                            // 40.
                            int headerLength = posAfterSerializingHeader - 4 - 4 - 4; // The byte length written to the header of the bson serialized header

                            writer.Seek(posOfHeaderLength, SeekOrigin.Begin);
                            writer.Write(headerLength);

                            // Writing the length moved the writer back to 12. Skipping
                            // headerLength bytes puts it at the end of the header, which is where
                            // the body must start.
                            writer.Seek(headerLength, SeekOrigin.Current);

                            // Writing message data
                            try
                            {
                                // The body is written as the base64 string whenever encryption is
                                // enabled or the message was compressed. Otherwise the message
                                // object is serialized directly as BSON.
                                if ((GluonClient.Instance.allowEncryption && Gluon.Instance.encryption) || GluonClient.Instance.allowCompression && Gluon.Instance.compression && isCompressed)
                                {
                                    Bson.SerializeBase64String(encryptedData, writer);
                                }
                                else
                                {
                                    Bson.Serialize(message, writer);
                                }

                            }
                            catch (Exception exc)
                            {
                                ThrowExceptionWithDetails(exc, "Exception serializing message to bson");
                            }


                            // Example: a 40-byte header and a 100-byte body end at 152, so the
                            // prefix written at offset 0 is 148.
                            int endpos = (int)writer.Seek(0, SeekOrigin.Current);

                            writer.Seek(0, SeekOrigin.Begin);
                            writer.Write(endpos - 4);

                            
                            lock (sendLock)
                            {
                                pendingSendBuffers.Add(new ArraySegment<byte>(ms.GetBuffer(), 0, endpos));
                                messageWaiting.Set();
                            }
                            

                        }

                    }
                    else
                    {
                        GluonClient.Instance.LogMessage("[RawSocketConnection] Unknown message type: " + message.GetType(), LogLevel.LOG_LEVEL_WARN);
                    }
                }
            }
        }

        /// <summary>
        /// The finalizer passes false to Dispose, so Dispose can tell a finalizer call apart from
        /// an explicit one.
        /// </summary>
        ~RawSocketConnection()
        {
            Dispose(false);
        }

        /// <summary>
        /// Failures are not thrown. They are reported as a failed ConnectEvent followed by an
        /// ExceptionEvent, and the same pattern is used by the DNS and connect callbacks.
        /// </summary>
        private void BeginConnect(IPAddress ipAddr, int port)
        {
            try
            {
                // The IPv4-only socket matches GetHostEntryCallback, which keeps only InterNetwork
                // addresses.
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socket.Blocking = true;

                state = ConnectionState.Connecting;
                // If DNS produced no IPv4 address, ipAddr is null. IPEndPoint then throws
                // ArgumentNullException, and the catch reports a failed connect.
                IPEndPoint blah = new IPEndPoint(ipAddr, port);
                socket.BeginConnect(blah, ConnectCallback, this);
            }
            catch (Exception ex)
            {
                EnqueueEvent(new ConnectEvent(false));
                ex.Data.Add("Details", "*Exception trying to begin socket connection*");
                EnqueueEvent(new ExceptionEvent(new GluonException(ex)));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when DNS finishes. It keeps the first IPv4 address in the
        /// resolved list and ignores any others.
        /// </summary>
        private void GetHostEntryCallback(IAsyncResult ar)
        {
            try
            {
                IPAddress ip = null;
                this.state = ConnectionState.ResolvedDNS;
                EdgeConnectionResolveState states = (EdgeConnectionResolveState)ar.AsyncState;
                states.resolvedIPs = Dns.EndGetHostEntry(ar);

                GluonClient.Instance.LogMessage("HostNameInput: " + states.hostNameInput +
                    "\nPortInput: " + states.portInput, LogLevel.LOG_LEVEL_INFO);

                if (null != states.resolvedIPs.AddressList)
                {
                    foreach (IPAddress currentIP in states.resolvedIPs.AddressList)
                    {
                        if (currentIP.AddressFamily == AddressFamily.InterNetwork)
                        {
                            ip = currentIP;
                            GluonClient.Instance.LogMessage("IPAddress: " + ip, LogLevel.LOG_LEVEL_INFO);
                            break;
                        }
                    }
                }

                this.BeginConnect(ip, states.portInput);
            }
            catch (Exception ex)
            {
                EnqueueEvent(new ConnectEvent(false));
                ex.Data.Add("Details", "*Exception trying to resolve DNS address*");
                EnqueueEvent(new ExceptionEvent(new GluonException(ex)));
            }
        }

        /// <summary>
        /// After EndConnect succeeds, the state becomes Connected before the send thread starts, so
        /// Send can queue immediately. The header read then starts the receive loop.
        /// </summary>
        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                socket.EndConnect(ar);
                state = ConnectionState.Connected;
                this.sendThread = new Thread(SendThreadProc);
                this.sendThread.Name = "SendThread";
                this.sendThread.Start();

                EnqueueEvent(new ConnectEvent(true));

                this.StartHeaderRead(false);
            }
            catch (Exception ex)
            {
                // Clearing the client's host and port (port set to -1) happens only when
                // completing the connection fails.
                GluonClient.Instance.host = null;
                GluonClient.Instance.port = -1;
                EnqueueEvent(new ConnectEvent(false));
                ex.Data.Add("Details", "*Exception completing connection to Gluon services*");
                EnqueueEvent(new ExceptionEvent(new GluonException(ex)));
            }
        }

        /// <summary>
        /// A fresh read resets the offset to 0. A continuation keeps it, so the receive asks only
        /// for the header bytes still missing.
        /// </summary>
        private void StartHeaderRead(bool continuationOfExistingRead)
        {
            if (!continuationOfExistingRead)
            {
                this.headerBufferOffset = 0;
            }

            socket.BeginReceive(headerBuffer, headerBufferOffset, headerBuffer.Length - headerBufferOffset, SocketFlags.None, new AsyncCallback(ReadHeaderCallback), this);
        }

        private void ReadHeaderCallback(IAsyncResult ar)
        {
            try
            {
                // A callback after the socket is gone counts as a network error, unless a
                // disconnect is already in progress.
                if (socket == null || !socket.Connected)
                {
                    GluonClient.Instance.LogMessage("[RawSocketConnection] Socket receive callback triggered, but socket is null or not connected", LogLevel.LOG_LEVEL_DEBUG);

                    if (state != ConnectionState.Disconnecting && state != ConnectionState.Disconnected)
                    {
                        Disconnect(DisconnectReason.NetworkError);
                    }
                    return;
                }

                int readBytes = socket.EndReceive(ar);

                // A completed receive of zero bytes means the peer closed the connection.
                if (readBytes == 0)
                {
                    GluonClient.Instance.LogMessage("[RawSocketConnection] 0 bytes read on the socket in ReadHeaderCallback - " +
                        "this implies that the backend shutdown/closed the socket", LogLevel.LOG_LEVEL_DEBUG);
                    Disconnect(DisconnectReason.ServerDisconnected);

                    return;
                }

                this.headerBufferOffset += readBytes;

                // A short read is resumed. For example, if 3 bytes arrive, the next receive asks
                // for the remaining 1 and appends it at offset 3.
                if (this.headerBufferOffset < HeaderBufferSize)
                {
                    this.StartHeaderRead(true);
                    return;
                }

                using (MemoryStream headerStream = new MemoryStream(this.headerBuffer, false))
                {
                    using (BinaryReader headerReader = new BinaryReader(headerStream))
                    {
                        recvBufferExpectedSize = headerReader.ReadInt32();

                        // A non-positive length is skipped by starting a new header read; no body
                        // read is made for it.
                        if (this.recvBufferExpectedSize <= 0)
                        {
                            // This shouldn't happen, but can just restart the header read for now
                            this.StartHeaderRead(false);
                            return;
                        }

                        if (this.recvBufferExpectedSize > recvBuffer.Length)
                        {
                            // Grows by doubling. For example, with a 1024-byte buffer and a
                            // 5000-byte packet it goes 2048, 4096, 8192. The int.MaxValue / 2
                            // guard stops overflow, and the exact size is used if doubling still
                            // falls short.
                            int newBufferSize = recvBuffer.Length * 2;
                            while (this.recvBufferExpectedSize > newBufferSize && newBufferSize <= int.MaxValue / 2)
                            {
                                newBufferSize *= 2;
                            }
                            if (this.recvBufferExpectedSize > newBufferSize)
                            {
                                newBufferSize = this.recvBufferExpectedSize;
                            }

                            GluonClient.Instance.LogMessage("[RawSocketConnection] Resizing recvBuffer from " + this.recvBuffer.Length + " to " + newBufferSize, LogLevel.LOG_LEVEL_DEBUG);
                            this.recvBuffer = new byte[newBufferSize];
                        }
                        else if(recvBuffer.Length > MinBufferSize * 2 && recvBufferExpectedSize <= this.recvBuffer.Length / 2)
                        {
                            // Shrinks only when the buffer is over 2048 and the packet fits in
                            // half. For example, a 16384 buffer and a 1500-byte packet halve to
                            // 8192, 4096, 2048 and stop at 2048, since 1500 is not below 1024.
                            int newBufferSize = recvBuffer.Length / 2;
                            while (this.recvBufferExpectedSize < (newBufferSize / 2))
                            {
                                newBufferSize /= 2;
                            }
                            if (newBufferSize < MinBufferSize)
                            {
                                newBufferSize = MinBufferSize;
                            }

                            GluonClient.Instance.LogMessage("[RawSocketConnection] Resizing recvBuffer from " + this.recvBuffer.Length + " to " + newBufferSize, LogLevel.LOG_LEVEL_DEBUG);
                            this.recvBuffer = new byte[newBufferSize];
                        }

                    }
                }

                // The body is always read from the start of recvBuffer, so the reader below sees
                // exactly recvBufferExpectedSize bytes.
                this.recvBufferOffset = 0;
                this.StartMessageRead();
            }
            catch (Exception exc)
            {
                log_debug("[RawSocketConnection] exception reading inbound message");
                EnqueueEvent(new ExceptionEvent(exc));
                Disconnect(DisconnectReason.NetworkError);
            }
        }

        private void StartMessageRead()
        {
            // Requests only the bytes still missing, so the read never runs past the current
            // packet into the next one.
            socket.BeginReceive(recvBuffer, this.recvBufferOffset, this.recvBufferExpectedSize - this.recvBufferOffset, SocketFlags.None, new AsyncCallback(ReadBodyCallback), this);
        }

        /// <summary>
        /// Reads data from the socket and deserializes it into a message, which is added to the recvQueue
        /// </summary>
        private void ReadBodyCallback(IAsyncResult ar)
        {
            try
            {
                // Unlike ReadHeaderCallback, this case returns without calling Disconnect, which
                // ends the receive chain.
                if (this.socket == null || !socket.Connected)
                {
                    return;
                }

                int readBytes = socket.EndReceive(ar);

                if (readBytes == 0)
                {
                    GluonClient.Instance.LogMessage("[RawSocketConnection] 0 bytes read on the socket in ReadBodyCallback; this is interpreted as a disonnect from Edge.", LogLevel.LOG_LEVEL_DEBUG);
                    Disconnect(DisconnectReason.ServerDisconnected);
                    return;
                }

                recvBufferOffset += readBytes;

                // Partial bodies are continued until the whole announced length is in recvBuffer.
                if (recvBufferOffset < recvBufferExpectedSize)
                {
                    this.StartMessageRead();
                    return;
                }

                GluonHeader glheader = null;
                object message = null;

                // The stream is limited to the current packet, so stale bytes from earlier, longer
                // packets in the buffer are not read.
                using (MemoryStream ms = new MemoryStream(recvBuffer, 0, recvBufferExpectedSize, false))
                {
                    using (BinaryReader reader = new BinaryReader(ms))
                    {
                        if (this.protocolVersion == 1)
                        {
                            // Protocol 1 body: type code, sequence id (read and discarded), then
                            // BSON. The 4-byte length was already consumed by the header read.
                            int type = reader.ReadInt32();
                            Type messageType = EdgeMessageTypes.GetTypeByCode(new EdgeMessageType(type));

                            // Sequence Id - skipped for now
                            reader.ReadInt32();

                            if (null != messageType)
                            {
                                EdgeMessageType msgType = new EdgeMessageType(type);
                                GluonClient.Instance.LogMessage("[RawSocketConnection] Deserializing message type: " + msgType.GetStringValue(), LogLevel.LOG_LEVEL_DEBUG);
                                message = Bson.Deserialize(messageType, reader);
                            }
                            else
                            {
                                GluonClient.Instance.LogMessage("[RawSocketConnection] Received unknown message type: " + type, LogLevel.LOG_LEVEL_WARN);
                            }

                            // A buffer over 1024000 bytes is replaced with a minimum-size one
                            // after each message. The MemoryStream still wraps the old array, so
                            // reading here is unaffected.
                            if (recvBuffer.Length > 1024000)
                            {
                                GluonClient.Instance.LogMessage("[RawSocketConnection] Resizing recvBuffer from " + recvBuffer.Length + " to " + MinBufferSize, LogLevel.LOG_LEVEL_DEBUG);
                                recvBuffer = new byte[MinBufferSize];
                            }
                        }
                        else if (this.protocolVersion == 2)
                        {
                            // Read the size
                            int msgFullSize = reader.ReadInt32();
                            // Read the size of the header
                            int headerSize = reader.ReadInt32();

                            // Deserializing the header
                            glheader = (GluonHeader)Bson.Deserialize(typeof(GluonHeader), reader);

                            int type = glheader.messageType;

                            Type messageType = EdgeMessageTypes.GetTypeByCode(new EdgeMessageType(type));


                            //Deserializing the message
                            if (null != messageType)
                            {
                                EdgeMessageType msgType = new EdgeMessageType(type);
                                GluonClient.Instance.LogMessage("[RawSocketConnection] Deserializing message with message type: " + msgType.GetStringValue(), LogLevel.LOG_LEVEL_DEBUG);


                                // need to keep reading the message bytes directly, and do the bson deserialize in the if statements
                                if (glheader.encrypted || glheader.compressed)
                                {
                                    // subtracting 8 for the size int (4) + the header size int (4)
                                    int encryptedMessageSize = recvBufferExpectedSize - 4 - 4 - headerSize;
                                    // The body is whatever remains after the two int32s and the
                                    // header. For example, a 148-byte packet with a 40-byte header
                                    // leaves 100 bytes.
                                    byte[] messageBytes = reader.ReadBytes(encryptedMessageSize);

                                    byte[] decryptedMessageBytes;
                                    // An encrypted or compressed body arrives as UTF-8 text. It is
                                    // handed to DecryptAES, or base64-decoded directly when only
                                    // compressed.
                                    string base64String = Encoding.UTF8.GetString(messageBytes);

                                    if (glheader.encrypted)
                                    {
                                        byte[] decryptedCompressedMessage = Encryption.DecryptAES(base64String, GluonClient.Instance.sessionKey, glheader.compressed);
                                        if (glheader.compressed)
                                        {
                                            decryptedMessageBytes = Compression.Decompress(decryptedCompressedMessage);
                                        }
                                        else
                                        {
                                            decryptedMessageBytes = decryptedCompressedMessage;
                                        }
                                    }
                                    else
                                    {
                                        byte[] compressedMessageBytes = Convert.FromBase64String(base64String);
                                        decryptedMessageBytes = Compression.Decompress(compressedMessageBytes);
                                    }

                                    // After undoing encryption and compression, the BSON is
                                    // deserialized from the byte array rather than from the
                                    // reader.
                                    message = Bson.DeserializeFromBson(decryptedMessageBytes, messageType);
                                }
                                else
                                {
                                    message = Bson.Deserialize(messageType, reader);
                                }
                            }
                            else
                            {
                                GluonClient.Instance.LogMessage("[RawSocketConnection] Received message with unknown message type: " + type, LogLevel.LOG_LEVEL_WARN);
                            }

                            if (recvBuffer.Length > 1024000)
                            {
                                GluonClient.Instance.LogMessage("[RawSocketConnection] Resizing recvBuffer from " + recvBuffer.Length + " to " + MinBufferSize, LogLevel.LOG_LEVEL_DEBUG);
                                recvBuffer = new byte[MinBufferSize];
                            }
                        }
                    }
                }
                
                // Unknown types leave message null, so nothing is enqueued, but the loop still
                // moves on to the next packet.
                if (null != message)
                {
                    EnqueueEvent(new MessageEvent(message));
                }

                // Read the next packet.
                StartHeaderRead(false);
            }
            catch (Exception ex)
            {
                log_error("exception serializing/deserializing.");

                // Any parse or decode failure ends the connection with a NetworkError disconnect
                // instead of skipping the bad packet.
                ex.Data.Add("Details", "Exception reading/deserializing a message on the socket - likely means we're disconnected");
                EnqueueEvent(new ExceptionEvent(new GluonException(ex)));
                Disconnect(DisconnectReason.NetworkError);
            }
        }

        private  void SendThreadProc()
        {
            // WaitAny returns the index of the signalled handle, so 0 means exit and 1 means a
            // message is queued. If both are set, the exit index is returned.
            WaitHandle[] handles = new WaitHandle[] { this.exitEvent, this.messageWaiting };

            while (true)
            {
                int wait = WaitHandle.WaitAny(handles);

                // Only the list swap happens under the lock, so Send is not blocked while
                // socket.Send runs.
                lock (sendLock)
                {
                    if (pendingSendBuffers.Count > 0)
                    {
                        List<ArraySegment<byte>> tmp = activeSendBuffers;
                        activeSendBuffers = pendingSendBuffers;
                        pendingSendBuffers = tmp;
                    }
                }

                if (activeSendBuffers.Count > 0)
                {
                    try
                    {
                        // The list overload sends every queued segment in one call, in the order
                        // they were queued.
                        socket.Send(activeSendBuffers, SocketFlags.None);
                    }
                    catch (Exception ex)
                    {
                        ex.Data.Add("Details", "*Exception trying to send on the socket*");
                        EnqueueEvent(new ExceptionEvent(new GluonException(ex)));
                        // After a send failure the loop keeps running. Disconnect has now set
                        // exitEvent, so the next WaitAny returns 0 and the thread exits.
                        Disconnect(DisconnectReason.NetworkError);
                    }

                    // Buffers are returned to the pool and the list is cleared even when the send
                    // failed, so that batch is never resent.
                    for (int i = 0; i < activeSendBuffers.Count; i++)
                    {
                        bufferPool.ReturnObject(activeSendBuffers[i].Array);
                    }
                    activeSendBuffers.Clear();
                }

                // The check comes after the flush, so messages queued before the exit signal are
                // still sent before the socket closes.
                if (wait == 0)
                {
                    break;
                }
            }

            // Reached only after the exit signal, so this thread is the sole place where the
            // socket is closed.
            socket.Close();
        }
    }
}
