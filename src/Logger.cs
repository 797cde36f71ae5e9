/*
 * Static logging helpers driven by Blackboard settings. With debug on, a message goes to the Unity
 * log when logLevel allows its severity. With openConsole on, the message also opens DebugConsole
 * and is written there whatever the level.
 */
using UnityEngine;

public class Logger : ScriptableObject 
{
	public enum LogLevel {
		ALL,
		WARNINGS,
		ERRORS
	}

	public static void Log(string _message)
	{
		if(Blackboard.Instance.debug)
		{
			if(Blackboard.Instance.logLevel == LogLevel.ALL)
			{
				Debug.Log(_message);
			}
		}
		if(Blackboard.Instance.openConsole)
		{
			DebugConsole.IsOpen = true;
			DebugConsole.Log(_message);
		}
	}

	public static void LogWarning(string _message)
	{
		if(Blackboard.Instance.debug)
		{
			if(Blackboard.Instance.logLevel == LogLevel.ALL || Blackboard.Instance.logLevel == LogLevel.WARNINGS)
			{
				Debug.LogWarning(_message);
			}
		}
		if(Blackboard.Instance.openConsole)
		{
			DebugConsole.IsOpen = true;
			DebugConsole.LogWarning(_message);
		}
	}

	public static void LogError(string _message)
	{
		if(Blackboard.Instance.debug)
		{
			// Every level passes this test, so errors reach the Unity log whenever debug is on.
			// For example, ERRORS suppresses Log and LogWarning but not LogError.
			if(Blackboard.Instance.logLevel == LogLevel.ALL || Blackboard.Instance.logLevel == LogLevel.WARNINGS || Blackboard.Instance.logLevel == LogLevel.ERRORS)
			{
				Debug.LogError(_message);
			}
		}
		if(Blackboard.Instance.openConsole)
		{
			DebugConsole.IsOpen = true;
			DebugConsole.LogError(_message);
		}
	}
}
