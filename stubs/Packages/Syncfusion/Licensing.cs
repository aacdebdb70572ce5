// Stand-in for Syncfusion.Licensing: accepts no key; the first Syncfusion control created shows the licence notice once, like an unlicensed build.
using System.Threading;
using Xamarin.Forms.Internals;

namespace Syncfusion.Licensing
{
	public static class SyncfusionLicenseProvider
	{
		static int noticeShown;

		public static void RegisterLicense(string licenseKey)
		{
		}

		// Called by every Syncfusion control's constructor; prints the notice the first time only, without blocking.
		internal static void ControlCreated()
		{
			if (Interlocked.Exchange(ref noticeShown, 1) == 0)
				DeviceHost.Notice("Syncfusion: this application was built using a trial version of Syncfusion Essential Studio. "
					+ "Please include a valid license to permanently remove this license validation message.");
		}
	}
}
