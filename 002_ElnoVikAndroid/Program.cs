using System;
using System.IO;
using Xamarin.Forms.Host;
using Xamarin.Forms.Internals;

namespace IxdeVex.Droid
{
	// The console head: stands in for MainActivity. Reads the settings from the environment, then runs the app in the console host.
	public static class Program
	{
		public static void Main(string[] args)
		{
			Configure();
			ConsoleHost.Run(() => new App(), Console.In, Console.Out);
		}

		// The settings, from the environment (README lists them).
		public static void Configure()
		{
			App.ApiUrl = Root(Setting("ELNOVIK_API_URL", "http://127.0.0.1:5080/"));
			App.AuthHash = Setting("ELNOVIK_AUTH_HASH", "dev-auth-hash");
			App.PayStackBaseUrl = Root(Setting("ELNOVIK_PAYSTACK_URL", App.ApiUrl + "paystack/"));
			App.FlutterWaveBaseUrl = Root(Setting("ELNOVIK_FLUTTERWAVE_URL", App.ApiUrl + "flutterwave/"));
			App.SMSBaseUrl = Root(Setting("ELNOVIK_SMS_URL", App.ApiUrl + "sms/"));
			App.PayStackSecretKey = Setting("ELNOVIK_PAYSTACK_SECRET", App.PayStackSecretKey);
			App.PayStackPublicKey = Setting("ELNOVIK_PAYSTACK_PUBLIC", App.PayStackPublicKey);
			App.FlutterWaveSecretKey = Setting("ELNOVIK_FLUTTERWAVE_SECRET", App.FlutterWaveSecretKey);
			App.SMSApi = Setting("ELNOVIK_SMS_API", App.SMSApi);
			App.SMSHeader = Setting("ELNOVIK_SMS_HEADER", App.SMSHeader);
			DeviceHost.DataFolder = Setting("ELNOVIK_DATA", Path.Combine(Directory.GetCurrentDirectory(), "elnovik-data"));
		}

		static string Setting(string name, string fallback)
		{
			var value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static string Root(string url)
		{
			return url.EndsWith("/") ? url : url + "/";
		}
	}
}
