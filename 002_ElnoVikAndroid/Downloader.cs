using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using IxdeVex.interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(IxdeVex.Droid.Downloader))]
namespace IxdeVex.Droid
{
	// Downloads a file from the server into Utils.GetBasePath()/folder/<server file name> on a worker,
	// then raises OnFileDownloaded once on the UI thread.
	public class Downloader : IDownloader
	{
		static readonly HttpClient client = new HttpClient();

		public event EventHandler<DownloadEventArgs> OnFileDownloaded;

		public void DownloadFile(string url, string folder)
		{
			// keep the UI context busy until the result is delivered, as a pending download is on the phone
			var ui = SynchronizationContext.Current;
			ui?.OperationStarted();
			Task.Run(async () =>
			{
				bool saved;
				try
				{
					var uri = new Uri(url);
					var fileName = Path.GetFileName(uri.LocalPath);
					var pathToNewFolder = Path.Combine(Utils.GetBasePath(), folder);
					Directory.CreateDirectory(pathToNewFolder);
					using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
					{
						if (!string.IsNullOrEmpty(App.AuthHash))
							request.Headers.Authorization = new AuthenticationHeaderValue("Basic", App.AuthHash);
						using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
						{
							response.EnsureSuccessStatusCode();
							using (var file = new FileStream(Path.Combine(pathToNewFolder, fileName), FileMode.Create))
							{
								await response.Content.CopyToAsync(file);
							}
						}
					}
					saved = true;
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.Message);
					saved = false;
				}
				Device.BeginInvokeOnMainThread(() =>
				{
					try
					{
						OnFileDownloaded?.Invoke(this, new DownloadEventArgs(saved));
					}
					finally
					{
						ui?.OperationCompleted();
					}
				});
			});
		}
	}
}
