/*
 * Enumerates client platforms, with UNKNOWN last at value five.
 */
namespace zenmetor.Telbeto
{
	public enum PlatformType { IOS, ANDROID, MAC, PC, WEB, UNKNOWN }
}
