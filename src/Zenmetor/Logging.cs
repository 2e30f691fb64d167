/*
 * Static log front for framework code: formatted messages to the engine log.
 */
using UnityEngine;

namespace Zenmetor
{
	public static class Logging
	{
		public static void Debug(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void Warn(string format, params object[] args)
		{
			UnityEngine.Debug.LogWarning(string.Format(format, args));
		}
	}
}
