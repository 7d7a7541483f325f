/*
 * Queues HTTP GET or POST requests and runs at most two of them at a time, each on .NET
 * asynchronous callbacks, then hands every result to the caller's callback from a timer tick.
 * StartHttpRequest takes a pooled RequestInfo, initializes it, appends it to a list and starts a
 * repeating unscaled 0.05 s timer if none is running. Each Tick begins queued requests up to the
 * concurrency cap. For started requests whose IsRequesting flag has dropped, it invokes the
 * callback, removes the entry and releases it back to the pool. Worker-thread callbacks and the
 * timeout only change fields on RequestInfo. User callbacks run only from Tick, never from a
 * worker thread.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using SmartLib;
using System.Threading;
using Callback = SmartLib.Callback;
using Object = UnityEngine.Object;

public class HttpSynRequestMgr : Singleton<HttpSynRequestMgr> {
    /// <summary>
    /// Holds the state of one request from Init through completion. BeginRequest starts an
    /// asynchronous chain that ends by setting IsRequesting to false. After that, the manager reads
    /// IsSuccess and ResponseString through DoCallback.
    /// </summary>
    public class RequestInfo {
        /// <summary>
        /// Milliseconds for each RegisterWaitForSingleObject wait, so 10 s per stage. A POST
        /// registers one wait for the request stream and another for the response, so it can take
        /// up to about 20 s before it times out.
        /// </summary>
        private const uint MAX_WAIT_TIME = 10000;
        private string _url = string.Empty;
        private string _postContent = string.Empty;
        private SmartLib.Callback<bool, string> _callbackFunc;
        /// <summary>
        /// An int rather than a bool so the IsRequesting setter can use Interlocked.Exchange,
        /// because worker threads and the timeout callback also write it. A value of 1 means in
        /// flight.
        /// </summary>
        private int _isRequesting;
        private bool _isSuccess;
        private byte[] _content;
        /// <summary>
        /// Taken from the manager's buffer list in BeginRequest and exposed through ReadBuffer.
        /// </summary>
        private byte[] _readBuffer;
        private HttpWebRequest _webRequest;
        private HttpWebResponse _webResponse;
        private long _totalBytes;
        private long _bytesRead;
        private string _responseString;
        private Stream _destStream;
        
        public RequestInfo() {
        }

        public string URL {
            get { return _url; }
        }

        public bool IsRequesting {
            get { return _isRequesting == 1; }
            private set { Interlocked.Exchange(ref _isRequesting, value ? 1 : 0); }
        }

        public bool IsSuccess {
            get { return _isSuccess; }
        }

        public byte[] ReadBuffer {
            get { return _readBuffer; }
        }

        public string ResponseString {
            get { return _responseString; }
        }

        /// <summary>
        /// Only stores the inputs. Resetting the other fields is done by Clear, which the manager
        /// passes to its pool.
        /// </summary>
        public void Init(string url, SmartLib.Callback<bool, string> callbackFunc = null
            , string postContent = "") {
            _url = url;
            _postContent = postContent;
            _callbackFunc = callbackFunc;
        }

        /// <summary>
        /// Leaves _postContent and _callbackFunc alone, since Init overwrites both before the
        /// object is used again.
        /// </summary>
        public void Clear() {
            _url = string.Empty;
            _isRequesting = 0;
            _isSuccess = false;
            _content = null;
            _readBuffer = null;
            _webRequest = null;
            _webResponse = null;
            _responseString = string.Empty;
            _destStream = null;
        }

        /// <summary>
        /// The two early returns keep an in-flight or already successful request from being started
        /// a second time.
        /// </summary>
        public void BeginRequest() {
            if (_isSuccess) {
                return;
            }
            if (IsRequesting) {
                return;
            }
            IsRequesting = true;
            _isSuccess = false;
            _readBuffer = Singleton<HttpSynRequestMgr>.Instance.AcquireReadBuffer();
            try {
                // A non-empty match of the URL against ResourceDownloadManager.httpsReg installs
                // the certificate validation callback. ServicePointManager's callback is
                // process-wide, so it then also applies to every other HTTPS request in the
                // process.
                if (!string.IsNullOrEmpty(Singleton<ResourceDownloadManager>.Instance.httpsReg.Match(_url).ToString())) {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ResourceDownloadManager.CheckValidationResult);
                }
                _webRequest = (HttpWebRequest)WebRequest.Create(_url);
                _webRequest.ProtocolVersion = HttpVersion.Version11;
                // A non-empty postContent selects a form-encoded POST. ContentLength is the UTF-8
                // byte count, not the character count: "a=é" is 3 characters but 4 bytes.
                if (!string.IsNullOrEmpty(_postContent)) {
                    _webRequest.Method = "POST";
                    _webRequest.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                    _content = Encoding.UTF8.GetBytes(_postContent);
                    _webRequest.ContentLength = _content.Length;
                    var result = _webRequest.BeginGetRequestStream(BeginPostRequestStreamCallBack, _webRequest);
                    // A one-shot wait on the async handle. If the handle is not signaled within
                    // 10000 ms, BeginGetResponseTimeOut runs with isTimeOut set to true.
                    ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, new WaitOrTimerCallback(BeginGetResponseTimeOut),
                        _webRequest, MAX_WAIT_TIME, true);
                } else {
                    var result = _webRequest.BeginGetResponse(ResCallback, _webRequest);
                    ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, new WaitOrTimerCallback(BeginGetResponseTimeOut),
                        _webRequest, MAX_WAIT_TIME, true);
                }
            } catch (WebException webE) {
                // A synchronous failure aborts the request and clears IsRequesting while
                // _isSuccess stays false. The next Tick then reports it as a failure through the
                // callback.
                if (_webRequest != null) {
                    _webRequest.Abort();
                }
                IsRequesting = false;

                if (Global.DEBUG) {
                    Debug.LogWarning(string.Format("BeginGetResponse web exception. message: {0}, status: {1}.", webE.Message, webE.Status));
                }
            } catch (Exception e) {
                if (_webRequest != null) {
                    _webRequest.Abort();
                }
                IsRequesting = false;

                if (Global.DEBUG) {
                    Debug.LogWarning(string.Format("BeginGetResponse exception. source: {0}, message: {1}.", e.Source, e.Message));
                }
            }
        }

        private void BeginPostRequestStreamCallBack(IAsyncResult asyncResult) {
            // Ignores callbacks that belong to an earlier request. This happens when the pool has
            // reused this object and _webRequest has since been cleared or replaced.
            if (asyncResult.AsyncState != _webRequest) {
                return;
            }
            Stream postStream = null;
            try {
                postStream = _webRequest.EndGetRequestStream(asyncResult);
                postStream.Write(_content, 0, _content.Length);
                postStream.Close();
                // The response phase gets its own 10 s timeout, separate from the wait on the
                // request stream.
                var result = _webRequest.BeginGetResponse(ResCallback, _webRequest);
                ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, new WaitOrTimerCallback(BeginGetResponseTimeOut),
                    _webRequest, MAX_WAIT_TIME, true);
            } catch (Exception) {
                if (postStream != null) {
                    postStream.Close();
                }
                _webRequest.Abort();
                IsRequesting = false;
            }
        }

        // BeginGetResponse 超时回调。
        private void BeginGetResponseTimeOut(object state, bool isTimeOut) {
            // A false isTimeOut means the handle was signaled in time, and the normal callback
            // handles the result.
            if (!isTimeOut) {
                return;
            }
            // Abort makes the pending EndGetResponse throw, so ResCallback then reaches
            // FinishRequest(false), or returns at once if this object was already reused. That
            // call returns early because IsRequesting is already false here.
            _webRequest.Abort();
            IsRequesting = false;
        }

        private void ResCallback(IAsyncResult asyncResult) {
            if (asyncResult.AsyncState != _webRequest) {
                return;
            }
            try {
                // Any exception here, including the one caused by Abort after a timeout, ends in
                // FinishRequest(false). StreamReader reads the whole body as text using its
                // default UTF-8 decoding.
                _webResponse = (HttpWebResponse)_webRequest.EndGetResponse(asyncResult);
                StreamReader sr = new StreamReader(_webResponse.GetResponseStream());
                _responseString = sr.ReadToEnd();
                sr.Close();
                FinishRequest(true);
            } catch (Exception) {
                FinishRequest(false);
            }
        }

        private void FinishRequest(bool isSuccess) {
            // The IsRequesting check makes completion happen only once: a second call returns
            // without touching _isSuccess. The timeout path clears IsRequesting without taking
            // this lock, so a later FinishRequest returns early and the request reports failure.
            lock (this) {
                if (!IsRequesting) {
                    return;
                }
                if (_webResponse != null) {
                    _webResponse.Close();
                }
                if (_destStream != null) {
                    _destStream.Close();
                }
                _isSuccess = isSuccess;
                IsRequesting = false;
            }
        }

        /// <summary>
        /// Called by the manager after IsRequesting drops. On failure the string is whatever was
        /// left behind: null on a newly constructed object, or empty after Clear.
        /// </summary>
        public void DoCallback() {
            if (_callbackFunc != null) {
                _callbackFunc(_isSuccess, _responseString);
            }
        }
    }

    /// <summary>
    /// Seconds between ticks, which is 20 polls per second.
    /// </summary>
    private const float REQUEST_UPDATE_INTERVAL = 0.05f;
    /// <summary>
    /// Caps how many requests are in flight at once. Awake also pre-creates this many read buffers.
    /// </summary>
    private const int MAX_REQUEST_THREADS_COUNT = 2;
    /// <summary>
    /// 65536 bytes, so each read buffer is 64 KiB.
    /// </summary>
    private const int DEFAULT_BUFFER_SIZE = 65536;
    /// <summary>
    /// Counts the entries at the front of _httpRequestList that have already been begun and not yet
    /// removed.
    /// </summary>
    private int _curRequestingCount;
    private ObjectPool<RequestInfo> _httpRequestPool = new ObjectPool<RequestInfo>(null, l => l.Clear());
    private List<byte[]> _readBuffers = new List<byte[]>(MAX_REQUEST_THREADS_COUNT);
    private List<RequestInfo> _httpRequestList = new List<RequestInfo>();
    private Dictionary<string, bool> _finishedRequest = new Dictionary<string, bool>();
    private TimerEvent _timer;

    protected override void Awake() {
        base.Awake();
        // Two calls, one for each allowed concurrent request.
        AddReadBuffer();
        AddReadBuffer();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (_timer != null) {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void AddReadBuffer() {
        _readBuffers.Add(new byte[DEFAULT_BUFFER_SIZE]);
    }

    /// <summary>
    /// Returns false only for a null or empty URL. Otherwise the request is queued and starts on a
    /// later tick, not during this call.
    /// </summary>
    public bool StartHttpRequest(string url, SmartLib.Callback<bool, string> callBackFunc, string postContent = "") {
        if (string.IsNullOrEmpty(url)) {
            return false;
        }
        if (_finishedRequest.ContainsKey(url)) {
            _finishedRequest.Remove(url);
        }

        RequestInfo info = _httpRequestPool.Get();
        info.Init(url, callBackFunc, postContent);
        _httpRequestList.Add(info);
        // The timer is created lazily. Tick cancels it when the list empties, so the next request
        // creates a new one.
        if (_timer == null) {
            _timer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, REQUEST_UPDATE_INTERVAL,
                TimeType.Unscaled);
        }
        return true;
    }

    private void Tick() {
        if (_httpRequestList.Count == 0) {
            _timer.Cancel();
            _timer = null;
            return;
        }
        ProcessRequestList();
    }

    private void ProcessRequestList() {
        // With three queued requests and none started, the limit is min(2, 3) = 2. Entries 0 and 1
        // begin and the count becomes 2, while entry 2 waits until a removal lowers the count.
        var maxCheckIndex = Mathf.Min(MAX_REQUEST_THREADS_COUNT, _httpRequestList.Count);

        for (int i = _curRequestingCount; i < maxCheckIndex; ++i) {
            _httpRequestList[i].BeginRequest();
            _curRequestingCount++;
        }
        // A request that failed synchronously inside BeginRequest is already not requesting, so
        // its callback can run in the same tick it was begun.
        for (int i = 0; i < _curRequestingCount; ++i) {
            RequestInfo handle = _httpRequestList[i];
            if (!handle.IsRequesting) {
                handle.DoCallback();
                _curRequestingCount--;
                _httpRequestList.RemoveAt(i);
                _httpRequestPool.Release(handle);
            }
        }
    }

    /// <summary>
    /// Pops the last pooled buffer. When the list is empty, it first adds a new 64 KiB array, so
    /// the caller always receives a buffer.
    /// </summary>
    public byte[] AcquireReadBuffer() {
        if (_readBuffers.Count == 0) {
            AddReadBuffer();
        }
        int cnt = _readBuffers.Count - 1;
        byte[] buf = _readBuffers[cnt];
        _readBuffers.RemoveAt(cnt);
        return buf;
    }
}
