/*
 * Queues file downloads and meters them from the calling thread. StartDownload only creates and
 * queues a ThreadDownloader. Each call to Update starts queued downloads up to the limit, passes
 * finished ones to their callbacks and the listeners and clears them, then sums the bytes of those
 * still running. Read buffers are pooled in a locked static stack. Nothing starts until Update is
 * called.
 */
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GameUpdate
{
    /// <summary>
    /// The updater's downloader: each StartDownload queues a ThreadDownloader saving to
    /// PersistentDataPath + saveDirectory + file; Update runs at most MAX_DOWNLOAD_COUNT at once,
    /// reports each finished file to its own callback and to the listeners, and reports the bytes
    /// of the running ones every frame.
    /// </summary>
    public class ResourceDownloadManagerImpl : Singleton<ResourceDownloadManagerImpl>, IResourceDownloadManager
    {
        /// <summary>
        /// Example: five queued files run two at a time, and a third starts in the first Update
        /// after one of the two is seen as finished.
        /// </summary>
        const int MAX_DOWNLOAD_COUNT = 2;
        const int READ_BUFFER_SIZE = 64 * 1024;

        /// <summary>
        /// Matches any string that starts with https, case-sensitively.
        /// </summary>
        public static Regex httpsReg = new Regex(@"^https.*");

        // Downloads take and return their buffers on their own threads.
        static readonly Stack<byte[]> _readBuffers = new Stack<byte[]>();

        /// <summary>
        /// FIFO queue: StartDownload appends to it and Update takes from index 0.
        /// </summary>
        readonly List<ThreadDownloader> _waiting = new List<ThreadDownloader>();
        /// <summary>
        /// Downloads that have started but that Update has not yet seen finish; only Update adds to
        /// this list, and never beyond MAX_DOWNLOAD_COUNT.
        /// </summary>
        readonly List<ThreadDownloader> _running = new List<ThreadDownloader>();

        /// <summary>
        /// For every finished download, listeners get its file, bytes read, success flag and error
        /// message, after its own callback has run.
        /// </summary>
        event Callback<string, long, bool, string> _finishEvent;
        /// <summary>
        /// Called with the running count and the bytes read across the running downloads.
        /// </summary>
        event Callback<int, long> _tickEvent;

        bool _allowDownloadFromWWAN = true;

        public bool AllowDownloadFromWWAN
        {
            get { return _allowDownloadFromWWAN; }
            set { _allowDownloadFromWWAN = value; }
        }

        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a server certificate only when the SSL policy reports no errors at all.
            return errors == SslPolicyErrors.None;
        }

        public static byte[] AcquireReadBuffer()
        {
            lock (_readBuffers)
            {
                // Reuses a pooled buffer when there is one, otherwise allocates a new
                // READ_BUFFER_SIZE array; the pool grows only through ReleaseReadBuffer.
                return _readBuffers.Count > 0 ? _readBuffers.Pop() : new byte[READ_BUFFER_SIZE];
            }
        }

        public static void ReleaseReadBuffer(byte[] buffer)
        {
            // A null buffer is ignored, so it never enters the pool.
            if (buffer == null)
            {
                return;
            }
            lock (_readBuffers)
            {
                _readBuffers.Push(buffer);
            }
        }

        public UnityEngine.NetworkReachability GetCurReachabilityStatus()
        {
            return Application.internetReachability;
        }

        /// <summary>
        /// The download does not begin here; it waits in _waiting until Update has a free slot for
        /// it.
        /// </summary>
        public void StartDownload(string file, string url, string saveDirectory, Callback<bool, string> finishAction = null, string postContent = "")
        {
            ThreadDownloader downloader = new ThreadDownloader();
            downloader.Init(file, url, SavePath(saveDirectory, file), finishAction, postContent);
            _waiting.Add(downloader);
        }

        /// <summary>
        /// Resumes into file + ".tmp" and checks the size, and the CRC when one is given.
        /// </summary>
        public void StartDownload(string file, string url, string saveDirectory, long size, string crc = "", Callback<bool, string> finishAction = null, string postContent = "")
        {
            ThreadDownloader downloader = new ThreadDownloader();
            downloader.Init(file, url, SavePath(saveDirectory, file), size, crc, finishAction, postContent);
            _waiting.Add(downloader);
        }

        public void AddAllResourceProgressListen(Callback<string, long, bool, string> finishAction, Callback<int, long> tickAction)
        {
            _finishEvent += finishAction;
            _tickEvent += tickAction;
        }

        public void RemoveAllResourceProgressListen(Callback<string, long, bool, string> finishAction, Callback<int, long> tickAction)
        {
            _finishEvent -= finishAction;
            _tickEvent -= tickAction;
        }

        static string SavePath(string saveDirectory, string file)
        {
            // Plain concatenation, so saveDirectory must carry its own separators: "res/" and
            // "a.bundle" give PersistentDataPath + "res/a.bundle".
            return FileUtil.PersistentDataPath + saveDirectory + file;
        }

        void Update()
        {
            // Free slots are filled first, so a download queued before this frame can start and be
            // counted in the same Update.
            while (_running.Count < MAX_DOWNLOAD_COUNT && _waiting.Count > 0)
            {
                ThreadDownloader downloader = _waiting[0];
                _waiting.RemoveAt(0);
                _running.Add(downloader);
                downloader.Start();
            }

            if (_running.Count == 0)
            {
                return;
            }

            long bytesRead = 0;
            // i advances only past unfinished entries, because RemoveAt shifts the next entry into
            // slot i.
            for (int i = 0; i < _running.Count; )
            {
                ThreadDownloader downloader = _running[i];
                if (downloader.State != DownloadState.Finished)
                {
                    // Only downloads still running add to the tick total; a finished download's
                    // bytes go to the finish listeners instead.
                    bytesRead += downloader.BytesRead;
                    i++;
                    continue;
                }

                _running.RemoveAt(i);
                // For each finished file the order is its own callback, then the shared listeners,
                // then Clear, so both see its data before it is cleared.
                downloader.FinishCallback();
                if (_finishEvent != null)
                {
                    _finishEvent(downloader.File, downloader.BytesRead, downloader.IsSuccess, downloader.ErrorMsg);
                }
                downloader.Clear();
            }

            if (_tickEvent != null)
            {
                // Not raised on frames with nothing running, because of the earlier return; the
                // frame on which the last download finishes reports 0 running and 0 bytes.
                _tickEvent(_running.Count, bytesRead);
            }
        }
    }
}
