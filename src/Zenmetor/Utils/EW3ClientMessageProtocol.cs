/*
 * The game's client message protocol over the custom game server. A reply with no app-level error
 * (NONE) is one the server answered with success.
 */
using zenmetor.Telbeto;

namespace Zenmetor.Utils
{
	public static class EW3ClientMessageProtocol
	{
		public static class CustomGameServerResponseMessage
		{
			public static class AppLevelErrorCode
			{
				public const GluonResponseStatus NONE = GluonResponseStatus.SUCCESS;
			}
		}
	}
}
