using System;
#if (UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_ANDROID || UNITY_IPHONE)
using System.Diagnostics.CodeAnalysis;
#endif
namespace HTTP {
#if (UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_ANDROID || UNITY_IPHONE)
	[SuppressMessage("Microsoft.Naming", "CA1714: Prefix Enums with Type Name")]
#endif
	public enum RequestState { Waiting, Reading, Done };
}
