// Stand-in for Plugin.XamarinFileEncryptorDecryptor: the device's folders, kept inside the per-user data folder and made on demand.
using System.IO;
using Xamarin.Forms.Internals;

namespace Plugin.XamarinFileEncryptorDecryptor
{
	public static class XamEncDec
	{
		public static string GetLocalPath() => Folder("local");

		public static string GetDocumentsPath() => Folder("documents");

		internal static string Folder(string name)
		{
			var path = Path.Combine(DeviceHost.Folder, name);
			Directory.CreateDirectory(path);
			return path;
		}
	}

	public static class CrossXamarinFileEncryptorDecryptor
	{
		public static XamarinFileEncryptorDecryptorImplementation Current { get; } = new XamarinFileEncryptorDecryptorImplementation();
	}

	public class XamarinFileEncryptorDecryptorImplementation
	{
		public string GetAndroidExternalStoragePath() => XamEncDec.Folder("external");
	}
}
