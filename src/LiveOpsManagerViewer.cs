/*
 * Queues timed alert texts and shows each one through UIMessageBoxManager once its UTC time
 * arrives, keeping the shown objects until their fade ends. AddLiveOpsRebootAlertText turns a
 * maintenance time into a countdown of such alerts. Update polls the queue every frame, and
 * DestoryAlertText, called when an alert's alpha tween finishes, closes the object and forgets it.
 * A single instance survives scene loads, so queued alerts keep firing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LiveOpsManagerViewer : MonoBehaviour 
{
    private class Logger : LoggerSingleton<Logger> { public Logger () { SetLoggerName("Package.LiveOpsManager"); } }
    private class AlertTextInfo {

        public AlertTextInfo (string text, DateTime time)
        {
            AlertTextMessage = text;
            AlertTime = time;
        }
        public string AlertTextMessage { get; set; }
        public DateTime AlertTime { get; set; }
    }

    /// <summary>
    /// Pending alerts that are not yet due.
    /// </summary>
    private List<AlertTextInfo> alertTextInfoList = new List<AlertTextInfo>();
    /// <summary>
    /// Alert objects on screen that are waiting for DestoryAlertText.
    /// </summary>
    private List<GameObject> alertTextShowList = new List<GameObject>();

    /// <summary>
    /// Spacing in seconds between alerts within the last minute before maintenance, and before that
    /// minute.
    /// </summary>
    private const int RebootAlertTextTimeInOneMin = 20;
    private const int RebootAlertTextTimeOutOneMin = 60;

    private static LiveOpsManagerViewer _instance = null;

    public static LiveOpsManagerViewer Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(this);
            return;
        }

        _instance = this;
        // Passing the component keeps its root GameObject alive across scene loads.
        DontDestroyOnLoad(this);
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    // Update is called once per frame
	private void Update () 
    {
        if (alertTextInfoList.Count <= 0)
        {
            return;
        }
        // Due items are collected first and removed after the loop, because a List cannot change
        // while it is being enumerated.
        List<AlertTextInfo> finishedList = new List<AlertTextInfo>();
        foreach (AlertTextInfo item in alertTextInfoList)
        {
            if (item.AlertTime <= DateTime.UtcNow)
            {
                alertTextShowList.Add(UIMessageBoxManager.Instance.ShowAlertText(item.AlertTextMessage));
                finishedList.Add(item);
            }
        }
        alertTextInfoList.RemoveAll(obj => { return finishedList.Contains(obj); });
        finishedList = null; // Here need not use Clear() func, beacuse to release reference directly
    }

    public void AddAlertText (string text, DateTime time)
    {
        // Times already past are dropped silently.
        if (time < DateTime.UtcNow)
            return;
        alertTextInfoList.Add(new AlertTextInfo(text, time));      
    }

    public void AddAlertText (string text, int dur)
    {
        AddAlertText(text, DateTime.UtcNow.AddSeconds(dur));
    }

    /// <summary>
    /// Walks back from targetTime, adding an alert every 20 seconds within the final minute and
    /// every 60 seconds beyond it, until a step falls before now; the remaining time is passed as
    /// the format argument. With 150 seconds left, alerts come at 20, 40 and 60 seconds, then at 2
    /// minutes. The next step, 3 minutes, lies in the past, so AddAlertText drops it.
    /// </summary>
    public void AddLiveOpsRebootAlertText (DateTime targetTime)
    {
        DateTime tmpTime = targetTime;
        DateTime curTime = DateTime.UtcNow;
        while (tmpTime >= curTime)
        {
            if ((targetTime - tmpTime).TotalSeconds < 60)
            {
                tmpTime = tmpTime.AddSeconds(-RebootAlertTextTimeInOneMin);
                AddAlertText(string.Format(Localization.instance.Get("IDS_SERVER_MAINTENANCE_SEC"), (targetTime - tmpTime).TotalSeconds), tmpTime);
            }
            else
            {
                tmpTime = tmpTime.AddSeconds(-RebootAlertTextTimeOutOneMin);
                AddAlertText(string.Format(Localization.instance.Get("IDS_SERVER_MAINTENANCE_MIN"), (targetTime - tmpTime).TotalMinutes), tmpTime);
            }
        }
    }

    public void DestoryAlertText(GameObject alertText)
    {
        // Objects not in the list are ignored, so a second call for the same alert does nothing.
        if (alertTextShowList.Contains(alertText))
        {
            UIMessageBoxManager.Instance.CloseAlertText(alertText);
            alertTextShowList.Remove(alertText);
        }
    }
}
