/*
 * Enums for error handling actions and player-versus-group entity kinds.
 */
#pragma warning disable 1591
namespace zenmetor.Telbeto
{
	public enum ErrorAction {
		DISCARD,
		HOLD_AND_RESEND,
		FIX_AND_RESEND
	}
	
	public enum EntityType {
		PLAYER,
		GROUP
	}
}
