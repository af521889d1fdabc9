/*
 * Receives a download's response body from MoreWebClient and writes it to LocalPath, tracking
 * total bytes, downloaded bytes and a download speed refreshed about every 500 ms. Init must run
 * before RequestStarted, which opens the file. RequestEnded closes the file, and
 * ExceptionReceived, which runs when Exception is set, closes and deletes the partial file.
 */
using System;
using System.IO;
using System.Net;

namespace Ixtarex.Util
{
    public class FileRequestHandler : RequestHandler
    {
        EventHandler downloadStarted;
        EventHandler downloadEnded;

        public string RemotePath { get; private set; }
        public string LocalPath { get; private set; }
        public string RelPath { get; private set; }
        public float DownloadSpeed { get; private set; } // In Kbs
        public long TotalSize { get; private set; }
        public long DownloadedSize { get; private set; }

        DateTime lastTimeUpdatedDlSpeed;
        long downloadedSizeSinceLastTimeUpdate;
        const int UpdateDlSpeedTickMs = 500;

        FileStream outputFileStream;

        public event EventHandler DownloadStarted
        {
            add
            {
                this.downloadStarted += value;
            }

            remove
            {
                this.downloadStarted -= value;
            }
        }

        public event EventHandler DownloadEnded
        {
            add
            {
                this.downloadEnded += value;
            }

            remove
            {
                this.downloadEnded -= value;
            }
        }

        /// <summary>
        /// Creates the local file's directory when it is missing, so the FileStream opened later in
        /// RequestStarted does not fail on a missing folder.
        /// </summary>
        public void Init(string remotePath, string localPath, string relPath)
        {
            this.RemotePath = remotePath;

            FileInfo fi = new FileInfo(localPath);
            if (fi.Directory.Exists == false)
            {
                Directory.CreateDirectory(fi.DirectoryName);
            }

            this.LocalPath = localPath;
            this.RelPath = relPath;
        }

        public void OnDownloadStart()
        {
            this.downloadStarted?.Invoke(this, new EventArgs());
        }

        public void OnDownloadEnd()
        {
            // Copying the delegate first keeps a handler that is removed between the check and the
            // call from leaving a null to invoke.
            var handler = this.downloadEnded;
            if (handler != null)
                handler(this, new EventArgs());
        }

        public override void RequestStarted(HttpWebResponse response)
        {
            base.RequestStarted(response);

            this.lastTimeUpdatedDlSpeed = DateTime.UtcNow;
            // FileMode.Create truncates a file that already exists at LocalPath.
            this.outputFileStream = new FileStream(this.LocalPath, FileMode.Create);
            // ContentLength is -1 when the response gives no length.
            this.TotalSize = response.ContentLength;
        }

        public override void DataReceived(int bytesRead, byte[] data)
        {
            outputFileStream.Write(data, 0, bytesRead);

            this.DownloadedSize += bytesRead;
            this.downloadedSizeSinceLastTimeUpdate += bytesRead;

            var handler = this.downloadStarted;
            if (handler != null)
                handler(this, new EventArgs());

            // Speed is kibibytes per second over the elapsed window: 512000 bytes in 0.5 s gives
            // 512000 >> 10 = 500, then 500 / 0.5 = 1000. The shift drops any remainder below 1024
            // bytes.
            if ((DateTime.UtcNow - lastTimeUpdatedDlSpeed).TotalMilliseconds >= UpdateDlSpeedTickMs)
            {
                this.DownloadSpeed = (float)((downloadedSizeSinceLastTimeUpdate >> 10) / (DateTime.UtcNow - lastTimeUpdatedDlSpeed).TotalSeconds);
                lastTimeUpdatedDlSpeed = DateTime.UtcNow;
                downloadedSizeSinceLastTimeUpdate = 0;
            }
        }

        public override void RequestEnded()
        {
            base.RequestEnded();

            outputFileStream.Close();
        }

        protected override void ExceptionReceived()
        {
            base.ExceptionReceived();

            // The stream may not exist if the failure came before RequestStarted; File.Delete does
            // nothing when the file is missing.
            outputFileStream?.Close();
            File.Delete(this.LocalPath);
        }

        
    }
}
