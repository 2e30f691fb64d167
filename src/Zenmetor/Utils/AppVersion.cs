/*
 * The running application's version and build tag, from the build stamp.
 */
using Zenmetor.UnityBuildSystem;

namespace Zenmetor.Utils
{
	public static class AppVersion
	{
		public static string GetCurrentVersionString()
		{
			return BuildInfo.bundleVersion;
		}

		public static string GetCurrentBuildString()
		{
			return BuildInfo.buildTag;
		}
	}
}
