/*
 * Contract pairing a call that downloads from a URL into a folder with an event that delivers
 * DownloadEventArgs to listeners.
 */
using System;

namespace IxdeVex.interfaces
{
    public interface IDownloader
    {

        void DownloadFile(string url, string folder);
        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
