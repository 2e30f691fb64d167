/*
 * Holds protocol and SDK version constants, per-environment edge and load-balancer addresses, and
 * two static fields for the selected addresses.
 */
namespace zenmetor.Telbeto
{
	/// <summary>Holds the connection settings of the SDK.</summary>
	public static class Config
	{
		/// <summary>
		/// As consts, these are compiled into callers, which need rebuilding when the values
		/// change.
		/// </summary>
		public const int protocolVersion = 1;
		public const string clientSdkVersion = "2.1.7";

		public const string edgeUriStage1 = "stage1-edge.example:4024";
		public const string edgeUriStage2 = "stage2-edge.example:4024";
		public const string edgeUriPreProd = "203.0.113.10:4024";
		public const string edgeUriProd = "prod-edge.example:4024";

		public const string edgeDistribtorUriLocal = "lb.local.sdk.example:8015/edgeServer";
		public const string edgeDistribtorUriStage1 = "lb.stage1.sdk.example:8015/edgeServer";
		public const string edgeDistribtorUriStage2 = "lb.stage2.sdk.example:8015/edgeServer";
		public const string edgeDistribtorUriPreProd = "preprod-lb.sdk.example:8015/edgeServer";
		/// <summary>
		/// These entries hold only a host prefix, with no port or path, unlike those above.
		/// </summary>
		public const string edgeDistribtorUriDev = "lb.dev";
		public const string edgeDistribtorUriTest = "lb.test";
		public const string edgeDistribtorUriLoad = "lb.load";
		public const string edgeDistribtorUriCert = "lb.cert";
		public const string edgeDistribtorUriSub = "lb.sub";
		public const string edgeDistribtorUriProd = "lb.prod";
		public const string edgeDistribtorUriCommon = ".sdk.example:8015/edgeServer";

		/// <summary>
		/// Non-const and unset here, so they stay null until assigned at runtime.
		/// </summary>
		public static string edgeUri;
		public static string edgeDistribtorUri;
	}
}
