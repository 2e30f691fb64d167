// Stands in for the maker's edge server: TCP frames of the client's own protocol (version 1), read and written with the client's message classes and Bson.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CoreLib.Serialization;
using zenmetor.Telbeto;

namespace GameServer
{
	/// <summary>One client connection: the player it authenticated as and the rooms it joined.</summary>
	public class Conn
	{
		public string PlayerId;
		public readonly HashSet<string> Rooms = new HashSet<string>();
		public readonly HashSet<string> Subscribed = new HashSet<string>();
		readonly TcpClient client;
		readonly Stream stream;
		int sequence = 1;

		public Conn(TcpClient client)
		{
			this.client = client;
			stream = client.GetStream();
		}

		/// <summary>Frame: int32 size, int32 code, int32 sequence, BSON body (all little-endian).</summary>
		public void Send(object message)
		{
			var ms = new MemoryStream();
			var writer = new BinaryWriter(ms);
			writer.Write(0);
			writer.Write(EdgeMessageTypes.GetCodeByType(message.GetType()).GetIntValue());
			lock (this)
			{
				writer.Write(sequence++);
				Bson.Serialize(message, writer);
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
				Type type = EdgeMessageTypes.GetTypeByCode(code);
				if (type == null)
				{
					Console.WriteLine("[edge] unknown message code " + code);
					continue;
				}
				return Bson.Deserialize(type, new BinaryReader(new MemoryStream(body, 8, size - 8)));
			}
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
