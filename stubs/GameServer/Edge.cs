// Stands in for the maker's edge server: TCP frames of the client's own protocol (version 1, then 2 once the session key is
// exchanged), read and written with the client's message classes, Bson, Encryption and Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using CoreLib.Serialization;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using zenmetor.Telbeto;

namespace GameServer
{
	/// <summary>One client connection: the player it authenticated as and the rooms it joined.</summary>
	public class Conn
	{
		public string PlayerId;
		public readonly HashSet<string> Rooms = new HashSet<string>();
		public readonly HashSet<string> Subscribed = new HashSet<string>();
		/// <summary>The client's AES session key (from its NewSessionRequest): frames after the NewSessionResponse are protocol 2.</summary>
		public byte[] SessionKey;
		static readonly AsymmetricCipherKeyPair keys = NewKeys();
		/// <summary>The server's RSA public key as GetPublicKeyResponse carries it: base64 of its DER SubjectPublicKeyInfo.</summary>
		public static readonly string PublicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keys.Public).GetEncoded());
		readonly TcpClient client;
		readonly Stream stream;
		int sequence = 1;

		public Conn(TcpClient client)
		{
			this.client = client;
			stream = client.GetStream();
		}

		/// <summary>
		/// Protocol 1 frame: int32 size, int32 code, int32 sequence, BSON body (all little-endian). Protocol 2 frame (once the
		/// session key is known, after the NewSessionResponse): int32 size, int32 version 2, int32 header size, BSON GluonHeader,
		/// then the BSON body, LZ4-compressed where that saves 10%, AES-encrypted with the session key, as base64 text.
		/// </summary>
		public void Send(object message)
		{
			var ms = new MemoryStream();
			var writer = new BinaryWriter(ms);
			writer.Write(0);
			int code = EdgeMessageTypes.GetCodeByType(message.GetType()).GetIntValue();
			lock (this)
			{
				if (SessionKey == null || message is NewSessionResponse)
				{
					writer.Write(code);
					writer.Write(sequence++);
					Bson.Serialize(message, writer);
				}
				else
				{
					byte[] body = Bson.SerializeToByteArray(message, null);
					byte[] packed = body.Length >= Constants.MinimumCompressionSize ? Compression.Compress(body) : body;
					bool compressed = packed.Length * Constants.MinimumCompressionRatio <= body.Length;
					byte[] text = Encoding.ASCII.GetBytes(Encryption.EncryptAES(compressed ? packed : body, SessionKey));
					string signature = Encryption.EncryptAES(Encoding.UTF8.GetBytes(Bson.ConvertDateTimeToUnixTimestamp(DateTime.UtcNow) + "#" + Hash(text)), SessionKey);
					byte[] header = Bson.SerializeToByteArray(new GluonHeader { signature = signature, messageType = code, encrypted = true, compressed = compressed }, null);
					writer.Write(2);
					writer.Write(header.Length);
					writer.Write(header);
					writer.Write(text);
				}
				writer.Seek(0, SeekOrigin.Begin);
				writer.Write((int)ms.Length - 4);
				try { stream.Write(ms.GetBuffer(), 0, (int)ms.Length); }
				catch (Exception) { }
			}
		}

		/// <summary>Next message, or null when the client has gone.</summary>
		public object Receive()
		{
			while (true)
			{
				byte[] head = Read(4);
				if (head == null) return null;
				int size = BitConverter.ToInt32(head, 0);
				if (size <= 0) continue;
				byte[] body = Read(size);
				if (body == null) return null;
				var code = new EdgeMessageType(BitConverter.ToInt32(body, 0));
				int start = 8;
				if (code.GetIntValue() == 2 && SessionKey != null)
				{
					var header = (GluonHeader)Bson.Deserialize(typeof(GluonHeader), new BinaryReader(new MemoryStream(body, 8, size - 8)));
					code = new EdgeMessageType(header.messageType);
					body = Open(header, body, 8 + BitConverter.ToInt32(body, 4));
					start = 0;
					if (body == null)
					{
						Console.WriteLine("[edge] " + code + " signature does not match: dropped");
						continue;
					}
				}
				Type type = EdgeMessageTypes.GetTypeByCode(code);
				if (type == null)
				{
					Console.WriteLine("[edge] unknown message code " + code);
					continue;
				}
				return Bson.Deserialize(type, new BinaryReader(new MemoryStream(body, start, body.Length - start)));
			}
		}

		/// <summary>
		/// A protocol 2 body as the client's RawSocketConnection writes it: its signature is the session key's AES of
		/// "time#base64 SHA-256 of the body as sent"; the body is base64 text when encrypted (AES) or compressed (LZ4).
		/// The BSON, or null when the signature does not match.
		/// </summary>
		byte[] Open(GluonHeader header, byte[] frame, int start)
		{
			byte[] data = new byte[frame.Length - start];
			Array.Copy(frame, start, data, 0, data.Length);
			string signed = Encoding.UTF8.GetString(Encryption.DecryptAES(header.signature ?? "", SessionKey, true));
			if (!signed.EndsWith("#" + Hash(data))) return null;
			if (header.encrypted) data = Encryption.DecryptAES(Encoding.ASCII.GetString(data), SessionKey, header.compressed);
			else if (header.compressed) data = Convert.FromBase64String(Encoding.ASCII.GetString(data));
			return header.compressed ? Compression.Decompress(data) : data;
		}

		static string Hash(byte[] data) { return Convert.ToBase64String(SHA256.HashData(data)); }

		static AsymmetricCipherKeyPair NewKeys()
		{
			var generator = new RsaKeyPairGenerator();
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
			return generator.GenerateKeyPair();
		}

		/// <summary>The session key of a NewSessionRequest: its s opened with the server's RSA private key (raw RSA, as the client's Encryption.EncryptRSA).</summary>
		public static byte[] OpenSessionKey(string s)
		{
			IBufferedCipher cipher = CipherUtilities.GetCipher("RSA");
			cipher.Init(false, keys.Private);
			return cipher.DoFinal(Convert.FromBase64String(s));
		}

		byte[] Read(int count)
		{
			var buffer = new byte[count];
			for (int done = 0; done < count; )
			{
				int n;
				try { n = stream.Read(buffer, done, count - done); }
				catch (Exception) { return null; }
				if (n <= 0) return null;
				done += n;
			}
			return buffer;
		}

		public void Close() { client.Close(); }
	}

	public class Edge
	{
		readonly TcpListener listener;
		readonly Services services;

		public Edge(Settings settings, Services services)
		{
			listener = new TcpListener(IPAddress.Parse(settings.Host), settings.EdgePort);
			this.services = services;
		}

		public void Start()
		{
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					TcpClient client;
					try { client = listener.AcceptTcpClient(); }
					catch (Exception) { return; }
					new Thread(() => Run(new Conn(client))) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop() { listener.Stop(); }

		void Run(Conn conn)
		{
			try
			{
				object message;
				while ((message = conn.Receive()) != null)
				{
					object reply = services.Handle(conn, message);
					if (reply != null) conn.Send(reply);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("[edge] " + e);
			}
			services.Gone(conn);
			conn.Close();
		}
	}
}
