// Stand-in for Plugin.Connectivity: the device's connection is DeviceHost.Online (host commands offline/online).
using System;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms.Internals;

namespace Plugin.Connectivity.Abstractions
{
	public class ConnectivityChangedEventArgs : EventArgs
	{
		public bool IsConnected { get; set; }
	}
}

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
	}

	public class ConnectivityImplementation
	{
		public bool IsConnected => DeviceHost.Online;

		public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
	}
}
