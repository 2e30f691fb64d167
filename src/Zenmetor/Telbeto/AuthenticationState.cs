#pragma warning disable 1591

namespace zenmetor.Telbeto
{
	/// <summary>Indicates the current state of the session.</summary>
	public enum AuthenticationState
	{
		/// <summary>
		/// ALREADY_AUTHENTICATED is a state of its own, kept apart from AUTHENTICATING and ERROR.
		/// </summary>
		AUTHENTICATING,
		ALREADY_AUTHENTICATED,
		ERROR
	}
}
