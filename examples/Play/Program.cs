// The host's part as a console program: starts the game at MainMenu, then plays the commands read
// from standard input, one a line, printing what each one put on the screen.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Reset();
		// the device's settings: its quality level (0 low, 1 medium, 2 high) and whether it has a network
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--quality" && i + 1 < args.Length) Host.qualityLevel = int.Parse(args[++i]);
			else if (args[i] == "--offline") Host.internetReachability = NetworkReachability.NotReachable;
			else { Console.Error.WriteLine("usage: Play [--quality 0|1|2] [--offline]"); return; }
		}
		Levels.Register();
		var commands = new Commands();
		Application.LoadLevel("MainMenu");
		Host.Step();	// the level loads at the end of this frame
		Host.Step();	// and its scripts start on the next
		Print(commands.Flush());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Print(commands.Run(line));
			if (Host.quitRequested) break;	// the game has closed itself
		}
	}

	static void Print(string s)
	{
		if (s != "") Console.WriteLine(s);
	}
}
