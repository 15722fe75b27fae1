// The start: `dotnet run --project host`, then commands one a line (see `help`).
using System;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameHost.Boot();
			Console.WriteLine("game started; type help for commands");
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				GameHost.Run(line);
			}
			SaveServer.Stop();
			return 0;
		}
	}
}
