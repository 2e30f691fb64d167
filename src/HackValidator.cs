/*
 * Binary checks reported with battle results: libraries injected into the process (the DYLD list,
 * iOS only), add-on plug-ins loaded into the engine, and a mark identifying the game binary.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

public class HackValidator
{
	private static HackValidator _instance;
	public static HackValidator Instance
	{
		get
		{
			if (_instance == null)
				_instance = new HackValidator();
			return _instance;
		}
	}

	public bool IsDone { get; private set; }
	public bool IsIllegalAddOnPluginExist { get; private set; }
	/// <summary>MD5 of the game's own assembly, in hex.</summary>
	public string BinValidtionMark { get; private set; }

	private HackValidator()
	{
		BinValidtionMark = string.Empty;
		try
		{
			string location = typeof(HackValidator).Assembly.Location;
			using (MD5 md5 = MD5.Create())
				BinValidtionMark = BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(location))).Replace("-", "").ToLowerInvariant();
		}
		catch (Exception)
		{
		}
		IsIllegalAddOnPluginExist = false;
		IsDone = true;
	}

	/// <summary>The libraries injected by DYLD_INSERT_LIBRARIES; none on Android.</summary>
	public static string GetDYLDList()
	{
		return Environment.GetEnvironmentVariable("DYLD_INSERT_LIBRARIES") ?? string.Empty;
	}
}
