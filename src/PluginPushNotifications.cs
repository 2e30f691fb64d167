/*
 * Manages local notifications through two plugins. Init clears the badge and local notifications
 * through PushNotifications, then clears both active and scheduled notifications through
 * ANotificationManager. AddLocalPushNotication schedules up to two reminders: one for the moment
 * TowerManager reports energy as full, if that time is still ahead, and one idle reminder 48 hours
 * out.
 */
using System;
using UnityEngine;
using Zenmetor.PushNotifications;
using Zenmetor.Plugins.ANotificationManager;

// -------------------------------------------------------------------------------------------- //
[System.Serializable]
public class PluginPushNotifications
{ 
    // -------------------------------------------------------------------------------------------- //
    public static void Init()
    {
        ClearBadge();
        ClearLocalPushNotification();

        ANotificationManager.ClearActiveNotifications();
        ANotificationManager.ClearScheduledNotifications();
    }


    // -------------------------------------------------------------------------------------------- //
    public static void AddLocalPushNotication()
    {
        DateTime fullTime= TowerManager.Instance.GetEnergyFullDateTime();

        // A result of DateTime.MinValue skips the energy reminder but not the idle one.
        if(fullTime > DateTime.MinValue)
        {
            // Both times are converted to local time before subtracting. For example, full at
            // 15:30 with now at 15:00 gives 1800 seconds, which is scheduled as 1800; fractional
            // seconds are rounded by Convert.ToInt32.
            TimeSpan v = fullTime.ToLocalTime()- DateTime.Now.ToLocalTime();
            if(v.TotalSeconds> 0)
            {
                ANotificationManager.ScheduleNotificationSecFromNow(Convert.ToInt32(v.TotalSeconds), Localization.instance.Get("IDS_LOCAL_NOTICE_SHIPTOKENFULL"), string.Empty);
            }
        }

        // 172800 seconds is 48 hours. This reminder is added on every call, whether or not the
        // energy reminder was scheduled.
        ANotificationManager.ScheduleNotificationSecFromNow(172800, Localization.instance.Get("IDS_LOCAL_NOTICE_IDLE48HOUR"), string.Empty);
    }
    
    // -------------------------------------------------------------------------------------------- //
    public static void ClearLocalPushNotification()
    {
        PushNotifications.GetInstance().CancelAllLocalNotifications();
    }
    
    // -------------------------------------------------------------------------------------------- //
    public static void ClearBadge()
    {
        PushNotifications.GetInstance().SetBadgeNumber(-1);
    }
}
