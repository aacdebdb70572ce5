// Stand-in for Plugin.DeviceInfo: the device id is the stand-in device's stable id (DeviceHost.DeviceId).
using Xamarin.Forms.Internals;

namespace Plugin.DeviceInfo
{
	public static class CrossDeviceInfo
	{
		public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
	}

	public class DeviceInfoImplementation
	{
		public string Id => DeviceHost.DeviceId;
	}
}
