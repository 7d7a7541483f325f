/*
 * Downloads one remote file on a background thread into a local path, either fresh or resuming a
 * partial download. Init chooses the mode and records the target, Start runs Download on a new
 * thread, and Download issues an HTTP GET, or a POST when post content was given, through the
 * asynchronous HttpWebRequest calls. ResCallback opens the destination and ReadCallBack then
 * copies the body chunk by chunk through a shared read buffer, each step guarded by a 10-second
 * wait. Every path, whether success, error or timeout, ends in FinishDownload, which acts once,
 * closes the web objects, and verifies and moves a resumed file. State then reads Finished, and
 * FinishCallback and Clear are left for the owner to call.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Net.Security;
using System.Threading;
namespace GameUpdate
{
    public class ThreadDownloader
    {
        /// <summary>
        /// Milliseconds, used both for the thread-pool wait registrations and for the WaitOne calls
        /// that guard each response and read step.
        /// </summary>
        private const uint MAX_WAIT_TIME = 10000;
        
        private string _url = string.Empty;
        private string _fileName = string.Empty;
        private string _fileSavePath = string.Empty;
        /// <summary>
        /// Path of the partial file, the save path plus .tmp, used only in resume mode; bytes are
        /// appended there and it is moved onto the save path once complete and verified.
        /// </summary>
        private string _fileLocalCache = string.Empty;
        /// <summary>
        /// Full file size in bytes for resume mode; zero, as in new-file mode, skips the size check
        /// in ResCallback.
        /// </summary>
        private long _expectedSize = 0;
        /// <summary>
        /// Expected CRC32 string of the finished file; when empty, a resumed file is moved into
        /// place without a checksum check.
        /// </summary>
        private string _expectedCRC = string.Empty;
        private string _postContent = string.Empty;
        private bool _isSuccess = false;
        private byte[] _readBuffer = null;
        /// <summary>
        /// ContentLength of the current response, which in resume mode covers only the remaining
        /// range; it is -1 when the server sends no length.
        /// </summary>
        private long _totalBytes = 0;
        private long _bytesRead = 0;
        /// <summary>
        /// Size of the .tmp file before this run, which is the offset the range request starts
        /// from.
        /// </summary>
        private long _localBytes = 0;
        private byte[] _content = null;
        private string _errorMsg = string.Empty;
        private HttpWebRequest _webRequest = null;
        private HttpWebResponse _webResponse = null;
        private Stream _responseStream = null;
        private Stream _destStream = null;
        private Callback<bool, string>  _finishAction = null;
        private Thread _thread = null;
        /// <summary>
        /// Moves None, Init, Loading, Finished; FinishDownload only acts while it is Loading, and
        /// Clear returns it to None.
        /// </summary>
        private DownloadState _state = DownloadState.None;
        private DownLoadType _loadType = DownLoadType.None;
        
        public string File
        {
            get { return _fileName; }
        }

        public bool IsSuccess
        {
            get { return _isSuccess; }
        }
        /// <summary>
        /// Bytes of the file on disk in total: for example, 4000 bytes cached earlier plus 1000
        /// read in this run gives 5000.
        /// </summary>
        public long LocalByteRead
        {
            get { return this._bytesRead + this._localBytes; }
        }
        public long BytesRead
        {
            get { return this._bytesRead; }
        }
        public DownloadState State
        {
            get { return this._state; }
        }
        public string ErrorMsg  
        {
            get { return _errorMsg;}
        }
        
        /// <summary>
        /// Prepares a fresh download: Download deletes any existing file at fileSavePath and the
        /// body is written straight into it, with no size or CRC check.
        /// </summary>
        public void Init(string fileName, string url, string fileSavePath, Callback<bool, string> finishAction = null, string posContent = "")
        {
            this._state = DownloadState.Init;
            this._fileName = fileName;
            this._url = url;
            this._fileSavePath = fileSavePath;
            this._finishAction = finishAction;
            this._postContent = posContent;
            _loadType = DownLoadType.NewFile;
        }
        /// <summary>
        /// Prepares a resumable download into fileSavePath plus .tmp, checked against expectedSize
        /// and crc before the move onto fileSavePath.
        /// </summary>
        public void Init(string fileName, string url, string fileSavePath, long expectedSize, string crc, Callback<bool, string> finishAction = null, string posContent = "")
        {
            this._state = DownloadState.Init;
            this._url = url;
            this._fileName = fileName;
            this._fileSavePath = fileSavePath;
            this._expectedSize = expectedSize;
            this._expectedCRC = crc; 
            this._finishAction = finishAction;
            this._postContent = posContent;
            _loadType = DownLoadType.CacheResumeFile;
        }
        public void Start()
        {
            // A background thread does not keep the process alive; Download only starts the
            // asynchronous request and returns, and the rest runs on callback threads.
            _thread = new Thread(new ThreadStart(Download));
            _thread.IsBackground = true;
            _thread.Start();
        }
        public void Download()
        {
            _isSuccess = false;
            _state = DownloadState.Loading;
            // The buffer stays held until Clear hands it back, so Clear has to follow every
            // Download.
            _readBuffer = ResourceDownloadManagerImpl.AcquireReadBuffer();    
            try
            {
                // When the https pattern matches the URL, the certificate check is installed on
                // ServicePointManager, which affects every request in the process, not just this
                // one.
                if (!string.IsNullOrEmpty(ResourceDownloadManagerImpl.httpsReg.Match(_url).ToString()))
                {
                    ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)ResourceDownloadManagerImpl.CheckValidationResult;
                }
                StringBuilder strBuilder = new StringBuilder();
                // The request URL is the base url with the file name appended directly, so any
                // separator between them has to be part of the base.
                string webUrl = strBuilder.Append(_url).Append(_fileName).ToString();
                _webRequest = WebRequest.Create(webUrl) as HttpWebRequest;
                if (_loadType == DownLoadType.CacheResumeFile)
                {
                    strBuilder.Length = 0;
                    _fileLocalCache = strBuilder.Append(_fileSavePath).Append(".tmp").ToString(); 
                    _localBytes = FileUtil.GetFileBytesSize(_fileLocalCache);
                    // Asks the server for bytes from the cached size to the end; for example, with
                    // 4000 bytes cached the request starts at offset 4000.
                    _webRequest.AddRange((int)_localBytes);
                }
                else
                {
                    FileUtil.DeleteFile(_fileSavePath);
                }
                _webRequest.ProtocolVersion = HttpVersion.Version11;
                if (!string.IsNullOrEmpty(_postContent))
                {
                    _webRequest.Method = "POST";
                    _webRequest.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                    _content = UTF8Encoding.UTF8.GetBytes(_postContent);
                    _webRequest.ContentLength = _content.Length;
                    // The body is written later in BeginGetRequestStreamCallBack; the wait
                    // registered next fires BeginGetResponseTimeout if the request stream is not
                    // ready within 10 seconds.
                    IAsyncResult HandleRequestStreamResult = _webRequest.BeginGetRequestStream(new AsyncCallback(BeginGetRequestStreamCallBack), null);
                    ThreadPool.RegisterWaitForSingleObject(HandleRequestStreamResult.AsyncWaitHandle, new WaitOrTimerCallback(BeginGetResponseTimeout), _webRequest, MAX_WAIT_TIME, true);
                }
                else
                {
                    IAsyncResult HandleResponseResult = _webRequest.BeginGetResponse(new AsyncCallback(ResCallback), null);
                    // With executeOnlyOnce set, the wait fires once: either on completion, where
                    // the timeout callback does nothing, or after 10 seconds, which ends the
                    // download as failed.
                    ThreadPool.RegisterWaitForSingleObject(HandleResponseResult.AsyncWaitHandle, new WaitOrTimerCallback(BeginGetResponseTimeout), _webRequest, MAX_WAIT_TIME, true);
                }
            }
            catch(WebException ex)
            {
                if(_webRequest != null)
                {
                    _webRequest.Abort();
                }
                _errorMsg = "web exception";
                // Errors thrown while building or starting the request end the download here, on
                // the starting thread.
                FinishDownload(false);
            }
            catch(Exception e)
            {
                if(_webRequest != null)
                {
                    _webRequest.Abort();
                }
                _errorMsg = "download exception";
                FinishDownload(false);
            }
        }
        /// <summary>
        /// 获取数据流请求超时回调
        /// </summary>
        private void BeginGetResponseTimeout(object state, bool isTimedOut)
        {
            // Only the timed-out case acts; completion is handled by the matching callback.
            if (isTimedOut)
            {
                _errorMsg = "response timeout";
                FinishDownload(false);
            }
        }
        /// <summary>
        /// Runs when the POST request stream is ready: writes the UTF-8 form body, then starts the
        /// response and blocks this callback thread up to 10 seconds for it, failing with a timeout
        /// if it does not arrive.
        /// </summary>
        private void BeginGetRequestStreamCallBack(IAsyncResult asynchronousResult)
        {
            Stream postStream = null;
            try
            {
                postStream = _webRequest.EndGetRequestStream(asynchronousResult);
                postStream.Write(_content, 0, _content.Length);
                postStream.Close();
                IAsyncResult asyncResult = _webRequest.BeginGetResponse(new AsyncCallback(ResCallback), null);
                bool isSuccess = asyncResult.AsyncWaitHandle.WaitOne((int)MAX_WAIT_TIME);
                BeginGetResponseTimeout(null, !isSuccess);
            }
            catch (Exception ex)
            {
                if (postStream != null)
                {
                    postStream.Close();
                }
                _webRequest.Abort();
                _errorMsg = "request stream exception";
                FinishDownload(false);
            }

        }
        /// <summary>
        /// Receives the response headers, checks the size in resume mode, opens the destination,
        /// and starts the first read of the body.
        /// </summary>
        private void ResCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                _webResponse = (HttpWebResponse)_webRequest.EndGetResponse(asynchronousResult);
                _totalBytes = _webResponse.ContentLength;
                // The cached bytes plus this response's length must equal the full size: an
                // expected 10000 with 4000 cached needs a ContentLength of 6000.
                if (_expectedSize != 0 && _expectedSize != _totalBytes + _localBytes)
                {
                    _errorMsg = "size verify failed";
                    FinishDownload(false);
                    return;
                }
                _destStream = (_loadType == DownLoadType.CacheResumeFile) ? FileUtil.ForceOpenFileStream(_fileLocalCache) : FileUtil.ForceOpenFileStream(_fileSavePath);
                // FinishDownload is still called on failure so the web objects are closed and the
                // state reaches Finished.
                if (_destStream==null)
                {
                    _errorMsg = "open file error";
                    FinishDownload(false);
                    return;
                }
				//For big file,断点续传
                if(_loadType == DownLoadType.CacheResumeFile)
                {
                    // Moves forward by the file's length from the current position; when the
                    // stream opens at position 0 this lands at the end, so new bytes follow the
                    // cached ones.
                    _destStream.Seek(_destStream.Length, SeekOrigin.Current);
                }
                _responseStream = _webResponse.GetResponseStream();
                IAsyncResult bytesReadResult = _responseStream.BeginRead(_readBuffer, 0, _readBuffer.Length, new AsyncCallback(ReadCallBack), null);
                // Blocks this callback thread until the first read completes or 10 seconds pass; a
                // timeout ends the download through BeginReadTimeOut.
                bool isSuccess = bytesReadResult.AsyncWaitHandle.WaitOne((int)MAX_WAIT_TIME);
                BeginReadTimeOut(null, !isSuccess);
            }
            catch (Exception e)
            {
                _errorMsg = "response callback exception";
                FinishDownload(false);
            }
        }
        /// <summary>
        /// Each completed read writes its chunk and starts the next one, so the copy proceeds as a
        /// chain of callbacks until a read returns 0 at end of stream.
        /// </summary>
        private void ReadCallBack(IAsyncResult asyncResult)
        {
            try
            {
                int bytesRead = _responseStream.EndRead(asyncResult);
                _destStream.Write(_readBuffer, 0, bytesRead);
                if (bytesRead > 0)
                {
                    _bytesRead += bytesRead;
                    IAsyncResult bytesResult = _responseStream.BeginRead(_readBuffer, 0, _readBuffer.Length, new AsyncCallback(ReadCallBack), null);
                    bool isSuccess = bytesResult.AsyncWaitHandle.WaitOne((int)MAX_WAIT_TIME);
                    BeginReadTimeOut(null, !isSuccess);
                }
                else
                {
                   _destStream.Flush();
                   // Success when the length was unknown (-1) or when this run's bytes match it
                   // exactly; in resume mode this counts only the remaining part, not the cached
                   // prefix.
                   FinishDownload(_totalBytes < 0 || _bytesRead == _totalBytes);
                }
            }
            catch (Exception e)
            {
                _errorMsg = "read bytes exception";
                FinishDownload(false);
            }
        }
        /// <summary>
        /// 超时回调
        /// </summary>
        private void BeginReadTimeOut(object state, bool isTimedOut)
        {
            if (isTimedOut)
            {
                _errorMsg = "read timeout";
                FinishDownload(false);
            }
        }
        /// <summary>
        /// Called from every outcome and possibly from several threads at once, for example a read
        /// timeout racing a read error; the lock and the Loading check let only the first call take
        /// effect.
        /// </summary>
        private void FinishDownload(bool isSuccess)
        {
            lock (this)
            {
                if (_state != DownloadState.Loading)
                {
                    return;
                }
                if (_webResponse != null)
                {
                    _webResponse.Close();
                }
                if (_responseStream != null)
                {
                    _responseStream.Close();
                }
                if (_destStream != null)
                {
                    _destStream.Close();
                }
                if (_webRequest != null)
                {
                    _webRequest.Abort();
                }
                bool isSuccessVerify=true;
                if (isSuccess)
                {
                    // A new-file download already wrote into the save path, so only resume mode
                    // needs the verify-and-move step.
                    if(_loadType == DownLoadType.CacheResumeFile)
                    {
                        if(string.Empty != _expectedCRC)
                        {
                            string crc = FileToCRC32.GetFileCRC32(_fileLocalCache);
                            if(crc == _expectedCRC)
                            {
                                FileUtil.MoveFile(_fileLocalCache, _fileSavePath);
                                if(GameUpdateConfig.LOG)
                                {
                                    Debug.Log(string.Format("Finish download success file {0}", _fileName));
                                }
                            }
                            else
                            {
                                isSuccessVerify = false;
                                // A mismatched cache is deleted so the next attempt starts from
                                // offset 0 instead of resuming the same data.
                                FileUtil.DeleteFile(_fileLocalCache);
                                _errorMsg = "crc verify failed";
                            }
                        }
                        else
                        {
                            FileUtil.MoveFile(_fileLocalCache, _fileSavePath);
                            if(GameUpdateConfig.LOG)
                            {
                                Debug.Log(string.Format("Finish download success file {0}", _fileName));
                            }
                        }
                    }
                }
                // A failure passed in stays a failure, and a CRC mismatch turns a completed
                // transfer into one.
                _isSuccess = isSuccess && isSuccessVerify;
                _state = DownloadState.Finished;
            }
        }

        /// <summary>
        /// Reports the result to the callback given to Init; nothing in this class calls it, so it
        /// runs on the caller's thread rather than a download thread.
        /// </summary>
        public void FinishCallback()
        {
            if (_finishAction != null)
            {
                _finishAction(_isSuccess, _fileName);
            }
        }

        /// <summary>
        /// 必须做清理
        /// </summary>
        public void Clear()
        {
            // Returns the buffer taken in Download before the field is nulled below; afterwards
            // the instance can be set up again with Init.
            ResourceDownloadManagerImpl.ReleaseReadBuffer(_readBuffer);
            _url = string.Empty;
            _fileName = string.Empty;
            _fileSavePath = string.Empty;
            _fileLocalCache = string.Empty;
            _expectedSize = 0;
            _expectedCRC = string.Empty;
            _isSuccess = false;
            _readBuffer = null;
            _totalBytes = 0;
            _bytesRead = 0;
            _localBytes = 0;
            _content = null;
            _postContent = string.Empty;
            _webRequest = null;
            _webResponse = null;
            _responseStream = null;
            _destStream = null;
            _finishAction = null;
            _state = DownloadState.None;
            _errorMsg = string.Empty;
            _thread = null;
        }
    }
}
