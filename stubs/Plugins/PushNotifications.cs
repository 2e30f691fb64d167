// Stands in for the maker's push notification plug-in (local notifications and the app icon badge).
namespace Zenmetor.PushNotifications
{
	public class PushNotifications
	{
		static PushNotifications instance;
		int badgeNumber;

		public static PushNotifications GetInstance()
		{
			if (instance == null)
				instance = new PushNotifications();
			return instance;
		}

		public void CancelAllLocalNotifications()
		{
			Zenmetor.Plugins.ANotificationManager.ANotificationManager.ClearScheduledNotifications();
		}

		/// <summary>A negative number clears the badge.</summary>
		public void SetBadgeNumber(int number)
		{
			badgeNumber = number < 0 ? 0 : number;
		}
	}
}
