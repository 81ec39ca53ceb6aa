// The host program: Unity's part only. It starts the server stand-in, loads the first scene and runs
// the frames and the UI steps given on the command line, then prints the PlayerPrefs.
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 0 || args[0] != "Lobby")
			{
				Console.WriteLine("usage: dotnet run --project example -- Lobby [step ...]");
				return 1;
			}
			using (var server = GameServer.Server.Start())
			{
				Host.Setup(server.Url);
				Host.Start(args[0]);
				foreach (var step in args.Skip(1))
				{
					if (Engine.MissingScene != null) break;
					Console.WriteLine("> " + step);
					Host.Step(step);
				}
				if (Engine.MissingScene != null) Console.WriteLine("Scene " + Engine.MissingScene + " loaded: no builder here, the run ends.");
				Console.WriteLine("PlayerPrefs:");
				foreach (var kv in PlayerPrefs.All()) Console.WriteLine("  " + kv.Key + "=" + kv.Value);
			}
			return 0;
		}
	}
}
