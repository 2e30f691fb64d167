using UnityEngine;
using AJavaTools;

#if UNITY_EDITOR
#endif

public  class LocalizationInfo
{
	public LocalizationInfo()
	{
	}
	
	static string APP_GetLanguage()
	{
		return DeviceInfo.GetDeviceLanguage();
	}
#if UNITY_IPHONE && !UNITY_EDITOR
	static string APP_GetCountry()
	{
		return DeviceInfo.GetDeviceCountry();
    }
#elif UNITY_ANDROID && !UNITY_EDITOR
    static string APP_GetCountry()
    {
        return DeviceInfo.GetDeviceCountry();
    }
#else
	static string APP_GetCountry()
	{
        return DeviceInfo.GetDeviceCountry();
	}
#endif

    public static string GetLanguage()
    {
        return APP_GetLanguage();
    }

    public static string GetCountry()
    {
        return APP_GetCountry();
    }
	
}
