// Stands in for the maker's HTTP hosts: the content host (server post, dynamic content info, A/B test, live-ops and event files) and the edge load balancer.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public class Http
	{
		readonly HttpListener listener = new HttpListener();
		readonly Settings settings;
		readonly Store store;

		public Http(Settings settings, Store store)
		{
			this.settings = settings;
			this.store = store;
			listener.Prefixes.Add("http://" + settings.Host + ":" + settings.HttpPort + "/");
		}

		public void Start()
		{
			listener.Start();
			listener.BeginGetContext(OnContext, null);
		}

		public void Stop() { listener.Close(); }

		void OnContext(IAsyncResult ar)
		{
			HttpListenerContext context;
			try { context = listener.EndGetContext(ar); }
			catch (Exception) { return; }
			listener.BeginGetContext(OnContext, null);
			try { Serve(context); }
			catch (Exception e) { Console.WriteLine("[http] " + e.Message); }
			finally { context.Response.Close(); }
		}

		void Serve(HttpListenerContext context)
		{
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
			Console.WriteLine("[http] GET " + context.Request.Url.PathAndQuery);
			byte[] body;
			if (path.EndsWith("/edgeServer"))
			{
				body = Encoding.UTF8.GetBytes(LoadBalancer(context.Request.Headers["playerId"]));
			}
			else
			{
				string file = Path.GetFullPath(Path.Combine(settings.ContentFolder, path.TrimStart('/')));
				if (!file.StartsWith(Path.GetFullPath(settings.ContentFolder)) || !File.Exists(file))
				{
					context.Response.StatusCode = 404;
					return;
				}
				body = File.ReadAllBytes(file);
				// Text files may name this server as <server>, so they follow the settings.
				if (file.EndsWith(".json") || file.EndsWith(".xml") || file.EndsWith(".html"))
					body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace("<server>", "http://" + settings.Host + ":" + settings.HttpPort));
			}
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		// The edge load balancer: names the one edge server, or refuses a banned player.
		string LoadBalancer(string playerId)
		{
			lock (store)
			{
				Player p = playerId == null ? null : store.ById(playerId);
				if (p != null && p.Banned)
					return JsonSerializer.Serialize(new { status = "FAILURE", errorType = "DEVICE_BANNED", description = "This player is banned" });
			}
			return JsonSerializer.Serialize(new { status = "SUCCESS", host = settings.Host, port = settings.EdgePort });
		}
	}
}
