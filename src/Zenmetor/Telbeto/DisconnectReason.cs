/*
 * Enumerates whether a disconnect came from the client, the server or the network.
 */
namespace zenmetor.Telbeto
{
	public enum DisconnectReason {
		ClientInitiated,
		ServerDisconnected,
		NetworkError
	}
}
