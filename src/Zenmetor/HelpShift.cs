/*
 * The game's front to customer support (Helpshift through the customer support plug-in).
 */
using Zenmetor.Plugins.ACustomerSupport;

namespace Zenmetor
{
	public static class HelpShift
	{
		/// <summary>Unread replies from support.</summary>
		public static int NotificationCount
		{
			get { return CustomerSupport.NotificationCount; }
		}

		public static void Init(string apiKey, string domain, string appId)
		{
			CustomerSupport.Init();
		}

		public static void SetUserIdentifier(string id)
		{
			CustomerSupport.SetUserId(id);
		}
	}
}
