// Stand-in for Xamarin.Essentials (Permissions): the stand-in device grants every permission the app asks for.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
	public enum PermissionStatus
	{
		Unknown = 0,
		Denied = 1,
		Disabled = 2,
		Granted = 3,
		Restricted = 4
	}

	public static class Permissions
	{
		public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
			=> new TPermission().CheckStatusAsync();

		public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
			=> new TPermission().RequestAsync();

		public abstract class BasePermission
		{
			public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

			public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
		}

		public class StorageWrite : BasePermission
		{
		}

		public class StorageRead : BasePermission
		{
		}

		public class Camera : BasePermission
		{
		}
	}
}
