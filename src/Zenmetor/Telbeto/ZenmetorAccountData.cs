using System;

#pragma warning disable 1591

#if (UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_ANDROID || UNITY_IPHONE)
using System.Diagnostics.CodeAnalysis;
#endif

namespace zenmetor.Telbeto
{
	/// <summary>Indicates the login type to use when authenticating to Gluon.</summary>
	public enum LoginType
	{
		DEVICE, 
		FACEBOOK,
		EMAIL,
		NONE
	}

	/// <summary>Indicates the current state of the authentication process.</summary>
	public enum LoginState
	{
		LOGIN_IN_PROGRESS,
		ALREADY_LOGGED_IN,
		ERROR
	}

#if (UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_ANDROID || UNITY_IPHONE)
	[SuppressMessage("Microsoft.Naming", "CA1717: Only FlagsAttribute enums should have plural names")]
#endif
	public enum PlayerCredentialType {
		LOCAL,
		EMAIL,
		TWITTER,
		FACEBOOK,
		NICKNAME
	}
}
