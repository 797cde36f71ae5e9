// The host's typed commands, one a line, with which a person, a piped file or a test plays the game:
//   touch NAME                        a finger down on the named active object for one frame, up the next
//   tap NAME[,NAME2] COUNT EVERY      COUNT touches, one every EVERY seconds, alternating between the names
//   hold NAME SECONDS                 a finger down on the object for SECONDS, then up
//   drag NAME DX DY SECONDS           a finger down on the object, moved by DX, DY screen pixels over SECONDS, then up
//   wait SECONDS                      runs the game for SECONDS
//   load SCENE                        loads the scene now
//   show                              prints each active text with its object's name
//   quit                              ends the session
// NAME is an object's name or a path "Parent/Child". Empty lines and lines starting with # are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// Where show and the command errors go.
	/// </summary>
	public static Action<string> Print = Console.WriteLine;

	/// <summary>
	/// Runs one command line; false once quit is asked (by the line or by the game).
	/// </summary>
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return !Engine.QuitRequested;
		}
		try
		{
			switch (words[0].ToLowerInvariant())
			{
			case "touch":
				Tap(words[1].Split(','), 1, 0f);
				break;
			case "tap":
				Tap(words[1].Split(','), int.Parse(words[2], CultureInfo.InvariantCulture), Seconds(words[3]));
				break;
			case "hold":
				Hold(words[1], Seconds(words[2]));
				break;
			case "drag":
				Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture), Seconds(words[4]));
				break;
			case "wait":
				Engine.RunSeconds(Seconds(words[1]));
				break;
			case "load":
				Engine.LoadScene(words[1]);
				break;
			case "show":
				foreach (string text in Show())
				{
					Print(text);
				}
				break;
			case "quit":
				return false;
			default:
				Print("Unknown command: " + line.Trim());
				break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
		{
			Print("Bad command: " + line.Trim());
		}
		return !Engine.QuitRequested;
	}

	static float Seconds(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Each active text as "name: text", in the scene's order.
	/// </summary>
	public static List<string> Show()
	{
		List<string> lines = new List<string>();
		foreach (UnityEngine.Object found in UnityEngine.Object.FindSceneObjectsOfType(typeof(exSpriteFont)))
		{
			lines.Add(found.name + ": " + ((exSpriteFont)found).text);
		}
		return lines;
	}

	/// <summary>
	/// Where a finger touches the named active object: the centre of its collider (else its position)
	/// seen by the first camera, Camera.main first, that has it on screen; null when there is none.
	/// </summary>
	public static Vector2? ScreenPoint(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Print("No active object " + name);
			return null;
		}
		Vector3 world = go.GetComponent<Collider>() != null ? go.GetComponent<Collider>().bounds.center : go.transform.position;
		List<Camera> cameras = new List<Camera>();
		if (Camera.main != null)
		{
			cameras.Add(Camera.main);
		}
		foreach (UnityEngine.Object found in UnityEngine.Object.FindSceneObjectsOfType(typeof(Camera)))
		{
			if (((Camera)found).enabled && !cameras.Contains((Camera)found))
			{
				cameras.Add((Camera)found);
			}
		}
		foreach (Camera camera in cameras)
		{
			Vector3 p = camera.WorldToScreenPoint(world);
			if (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height && p.z >= 0)
			{
				return new Vector2(p.x, p.y);
			}
		}
		Print("No camera sees " + name);
		return null;
	}

	/// <summary>
	/// count touches, one every `every` seconds (at least two frames: down, then up), going round
	/// the names; stops at a name that is not there.
	/// </summary>
	public static void Tap(string[] names, int count, float every)
	{
		for (int i = 0; i < count; i++)
		{
			Vector2? point = ScreenPoint(names[i % names.Length]);
			if (point == null)
			{
				return;
			}
			int frames = Math.Max(2, (int)Math.Round(every * 60f));
			Engine.SetTouches(new Touch(0, point.Value, TouchPhase.Began));
			Engine.Frame();
			Engine.SetTouches(new Touch(0, point.Value, TouchPhase.Ended));
			Engine.Frame();
			Engine.SetTouches();
			Engine.Frames(frames - 2);
		}
	}

	/// <summary>
	/// A finger down on the object, kept still for `seconds`, then lifted.
	/// </summary>
	public static void Hold(string name, float seconds)
	{
		Vector2? point = ScreenPoint(name);
		if (point == null)
		{
			return;
		}
		Engine.SetTouches(new Touch(0, point.Value, TouchPhase.Began));
		Engine.Frame();
		Engine.SetTouches(new Touch(0, point.Value, TouchPhase.Stationary));
		Engine.RunSeconds(seconds);
		Engine.SetTouches(new Touch(0, point.Value, TouchPhase.Ended));
		Engine.Frame();
		Engine.SetTouches();
	}

	/// <summary>
	/// A finger down on the object, moved a step each frame by (dx, dy) screen pixels in all over
	/// `seconds`, then lifted where it ends.
	/// </summary>
	public static void Drag(string name, float dx, float dy, float seconds)
	{
		Vector2? start = ScreenPoint(name);
		if (start == null)
		{
			return;
		}
		int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
		Vector2 point = start.Value;
		Engine.SetTouches(new Touch(0, point, TouchPhase.Began));
		Engine.Frame();
		for (int i = 1; i <= frames; i++)
		{
			point = new Vector2(start.Value.x + dx * i / frames, start.Value.y + dy * i / frames);
			Engine.SetTouches(new Touch(0, point, TouchPhase.Moved));
			Engine.Frame();
		}
		Engine.SetTouches(new Touch(0, point, TouchPhase.Ended));
		Engine.Frame();
		Engine.SetTouches();
	}
}
