/*
 * Queues files for HTTP download and runs at most two at a time using HttpWebRequest async
 * callbacks on thread-pool threads. Each file is written under the persistent data path. A
 * repeating timer calls Tick on the main thread, and Tick starts waiting requests, collects
 * finished ones, and raises DownloadTickEvent and DownloadFinishEvent. The first
 * _curDownloadingCount entries of _downloadRequestList are started requests and the rest are
 * waiting. Requests and 64 KB read buffers are pooled and reused. While requests exist, network
 * status is polled every 0.25 s, and a change to an unreachable state drops the waiting requests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public class ResourceDownloadManager : Singleton<ResourceDownloadManager>
{
    /// <summary>
    /// Timer period in seconds for Tick.
    /// </summary>
    const float DOWNLOAD_UPDATE_INTERVAL = 0.05f;
    const float UPDATE_REACHABILITY_INTERVAL = 0.25f;
    /// <summary>
    /// Each started request holds one buffer of this size for its whole download.
    /// </summary>
    const int DEFAULT_BUFFER_SIZE = 64 * 1024;
    /// <summary>
    /// Caps how many requests ProcessDownloadList starts at once; Awake preallocates the same
    /// number of read buffers.
    /// </summary>
    const int MAX_DOWNLOAD_THREADS_COUNT = 2;

    /// <summary>
    /// Split point in _downloadRequestList: indices below it are started, indices from it onward
    /// are still waiting.
    /// </summary>
    int _curDownloadingCount = 0;
    /// <summary>
    /// Starts as NotReachable and is changed only through the CurNetworkStatus setter from Tick.
    /// </summary>
    NetworkReachability.NetworkStatus _curNetworkStatus = NetworkReachability.NetworkStatus.NotReachable;
    
    TimerEvent _timer;
    float _lastUpdateReachabilityTime = 0f;
    /// <summary>
    /// Arguments are file, bytes read and success; raised from Tick on the main thread, or with 0
    /// bytes and false when a waiting request is dropped.
    /// </summary>
    public event Callback<string, long, bool> DownloadFinishEvent;
    /// <summary>
    /// Arguments are the number of requests still running and the sum of their bytes read so far.
    /// </summary>
    public event Callback<int, long> DownloadTickEvent;

    /// <summary>
    /// Releasing a request calls its Clear, which hands its read buffer back to this manager.
    /// </summary>
    ObjectPool<DownloadRequest> _downloadRequestPool = new ObjectPool<DownloadRequest>(null, l =>
    {
        l.Clear();
    });
    List<byte[]> _readBuffers = new List<byte[]>(MAX_DOWNLOAD_THREADS_COUNT);
    List<DownloadRequest> _downloadRequestList = new List<DownloadRequest>();
    /// <summary>
    /// Maps file to the outcome of its last finished download; a key is present only after the
    /// request ended, whether it succeeded or failed.
    /// </summary>
    Dictionary<string, bool> _finishedRequest = new Dictionary<string, bool>();

    bool _allowDowloadFromWWAN = true;

    public bool IsNetworkReachable
    {
        get
        {
            // Wi-Fi always counts as reachable, and mobile data counts only while WWAN downloads
            // are allowed. For example, WWAN with the flag false gives false.
            return (_allowDowloadFromWWAN && _curNetworkStatus == NetworkReachability.NetworkStatus.ReachableViaWWAN)
                || _curNetworkStatus == NetworkReachability.NetworkStatus.ReachableViaWiFi;
        }
    }

    public string downloadURL = string.Empty;

    public string DownloadURL
    {
        get { return downloadURL; }
        set { downloadURL = value; }
    }
	
	/// <summary>
	/// Also true for failed downloads; StartDownload removes the entry when the same file is
	/// requested again.
	/// </summary>
	public bool IsFinishDownload(string file)
	{
		return _finishedRequest.ContainsKey(file);
	}
	
	public bool IsDownloadSuccess(string file)
	{
		bool isSuccess = false;
		// TryGetValue leaves isSuccess false for an unknown file, so "never finished" and "failed"
		// both return false.
		_finishedRequest.TryGetValue(file, out isSuccess);
		return isSuccess;
	}

    public bool AllowDowloadFromWWAN
    {
        get
        {
            return _allowDowloadFromWWAN;
        }

        set
        {
            // Changing the flag does not itself drop waiting requests; that happens only when
            // CurNetworkStatus later changes to a state IsNetworkReachable rejects.
            if (_allowDowloadFromWWAN == value)
                return;

            _allowDowloadFromWWAN = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Two buffers, one for each download slot allowed by MAX_DOWNLOAD_THREADS_COUNT.
        AddReadBuffer();
        AddReadBuffer();

        NetworkReachability.StartReachabilityNotifier();
        // The handle is kept so OnDestroy can cancel the repeating Tick callback.
        _timer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, DOWNLOAD_UPDATE_INTERVAL, TimeType.Unscaled);
    }

    protected override void OnDestroy()
    {
        NetworkReachability.StopReachabilityNotifier();
        _timer.Cancel();

        base.OnDestroy();
    }

    public NetworkReachability.NetworkStatus CurNetworkStatus
    {
        // The getter queries Java each time instead of returning _curNetworkStatus; only Tick
        // writes the cached value through the private setter.
        get
        {
            return NetworkReachability.GetCurReachabilityStatus();
        }

        private set
        {
            // Acts only on a change. Losing reachability removes waiting requests, but requests
            // already started keep running.
            if (_curNetworkStatus != value)
            {
                _curNetworkStatus = value;

                if (Global.LOG)
                    UnityEngine.Debug.Log(string.Format("curNetworkStatus changed:{0}", _curNetworkStatus));

                if (!IsNetworkReachable)
                    ClearDownloadRequestList();
            }
        }
    }

    void Tick()
    {
        // With nothing queued, polling stops, so the cached status can be stale when the next
        // request arrives.
        if (_downloadRequestList.Count == 0)
            return;

        float curTime = Time.realtimeSinceStartup;
        if (curTime - _lastUpdateReachabilityTime > UPDATE_REACHABILITY_INTERVAL)
        {
            _lastUpdateReachabilityTime = curTime;
            // Status is refreshed at most once per UPDATE_REACHABILITY_INTERVAL.
            // ProcessDownloadList below runs on every tick whatever the status.
            CurNetworkStatus = NetworkReachability.GetCurReachabilityStatus();
        }

        ProcessDownloadList();
    }

    /// <summary>
    /// Accepts a server certificate only when there were no SSL policy errors; BeginDownload
    /// installs it process-wide on ServicePointManager for https URLs.
    /// </summary>
    public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    void AddReadBuffer()
    {
        _readBuffers.Add(new byte[DEFAULT_BUFFER_SIZE]);
    }

    /// <summary>
    /// Hands out the most recently returned buffer and creates a new one when none are free, so it
    /// never returns null.
    /// </summary>
    public byte[] AcquireReadBuffer()
    {
        if (_readBuffers.Count == 0)
        {
            AddReadBuffer();
        }

        int bufferIndex = _readBuffers.Count - 1;
        byte[] buffer = _readBuffers[bufferIndex];
        _readBuffers.RemoveAt(bufferIndex);

        return buffer;
    }

    public void ReleaseReadBuffer(byte[] buffer)
    {
        // Requests released before they ever started reach here with a null buffer from Clear and
        // only log a warning.
        if (buffer == null)
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Invalid buffer!");
            return;
        }

        _readBuffers.Add(buffer);
    }

    void ProcessDownloadList()
    {
        // Starts waiting requests until the cap is filled. With 1 running and 5 queued, endIndex
        // is 2, so only index 1 starts and the count becomes 2.
        int endIndex = Mathf.Min(MAX_DOWNLOAD_THREADS_COUNT, _downloadRequestList.Count);
        for (int i = _curDownloadingCount; i < endIndex; ++i)
        {
            _downloadRequestList[i].BeginDownload();
            ++_curDownloadingCount;
        }

        long bytesReadSum = 0;
        // i advances only when nothing was removed, because RemoveAt shifts the next request into
        // slot i.
        for (int i = 0; i < _curDownloadingCount; )
        {
            DownloadRequest request = _downloadRequestList[i];

            // A request whose BeginDownload failed or timed out is already marked not downloading,
            // so it is reported here as finished with IsSuccess false.
            if (!request.IsDownloading)
            {
                // StartDownload keeps each file in the list at most once and removes any earlier
                // result, so this key is not present yet.
                _finishedRequest.Add(request.File, request.IsSuccess);

                if (DownloadFinishEvent != null)
                    DownloadFinishEvent(request.File, request.BytesRead, request.IsSuccess);

                _curDownloadingCount--;
                _downloadRequestList.RemoveAt(i);
                // The pool clears the request, which returns its read buffer for the next started
                // request.
                _downloadRequestPool.Release(request);
            }
            else
            {
                // Only still-running requests add to the tick total; finished ones report their
                // bytes through DownloadFinishEvent instead.
                bytesReadSum += request.BytesRead;
                ++i;
            }
        }

        if (DownloadTickEvent != null)
            DownloadTickEvent(_curDownloadingCount, bytesReadSum);
    }

    /// <summary>
    /// Drops only waiting requests (index ≥ _curDownloadingCount). They get a failure event but no
    /// _finishedRequest entry, so IsFinishDownload stays false for them.
    /// </summary>
    void ClearDownloadRequestList()
    {
        int count = _downloadRequestList.Count;

        for (int i = _curDownloadingCount; i < count; ++i)
        {
            DownloadRequest request = _downloadRequestList[i];

            if (DownloadFinishEvent != null)
                DownloadFinishEvent(request.File, 0, false);

            _downloadRequestPool.Release(request);
        }

        _downloadRequestList.RemoveRange(_curDownloadingCount, count - _curDownloadingCount);

        if (Global.LOG)
            UnityEngine.Debug.Log("Remove all waiting download file");
    }

    /// <summary>
    /// Always returns true. A file already queued or running is not added twice, and a finished
    /// file is queued again. An empty url falls back to DownloadURL, size 0 skips the length check,
    /// and non-empty postContent makes the request a POST.
    /// </summary>
    public bool StartDownload(string file, long size = 0, string url = "", string postContent = "")
    {
        if (FindInDownLoadList(file) != -1)
            return true;

        if (_finishedRequest.ContainsKey(file))
        {
            if (Global.LOG)
                UnityEngine.Debug.Log(string.Format("Re download file: {0}.", file));

            _finishedRequest.Remove(file);
        }

        var request = _downloadRequestPool.Get();
        request.Init(url != string.Empty ? url : DownloadURL, file, postContent, size);
        _downloadRequestList.Add(request);

        return true;
    }

    /// <summary>
    /// Linear search by file name; returns the list index or -1.
    /// </summary>
    public int FindInDownLoadList(string file)
    {
        int count = _downloadRequestList.Count;
        for (int i = 0; i < count; ++i)
        {
            if (_downloadRequestList[i].File == file)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// path is appended to PersistentDataPath with no separator added, so one of them must supply
    /// it. Missing directories are created, FileMode.Create truncates an existing file, and null is
    /// returned when opening fails.
    /// </summary>
    public static System.IO.Stream OpenFile(string path)
    {
        StringBuilder filePath = new StringBuilder();
        string basePath = ResourceManager.PersistentDataPath;
        filePath.Append(basePath).Append(path);
        string strFilePath = filePath.ToString();

        string directoryPath = Path.GetDirectoryName(strFilePath);
        if (!System.IO.Directory.Exists(directoryPath))
        {
            System.IO.Directory.CreateDirectory(directoryPath);
        }

        System.IO.Stream stream = null;
        try
        {
            stream = new FileStream(strFilePath, FileMode.Create, FileAccess.Write);
        }
        catch (Exception e)
        {
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning(string.Format("Failed to open file {0}, error {1}!", path, e.Message));
        }

        return stream;
    }

    /// <summary>
    /// Matches any URL starting with "https". Match(...).ToString() is empty when there is no
    /// match, which BeginDownload uses as the test.
    /// </summary>
    public Regex httpsReg = new Regex(@"^https.*");
    public class DownloadRequest
    {
        /// <summary>
        /// Milliseconds; used for every wait on a request stream, response and read.
        /// </summary>
        const uint MAX_WAIT_TIME = 10000;

        string _url = string.Empty;
        string _file = string.Empty;
        string _postContent = string.Empty;

        long _expectedSize = 0;
        /// <summary>
        /// Stored as int so Interlocked.Exchange can publish it from thread-pool callbacks to the
        /// main thread that polls IsDownloading.
        /// </summary>
        int _isDownloading = 0;
        bool _isSuccess = false;

        public string URL { get { return _url; } }
        public string File { get { return _file; } }

        byte[] _content = null;
        byte[] _readBuffer = null;
        HttpWebRequest _webRequest = null;
        HttpWebResponse _webResponse = null;

        long _totalBytes = 0;
        long _bytesRead = 0;
        Stream _responseStream = null;
        Stream _destStream = null;
		

        public bool IsDownloading
        {
            get
            {
                return _isDownloading == 1;
            }

            private set
            {
                Interlocked.Exchange(ref _isDownloading, value ? 1 : 0);
            }
        }

        public long BytesRead { get { return _bytesRead; } }
        public long TotalBytes { get { return _totalBytes; } }

        public bool IsSuccess
        {
            get
            {
                return _isSuccess;
            }
        }

        public byte[] ReadBuffer
        {
            get { return _readBuffer; }
        }

        /// <summary>
        /// Sets only the inputs; the remaining state is expected to have been reset by Clear when
        /// the pool released the request.
        /// </summary>
        public void Init(string url, string file, string postContent = "", long expectedSize = 0)
        {
            _url = url;
            _file = file;
            _postContent = postContent;
            _expectedSize = expectedSize;
        }

        /// <summary>
        /// Called by the pool on release, on the main thread, after the request is no longer
        /// downloading; it does not close any stream.
        /// </summary>
        public void Clear()
        {
            Singleton<ResourceDownloadManager>.Instance.ReleaseReadBuffer(_readBuffer);

            _file = string.Empty;
            _url = string.Empty;
            _postContent = string.Empty;
            _expectedSize = 0;
            _isDownloading = 0;
            _isSuccess = false;

            _content = null;
            _readBuffer = null;
            _webRequest = null;
            _webResponse = null;

            _totalBytes = 0;
            _bytesRead = 0;
            _responseStream = null;
            _destStream = null;
        }

        public void BeginDownload()
        {
            if (_isSuccess)
            {
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarning("Is already download, ignore request.");
                return;
            }

            if (IsDownloading)
            {
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarning("Is downloading, ignore request.");
                return;
            }

            // Marked as downloading before any async work so ProcessDownloadList does not treat it
            // as finished. The catch blocks reset the flag, so a failed start is reported on the
            // next tick.
            IsDownloading = true;
            _isSuccess = false;
            _readBuffer = Singleton<ResourceDownloadManager>.Instance.AcquireReadBuffer();

            try
            {
                StringBuilder filePath = new StringBuilder();
                string urlStr = filePath.Append(_url).Append(_file).ToString();
                string httpsResult = Singleton<ResourceDownloadManager>.Instance.httpsReg.Match(urlStr).ToString();
                if (!string.IsNullOrEmpty(httpsResult))
                {
                    // Sets a process-wide callback, so it applies to every HttpWebRequest in the
                    // app from here on.
                    ServicePointManager.ServerCertificateValidationCallback = ResourceDownloadManager.CheckValidationResult;
                }

                _webRequest = WebRequest.Create(urlStr) as HttpWebRequest;
                _webRequest.ProtocolVersion = HttpVersion.Version11;

                if (!string.IsNullOrEmpty(_postContent))
                {
                    _webRequest.Method = "POST";
                    _webRequest.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                    _content = Encoding.UTF8.GetBytes(_postContent);
                    _webRequest.ContentLength = _content.Length;
                    // The POST body is written in BeginGetRequestStreamCallBack, which then
                    // requests the response itself.
                    var result = _webRequest.BeginGetRequestStream(BeginGetRequestStreamCallBack, null);
                    // If the wait handle is not signaled within MAX_WAIT_TIME,
                    // BeginGetResponseTimeout aborts the request; the registration fires only
                    // once.
                    ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, BeginGetResponseTimeout, _webRequest, MAX_WAIT_TIME, true);
                }
                else
                {
                    var result = _webRequest.BeginGetResponse(RespCallback, null);
                    ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, BeginGetResponseTimeout, _webRequest, MAX_WAIT_TIME, true);
                }
            }
            catch (WebException webException)
            {
                if (_webRequest != null)
                    _webRequest.Abort();

                IsDownloading = false;
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarningFormat("BeginGetResponse web exception. message: {0}, status: {1}.", webException.Message, webException.Status);
            }
            catch (Exception e)
            {
                if (_webRequest != null)
                    _webRequest.Abort();

                IsDownloading = false;
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarningFormat("BeginGetResponse exception. source: {0}, message: {1}.", e.Source, e.Message);
            }
        }

        /// <summary>
        /// Reached from a thread-pool wait or called directly with a computed timeout flag; a
        /// signal that came in time does nothing. It leaves _isSuccess false, so a timed-out
        /// request is reported as failed.
        /// </summary>
        void BeginGetResponseTimeout(object state, bool isTimedOut)
        {
            if (!isTimedOut)
                return;

            _webRequest.Abort();
            IsDownloading = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread. It writes the encoded form body, then starts the response
        /// and blocks this thread for up to MAX_WAIT_TIME.
        /// </summary>
        void BeginGetRequestStreamCallBack(IAsyncResult asynchronousResult)
        {
            Stream postStream = null;
            try
            {
                postStream = _webRequest.EndGetRequestStream(asynchronousResult);
                postStream.Write(_content, 0, _content.Length);
                postStream.Close();

                IAsyncResult result = _webRequest.BeginGetResponse(RespCallback, null);
                // WaitOne returns false on timeout, and the negation becomes the isTimedOut
                // argument.
                bool wait = result.AsyncWaitHandle.WaitOne((int)MAX_WAIT_TIME);
                BeginGetResponseTimeout(null, !wait);
            }
            catch (Exception e)
            {
                if (postStream != null)
                    postStream.Close();

                _webRequest.Abort();
                IsDownloading = false;
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarningFormat("BeginGetResponseTimeout exception. message: {0}.", e.Message);
            }
        }

        void RespCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                // Runs on a thread-pool thread once response headers arrive.
                _webResponse = (HttpWebResponse)_webRequest.EndGetResponse(asynchronousResult);
                _totalBytes = _webResponse.ContentLength;

                // A non-zero expected size must equal ContentLength. For example, an expected 1000
                // against a header of 998 fails before any file is opened.
                if (_expectedSize != 0 && _expectedSize != _totalBytes)
                {
                    if (Global.DEBUG)
                        UnityEngine.Debug.LogWarningFormat("Invalid File {0} size {1}, expected {2}!", _file, _totalBytes, _expectedSize);
                    FinishDownload(false);
                    return;
                }

                // Opening the destination truncates any existing file, so a re-download overwrites
                // the previous copy.
                _destStream = ResourceDownloadManager.OpenFile(_file);
                if (_destStream == null)
                {
                    FinishDownload(false);
                    return;
                }

                _responseStream = _webResponse.GetResponseStream();
                IAsyncResult result = _responseStream.BeginRead(_readBuffer, 0, _readBuffer.Length, ReadCallBack, null);
                // The thread waits for each read in turn; ReadCallBack issues the following read,
                // so the download continues as a chain of callbacks.
                bool wait = result.AsyncWaitHandle.WaitOne((int)MAX_WAIT_TIME);
                BeginReadTimeOut(null, !wait);
            }
            catch (Exception e)
            {
                FinishDownload(false);
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarningFormat("RespCallback exception. message: {0}.", e.Message);
            }
        }

        void ReadCallBack(IAsyncResult asyncResult)
        {
            try
            {
                // A return of 0 means the response stream has ended.
                int bytesToRead = _responseStream.EndRead(asyncResult);
                _destStream.Write(_readBuffer, 0, bytesToRead);

                if (bytesToRead > 0)
                {
                    _bytesRead += bytesToRead;
                    IAsyncResult result = _responseStream.BeginRead(_readBuffer, 0, _readBuffer.Length, ReadCallBack, null);
                    bool wait = result.AsyncWaitHandle.WaitOne((int)MAX_WAIT_TIME);
                    BeginReadTimeOut(null, !wait);
                }
                else
                {
                    _destStream.Flush();
                    // Succeeds only when the bytes received equal ContentLength. For example,
                    // 65536 read of a declared 70000 fails.
                    FinishDownload(_bytesRead == _totalBytes);
                }
            }
            catch (Exception e)
            {
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarningFormat("EndRead exception. message: {0}.", e.Message);
                FinishDownload(false);
            }
        }

        void BeginReadTimeOut(object state, bool isTimedOut)
        {
            if (!isTimedOut)
                return;

            if (Global.DEBUG)
                UnityEngine.Debug.LogWarningFormat("Failed to download file {0}, BeginRead timeout!", _file);

            // Closes the streams and records failure through the same path a normal finish uses.
            FinishDownload(false);
        }

        /// <summary>
        /// The lock plus the IsDownloading check let only the first caller finish; timeouts and
        /// callbacks that arrive later return without touching the closed streams.
        /// </summary>
        void FinishDownload(bool isSuccess)
        {
            lock (this)
            {
                if (!IsDownloading)
                    return;

                if (_webResponse != null)
                    _webResponse.Close();

                if (_responseStream != null)
                    _responseStream.Close();

                if (_destStream != null)
                    _destStream.Close();

                _isSuccess = isSuccess;

                if (_isSuccess)
                {
                    if (Global.LOG)
                        UnityEngine.Debug.LogFormat("Finish download file {0}!", _file);
                }
                else if (Global.DEBUG)
                    UnityEngine.Debug.LogWarningFormat("Failed to download file {0}!", _file);

                // Cleared last, after _isSuccess is set, so when Tick sees the request as not
                // downloading the result is already recorded.
                IsDownloading = false;
            }
        }
    }
}
