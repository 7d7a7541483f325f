/*
 * Captures every Unity log message into an in-memory list and, at most once per second of unscaled
 * time, appends the buffered lines to a text file under the persistent data path, then empties the
 * list. The file is deleted at startup, so it only holds lines from the current run. The object
 * survives scene loads, so capture continues across them. When the app is paused and uploading is
 * enabled, the whole file is streamed to an FTP location named after the device identifier.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class OutputLog : MonoBehaviour
{
    public bool uploadToFtp;
    private string _outpath;
    public string ftpUri = "ftp://203.0.113.10:21/";
    public string ftpUserName = "loguploader";
    public string ftpPassword = "FTP_PASSWORD_PLACEHOLDER";
    private List<string> _mWriteTxt = new List<string>();
    /// <summary>
    /// Starting far in the past means the first Update always passes the one-second check, so
    /// anything logged before it is written at once.
    /// </summary>
    private float _lastWriteTime = -999f;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Any file left from an earlier run is removed here, so the append mode used in Update
        // only accumulates this session's lines.
        _outpath = Application.persistentDataPath + "/OutLog.txt";
        if (File.Exists(_outpath))
        {
            File.Delete(_outpath);
        }
        // The handler is added to a static event, so OnDestroy must remove it again.
        Application.logMessageReceived += HandleLog;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    //把log 日志存储到队列中
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only the message text is kept; the stack trace and log type are dropped.
        _mWriteTxt.Add(logString);
    }

    private void Update()
    {
        // Throttle: with the last write at 10.3 s, every frame before 11.3 s returns here.
        if (Time.unscaledTime - _lastWriteTime < 1f)
        {
            return;
        }
        // The time is stamped before the empty check, so a check that finds nothing still restarts
        // the one-second wait.
        _lastWriteTime = Time.unscaledTime;
        if(_mWriteTxt.Count == 0)
        {
            return;
        }
        //文件写入时可能会有日志输出，为同步访问，故进行线程同步操作
        lock (_mWriteTxt)
        {
            // Opened in append mode with UTF-8, so each flush adds to the lines written earlier in
            // the session.
            using (StreamWriter writer = new StreamWriter(_outpath, true, Encoding.UTF8))
            {
                foreach (string txt in _mWriteTxt)
                {
                    writer.WriteLine(txt);
                }
                // The list is cleared only after every line was written; if writing throws first,
                // the lines stay buffered for the next attempt.
                _mWriteTxt.Clear();
            }   
        }
    }

    private void OnApplicationPause(bool isPause)
    {
        // Uploads only when the app goes into pause with uploading enabled; resuming returns here.
        if(!isPause || !uploadToFtp)
        {
            return;
        }

        FileInfo existFile = new FileInfo(_outpath);
        if(!existFile.Exists)
        {
            return;
        }

        //上传log 到ftp 服务器
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        StringBuilder sb = new StringBuilder();
        FtpWebRequest reqFTP;
        // The remote file name is ftpUri followed by the device identifier and "-Log.txt".
        reqFTP = (FtpWebRequest)FtpWebRequest.Create(new System.Uri(sb.Append(ftpUri).Append(deviceId).Append("-Log.txt").ToString()));
        try
        {
            reqFTP.Credentials = new NetworkCredential(ftpUserName, ftpPassword);
            reqFTP.KeepAlive = false;
            reqFTP.Method = WebRequestMethods.Ftp.UploadFile;//操作命令为上传
            reqFTP.UseBinary = true;
            // The length is read from the FileInfo taken above, before the copy starts.
            reqFTP.ContentLength = existFile.Length;
           
            const int BufferSize = 2048;//2k
            byte[] buff = new byte[BufferSize];
            // FileShare.ReadWrite lets the file be opened even while another handle has it open
            // for writing.
            FileStream fs = existFile.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            Stream strm = reqFTP.GetRequestStream();
            // Copies in 2048-byte chunks until Read returns 0; a 5000-byte file goes as 2048, 2048
            // and 904 bytes.
            int contentLen = fs.Read(buff, 0, BufferSize);
            while (contentLen != 0)
            {
                strm.Write(buff, 0, contentLen);
                contentLen = fs.Read(buff, 0, BufferSize);
            }
            strm.Close();
            fs.Close();
            if(Global.LOG)
            {
                Debug.Log("Upload log file success!");
            }
        }
        catch (System.Exception ex)
        {
            // On any failure the request is aborted, and a warning is logged only in debug builds.
            reqFTP.Abort();
            if(Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to upload log file, source {0}, reason {1}.", ex.Source, ex.Message));
            }
        }
    }
}
