// Stands in for the maker's servers on 127.0.0.1: content host and load balancer (HTTP), edge server and custom game server (TCP).
using System;
using System.Threading;

namespace GameServer
{
	public class Program
	{
		readonly Http http;
		readonly Edge edge;

		/// <summary>Starts every service on the addresses and ports the settings name.</summary>
		public Program(Settings settings)
		{
			Store store = Store.Load(settings.DataFolder);
			http = new Http(settings, store);
			edge = new Edge(settings, new Services(store, settings));
			http.Start();
			edge.Start();
			Console.WriteLine("[server] http://" + settings.Host + ":" + settings.HttpPort + "/ (content " + settings.ContentFolder
				+ "), edge " + settings.Host + ":" + settings.EdgePort + ", data " + settings.DataFolder);
		}

		public void Stop()
		{
			edge.Stop();
			http.Stop();
		}

		public static void Main(string[] args)
		{
			new Program(Settings.Load());
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
