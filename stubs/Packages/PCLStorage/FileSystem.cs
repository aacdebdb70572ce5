// Stand-in for PCLStorage: local storage is the per-user data folder (DeviceHost.Folder) on this machine.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace PCLStorage
{
	public enum CreationCollisionOption
	{
		GenerateUniqueName = 0,
		ReplaceExisting = 1,
		FailIfExists = 2,
		OpenIfExists = 3
	}

	public interface IFile
	{
		Task WriteAllTextAsync(string contents);
	}

	public interface IFolder
	{
		Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default);
		Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default);
	}

	public interface IFileSystem
	{
		IFolder LocalStorage { get; }
	}

	public static class FileSystem
	{
		public static IFileSystem Current { get; } = new DesktopFileSystem();
	}

	public class DesktopFileSystem : IFileSystem
	{
		public IFolder LocalStorage => new FileSystemFolder(DeviceHost.Folder);
	}

	public class FileSystemFolder : IFolder
	{
		public FileSystemFolder(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default)
		{
			var path = Target(desiredName, option, Directory.Exists);
			if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
				Directory.Delete(path, true);
			Directory.CreateDirectory(path);
			return Task.FromResult<IFolder>(new FileSystemFolder(path));
		}

		public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default)
		{
			var path = Target(desiredName, option, File.Exists);
			if (option != CreationCollisionOption.OpenIfExists || !File.Exists(path))
				File.WriteAllBytes(path, new byte[0]);
			return Task.FromResult<IFile>(new FileSystemFile(path));
		}

		// The path a new item gets under the collision option.
		string Target(string desiredName, CreationCollisionOption option, System.Func<string, bool> exists)
		{
			var path = System.IO.Path.Combine(Path, desiredName);
			if (!exists(path))
				return path;
			if (option == CreationCollisionOption.FailIfExists)
				throw new IOException("Already exists: " + path);
			if (option != CreationCollisionOption.GenerateUniqueName)
				return path;
			var stem = System.IO.Path.GetFileNameWithoutExtension(desiredName);
			var ext = System.IO.Path.GetExtension(desiredName);
			for (var n = 2; ; n++)
			{
				var candidate = System.IO.Path.Combine(Path, stem + " (" + n + ")" + ext);
				if (!exists(candidate))
					return candidate;
			}
		}
	}

	public class FileSystemFile : IFile
	{
		public FileSystemFile(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public Task WriteAllTextAsync(string contents) => File.WriteAllTextAsync(Path, contents);
	}
}
