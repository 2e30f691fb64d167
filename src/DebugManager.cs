/*
 * Holds the settings and counters for sending performance readings, such as frame rate and memory,
 * to a data server over UDP. It also has a static helper that cleans up strings and a
 * debug-version flag. Public static fields set how often each reading is taken and how many
 * entries are buffered, and instance fields hold the timers, buffer and socket.
 */
using System.IO;
using System;
using UnityEngine;
using System.Text;
using System.Net.Sockets;

public class DebugManager : MonoBehaviour
{
	public string _dataAnalysisServer;				/// IP/Domain of the data server.
	public int _dataAnalysisServerPort;				/// Port of the data server.

	public string 	_eventPostServerAddress;
	public string 	_serverPrefix;

	private string _serverDirectory;				/// Server Info Directory
	private string _eventTag;

	public static float _FpsInfoFrequency = 25.0f;
	public static float _MemoryInfoFrequency = 25.0f;
	public static float _FPSCounterResetFrequency = 25.0f;
	public static int _bufferLength = 2;


    /*
	 * Script Instance.
	 */
	private static DebugManager _inst;
	private FpsCounter _fpsCounter;
	private double _utcEslapedSeconds;

	private UdpClient _udpClient;
	private StringBuilder _performanceInfoBuffer;

    private float _fpsCollectTimer;
    private float _memoryCollectTimer;
    private float _FPSCounterResetTimer;
	private int _bufferCount;
    private bool _udpScceeded;


	private void Awake()
	{
    }

    private class Logger : LoggerSingleton<Logger>
    {
        /// <summary>
        /// Gives the nested logger the name DebugManager when it is constructed.
        /// </summary>
        public Logger()
        {
            SetLoggerName("DebugManager");
        }
    }
	
	
	/// <summary>
	/// Replaces every comma, space and hyphen with an underscore and leaves other characters alone,
	/// so "Boss Fight-1,a" becomes "Boss_Fight_1_a".
	/// </summary>
	private static string FormatString(string source)
	{
		string result = source.Replace(',', '_');
		result = result.Replace(' ', '_');
		result = result.Replace('-', '_');
		return result;
	}

	public static void ResetGraphite()
	{
	}
	
	/// <summary>
	/// Returns the constant false for every caller.
	/// </summary>
	public static bool IsDebugVersion	{ get { return false; } }
	
	
	public static void SendGraphiteEvent( string info, string tag )
	{
		
	}
}
