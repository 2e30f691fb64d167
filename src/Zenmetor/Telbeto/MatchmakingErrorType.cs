/*
 * Matchmaking result codes; NONE and SUCCESS are separate values, zero and one.
 */
namespace zenmetor.Telbeto
{
	public enum MatchmakingErrorType {
		NONE,
		SUCCESS,
		INVALID_TTL,
		ACTIVE_PID_NOT_FOUND,
		INACTIVE_PID_NOT_FOUND
	}
}
