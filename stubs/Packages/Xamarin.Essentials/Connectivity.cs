// Stand-in for Xamarin.Essentials (Connectivity): the device's connection is DeviceHost.Online (host commands offline/online).
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
	public enum NetworkAccess
	{
		Unknown = 0,
		None = 1,
		Local = 2,
		ConstrainedInternet = 3,
		Internet = 4
	}

	public enum ConnectionProfile
	{
		Unknown = 0,
		Bluetooth = 1,
		Cellular = 2,
		Ethernet = 3,
		WiFi = 4
	}

	public static class Connectivity
	{
		public static NetworkAccess NetworkAccess => DeviceHost.Online ? NetworkAccess.Internet : NetworkAccess.None;

		public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
			DeviceHost.Online ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];
	}
}
