// Stand-in for the Unity player (host/): the start; reads the player's commands from standard input.
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		string dir = null;
		for (int i = 0; i < args.Length - 1; i++) if (args[i] == "--data") dir = args[i + 1];
		dir = dir ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
		var stdout = Console.Out;
		Console.SetOut(Console.Error);
		GameHost.Boot(dir);
		string line;
		while (!GameHost.Quit && (line = Console.ReadLine()) != null)
		{
			string r = GameHost.Run(line);
			if (!string.IsNullOrEmpty(r)) { stdout.Write(r); stdout.Flush(); }
		}
		if (!GameHost.Quit) GameHost.Run("quit");
	}
}
