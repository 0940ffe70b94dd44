using UnityEngine;

// Writes the game's log lines to the console by their type.
public static class LogController
{
	public enum LogType
	{
		Info,
		Warning,
		Error,
		Exception
	}

	public static void Log(object message, LogType type = LogType.Info)
	{
		switch (type)
		{
			case LogType.Warning:
				Debug.LogWarning(message);
				break;
			case LogType.Error:
			case LogType.Exception:
				Debug.LogError(message);
				break;
			default:
				Debug.Log(message);
				break;
		}
	}
}
