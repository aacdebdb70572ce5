// Stand-in for Xamarin.Essentials (Share, Launcher, PhoneDialer, Browser, DeviceDisplay): each opening prints one line (DeviceHost.Notice).
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
	public class ShareTextRequest
	{
		public string Title { get; set; }

		public string Text { get; set; }

		public string Uri { get; set; }
	}

	public static class Share
	{
		public static Task RequestAsync(ShareTextRequest request)
		{
			DeviceHost.Notice("Share \"" + request.Title + "\": " + string.Join(" ", request.Text, request.Uri).Trim());
			return Task.CompletedTask;
		}
	}

	public static class Launcher
	{
		public static Task OpenAsync(string uri)
		{
			DeviceHost.Notice("Launcher opens " + uri);
			return Task.CompletedTask;
		}
	}

	public static class PhoneDialer
	{
		public static void Open(string number)
		{
			DeviceHost.Notice("Phone dialer: " + number);
		}
	}

	public enum BrowserLaunchMode
	{
		SystemPreferred = 0,
		External = 1
	}

	public static class Browser
	{
		public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
		{
			DeviceHost.Notice("Browser opens " + uri);
			return Task.CompletedTask;
		}
	}

	public static class DeviceDisplay
	{
		public static bool KeepScreenOn { get; set; }
	}
}
