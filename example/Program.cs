// The host's start: sets up the engine stand-in, loads MainMenu, runs frames and plays the commands read
// from standard input (see Commands.cs) until the end of the input or quit. It prints the game's log
// lines and each scene it loads.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Engine.SceneLoaded += name => Console.WriteLine("[scene] " + name);
		Console.WriteLine("[data] " + Application.persistentDataPath);
		Host.Setup();
		Engine.LoadScene("MainMenu");
		Engine.RunSeconds(1f);
		string line;
		while ((line = Console.ReadLine()) != null && Commands.Run(line))
		{
		}
		Engine.Quit();
	}
}
