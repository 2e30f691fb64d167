/*
 * Checks on the device and binary the game runs on: a rooted device (an su binary on the system
 * paths) and an encrypted (store-signed iOS) binary, which an Android build never is.
 */
using System.IO;

public static class Integrity
{
	static readonly string[] suPaths = { "/system/bin/su", "/system/xbin/su", "/sbin/su", "/system/app/Superuser.apk" };

	public static bool IsJailbroken()
	{
		foreach (string path in suPaths)
			if (File.Exists(path))
				return true;
		return false;
	}

	public static bool IsEncrypted()
	{
		return false;
	}
}
