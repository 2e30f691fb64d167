/*
 * The success status of a server reply, under the names the game's handlers compare replies with;
 * each is the reply's GluonResponseStatus.SUCCESS.
 */
using zenmetor.Telbeto;

namespace Zenmetor.Utils
{
	public static class Status
	{
		public const GluonResponseStatus SUCCESS = GluonResponseStatus.SUCCESS;
	}

	public static class EGGStatus
	{
		public const GluonResponseStatus kEGGSuccess = GluonResponseStatus.SUCCESS;
	}

	public static class ResponseStatusCode
	{
		public const GluonResponseStatus OK = GluonResponseStatus.SUCCESS;
	}

	public static class TelbetoStatus
	{
		public const GluonResponseStatus success = GluonResponseStatus.SUCCESS;
	}

	public static class MessageStatus
	{
		public const GluonResponseStatus kSuccess = GluonResponseStatus.SUCCESS;
	}
}
