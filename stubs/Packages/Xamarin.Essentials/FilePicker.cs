// Stand-in for Xamarin.Essentials (FilePicker): the user types the path of a file on this machine (DeviceHost.Ask FilePath).
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
	public class PickOptions
	{
		public string PickerTitle { get; set; }
	}

	public class FileResult
	{
		public FileResult(string fullPath)
		{
			FullPath = fullPath;
			FileName = Path.GetFileName(fullPath);
		}

		public string FullPath { get; }

		public string FileName { get; set; }

		public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
	}

	public static class FilePicker
	{
		public static async Task<FileResult> PickAsync(PickOptions options = null)
		{
			var path = await AskPath(options?.PickerTitle ?? "Pick a file", "Path of the file to pick (empty to cancel)");
			return path == null ? null : new FileResult(path);
		}

		// Asks the user for a path; null when cancelled or when no such file exists.
		internal static async Task<string> AskPath(string title, string message)
		{
			var answer = await DeviceHost.Ask(new HostPrompt { Kind = PromptKind.FilePath, Title = title, Message = message });
			var path = answer?.Trim().Trim('"', '\'');
			if (string.IsNullOrEmpty(path))
				return null;
			path = Path.GetFullPath(path);
			if (!File.Exists(path))
			{
				DeviceHost.Notice("File picker: no such file: " + path);
				return null;
			}
			return path;
		}
	}
}
