// The start program: the host's frame loop with typed commands read from standard input (on a background thread, so input never stalls the frames).
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameHost host = GameHost.Start();
			BlockingCollection<string> commands = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null) commands.Add(line);
				commands.Add("quit");   // end of input ends the run
			}) { IsBackground = true };
			reader.Start();
			while (!host.Quitting)
			{
				string cmd;
				while (!host.Quitting && commands.TryTake(out cmd)) Console.Out.Write(host.Execute(cmd));
				host.RunFrames(1);
			}
			Environment.Exit(0);   // as a player's process ends on quit, whatever threads the game left running
			return 0;
		}
	}
}
