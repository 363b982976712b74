// The host's part as a console program: starts the game at MainMenu, then plays the commands read
// from standard input, one a line, printing what each one put on the screen.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Reset();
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
		}
	}

	static void Print(string s)
	{
		if (s != "") Console.WriteLine(s);
	}
}
