/*
 * Adds the bundle id, bundle version and build tag from BuildInfo, plus a session id. The session
 * id is computed once per component and reused on every later Fill.
 */
using UnityEngine;
using Zenmetor.UnityBuildSystem;
using System;


public class FPSMemSpyDataBuildInfo : FPSMemSpyDataAbstract
{
    protected override void Fill(FPSMemSpyRecord record)
    {
        record.Add("bundleId", BuildInfo.bundleId);
        record.Add("bundleVersion", BuildInfo.bundleVersion);
        record.Add("buildTag", BuildInfo.buildTag);
        record.Add("sessionId", _gameSessionId);
    }

    /// <summary>
    /// On first read, joins the build tag, device model, device name and the creation time held in
    /// _data, then logs that raw text.
    /// </summary>
    string _gameSessionId
    {
        get {
            if ( "" == _sessionID )
            {
                _sessionID += BuildInfo.buildTag;
                _sessionID += SystemInfo.deviceModel;
                _sessionID += SystemInfo.deviceName;
                _sessionID += _data.ToString();
                
                Debug.Log(_sessionID);
                
                // Replaces the joined text with its string hash as eight uppercase hex digits. A
                // hash of 255 gives 000000FF, and -1 gives FFFFFFFF.
                _sessionID = (_sessionID.GetHashCode()).ToString("X8");
            }
            return _sessionID;
        }
    }
    
    private DateTime _data = DateTime.Now;
    private string _sessionID = "";
}
