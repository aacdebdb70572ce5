using System.IO;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Dependency(typeof(IxdeVex.Droid.SQLiteDb))]
namespace IxdeVex.Droid
{
	// The app's local database: one file ElnoVik.db3 in the device's data folder, one shared connection.
	public class SQLiteDb : ISQLiteDb
	{
		static SQLiteAsyncConnection connection;
		static string connectionPath;

		public SQLiteAsyncConnection GetConnection()
		{
			var folder = DeviceHost.DataFolder ?? Path.Combine(Directory.GetCurrentDirectory(), "elnovik-data");
			Directory.CreateDirectory(folder);
			var path = Path.Combine(folder, "ElnoVik.db3");
			lock (typeof(SQLiteDb))
			{
				if (connection == null || connectionPath != path)
				{
					connection = new SQLiteAsyncConnection(path);
					connectionPath = path;
				}
				return connection;
			}
		}
	}
}
