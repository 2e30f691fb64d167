/*
 * The build's stamp: application id, version and build tag, as the build system writes them.
 */
namespace Zenmetor.UnityBuildSystem
{
	public static class BuildInfo
	{
		public const string bundleId = "com.zenmetor.ralnofen";
		public const string bundleVersion = "2.0.0";
		public const string buildTag = "200";
	}
}
