/*
 * Enumerates the states of a request to join a group, including an error state.
 */
namespace zenmetor.Telbeto
{
	public enum JoinGroupRequestStatus { PENDING, ACCEPTED, REJECTED, ERROR }

}
