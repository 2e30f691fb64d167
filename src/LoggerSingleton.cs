/*
 * Base of the named loggers: one instance per logger class, made on first use. Each class names
 * itself in its constructor; Info writes to the engine log with that name when the level allows.
 */
using System;
using UnityEngine;

public class LoggerSingleton<T> where T : LoggerSingleton<T>
{
	private static T _instance;
	private static string _loggerName = typeof(T).Name;
	private static int _level = 0;

	public static T Instance
	{
		get
		{
			if (_instance == null)
				_instance = (T)Activator.CreateInstance(typeof(T), true);
			return _instance;
		}
	}

	protected static void SetLoggerName(string name)
	{
		_loggerName = name;
	}

	/// <summary>
	/// Messages are written while the level is at most 10 (the verbose levels); higher levels
	/// silence the logger.
	/// </summary>
	protected static void SetLevel(int level)
	{
		_level = level;
	}

	public void Info(string message)
	{
		if (_level <= 10)
			Debug.Log("[" + _loggerName + "] " + message);
	}
}
