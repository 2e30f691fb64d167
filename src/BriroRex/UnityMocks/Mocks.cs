/*
 * Declares delegate types for URL escaping, a float power function and string-keyed preference
 * get, set, delete, existence and save calls, plus a platform enum, so each operation can be
 * supplied as a swappable function.
 */
using System;
using HTTP;
using UnityEngine;
#pragma warning disable 169, 618

#region Delegates
namespace BriroRex.UnityMocks
{
	public delegate string WWWEscapeUrlDelegate(string s);
}

#endregion

#region Environment Support Enums and Classes
namespace BriroRex.UnityMocks
{
	/// <summary>
	/// Inside this namespace, this enum takes precedence over the UnityEngine type of the same name
	/// imported above.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		OSXDashboardPlayer,
		WindowsWebPlayer,
		WiiPlayer,
		WindowsEditor,
		IPhonePlayer,
		XBOX360,
		PS3,
		Android,
		NaCl,
		FlashPlayer,
		WP8Player
	}

	public delegate float MathfPowDelegate(float f, float p);
	public delegate string PlayerPrefsGetStringDelegate(string key);
	public delegate void PlayerPrefsSetStringDelegate(string key, string value);
	public delegate string PlayerPrefsGetStringWithDefaultDelegate(string key, string defaultValue);
	public delegate void PlayerPrefsDeleteKeyDelegate(string key);
	public delegate bool PlayerPrefsHasKeyDelegate(string key);
	public delegate void PlayerPrefsSaveDelegate();

	
}
#endregion
