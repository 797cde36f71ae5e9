// The host's start: sets up the engine stand-in, loads MainMenu and runs frames.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Engine.SceneLoaded += name => Console.WriteLine("[scene] " + name);
		Host.Setup();
		Engine.LoadScene("MainMenu");
		Engine.RunSeconds(1f);
	}
}
