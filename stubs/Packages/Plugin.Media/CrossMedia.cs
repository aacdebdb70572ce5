// Stand-in for Plugin.Media: picking a photo asks the user for the path of an image file on this machine (DeviceHost.Ask FilePath).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Media.Abstractions
{
	public enum PhotoSize
	{
		Small,
		Medium,
		Large,
		Full,
		Custom,
		MaxWidthHeight
	}

	public class PickMediaOptions
	{
		public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

		public int CompressionQuality { get; set; } = 100;
	}

	public sealed class MediaFile : IDisposable
	{
		public MediaFile(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public Stream GetStream() => File.OpenRead(Path);

		public void Dispose()
		{
		}
	}
}

namespace Plugin.Media
{
	public static class CrossMedia
	{
		public static MediaImplementation Current { get; } = new MediaImplementation();
	}

	public class MediaImplementation
	{
		public bool IsPickPhotoSupported => true;

		public Task<bool> Initialize() => Task.FromResult(true);

		public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
		{
			var path = await FilePicker.AskPath("Pick a photo", "Path of the photo to pick (empty to cancel)");
			return path == null ? null : new MediaFile(path);
		}
	}
}
