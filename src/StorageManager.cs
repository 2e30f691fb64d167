/*
 * Files under the engine's data folders: the save files in the persistent data folder (written
 * through a temporary file, then moved over the old one) and the download cache folder.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class StorageManager
{
	public static string TemporaryCachePath
	{
		get { return Application.temporaryCachePath; }
	}

	static string PathOf(string name)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		return Path.Combine(Application.persistentDataPath, name);
	}

	/// <summary>Writes data to tempName, then moves it to location.</summary>
	public static void WriteToLocation(string location, string tempName, byte[] data)
	{
		string temp = PathOf(tempName + ".tmp");
		File.WriteAllBytes(temp, data);
		File.Move(temp, PathOf(location), true);
	}

	public static void WriteXmlToLocation(string location, string tempName, object obj)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			new XmlSerializer(obj.GetType()).Serialize(stream, obj);
			WriteToLocation(location, tempName, stream.ToArray());
		}
	}

	public static byte[] ReadFromLocation(string location)
	{
		return File.ReadAllBytes(PathOf(location));
	}

	public static object ReadXmlFromLocation(string location, Type type)
	{
		using (FileStream stream = File.OpenRead(PathOf(location)))
			return new XmlSerializer(type).Deserialize(stream);
	}
}
