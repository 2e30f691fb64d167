global using TelbetoFactory = zenmetor.Telbeto.GluonFactory;
using System;
#pragma warning disable 1591

#if (UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_ANDROID || UNITY_IPHONE)
using System.Diagnostics.CodeAnalysis;
#endif

namespace zenmetor.Telbeto
{
	public interface GluonFactory
	{
		Telbeto Telbeto { get; }
	}

	public interface FacebookWrapper
	{
		void Login(System.Action<bool> onFacebookLoggedIn);
		void Logout();
		string auth { get; }
		string id { get; }
		string name { get; }
		FacebookStatus status { get; }
	}


#if (UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_ANDROID || UNITY_IPHONE)
	[SuppressMessage("Microsoft.Naming", "CA1714: Prefix Enums with Type Name")]
#endif
	public enum FacebookStatus {
		ERROR,
		NOT_STARTED,
		LOGGING_IN,
		COMPLETE
	}
}
