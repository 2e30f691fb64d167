/*
 * Adds the device model, platform, OS version text and device name to a spy record.
 */
using UnityEngine;
using Zenmetor.UnityBuildSystem;


public class FPSMemSpyDataDeviceInfo : FPSMemSpyDataAbstract
{
    protected override void Fill(FPSMemSpyRecord record)
    {
        record.Add("deviceModel", SystemInfo.deviceModel);
        record.Add("platform", Application.platform);
        record.Add("OSVersion", SystemInfo.operatingSystem);
        record.Add("deviceName", SystemInfo.deviceName);
    }
}
