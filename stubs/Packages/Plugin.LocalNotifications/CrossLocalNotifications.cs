// Stand-in for Plugin.LocalNotifications: a notification prints one line (DeviceHost.Notice).
using Xamarin.Forms.Internals;

namespace Plugin.LocalNotifications
{
	public static class CrossLocalNotifications
	{
		public static LocalNotificationsImplementation Current { get; } = new LocalNotificationsImplementation();
	}

	public class LocalNotificationsImplementation
	{
		public void Show(string title, string body, int id = 0)
		{
			DeviceHost.Notice("Notification: " + title + ": " + body);
		}
	}
}
