// The example host: starts the game and runs typed commands, one per line, from a terminal or a
// pipe, printing the status after each.
//   dotnet run --project example -- [--platform desktop|android] [--seed N] [--prefs FILE]
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		int seed = 0;
		string prefs = null;
		for(int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if(args[i] == "--platform" && (value == "desktop" || value == "android"))
				platform = value == "android" ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
			else if(args[i] == "--seed" && int.TryParse(value, out seed))
			{
			}
			else if(args[i] == "--prefs" && value != null)
				prefs = value;
			else
			{
				Console.Error.WriteLine("usage: example [--platform desktop|android] [--seed N] [--prefs FILE]");
				return 2;
			}
			i++;
		}
		GameHost game = new GameHost();
		game.Start(platform, seed, prefs);
		Console.WriteLine(game.Status());
		string line;
		while(!game.finished && (line = Console.ReadLine()) != null)
			if(line.Trim() != "")
				Console.WriteLine(game.Command(line));
		// the end of the input closes the application, as quitting does
		if(!game.finished)
			game.Command("quit");
		return 0;
	}
}
