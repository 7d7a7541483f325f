/*
 * Drives a startup screen that shows download progress reported from the Android side, then
 * unpacks the downloaded archive into persistent storage and loads the "Game Init" scene. Native
 * callbacks arrive as string payloads: state changes update the dashboard and pause button,
 * progress updates fill the bar, and the check callback starts CheckGameVersion. CheckGameVersion
 * loads the archive description from StreamingAssets and compares its version with the cached one.
 * On a mismatch it clears the persistent AssetBundles folder and extracts the archive on a worker
 * thread. That thread only writes the step and file-count fields, which Update polls on the main
 * thread to refresh the text, the bar and finally the scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using LitJson;

public class ObbDownloaderUI : MonoBehaviour
{
    //common 
    public string Text_CheckLocalRes = string.Empty;
    public string Text_InternalVersionError = string.Empty;
    public string Text_Resume = string.Empty;
    public string Text_Pause = string.Empty;

    // uncompress
    public string Text_UnCompressState_Staring = string.Empty;
    public string Text_UnCompressState_Error = string.Empty;
    public string Text_UnCompressState_Compressing = string.Empty;
    public string Text_UnCompressState_Done = string.Empty;

    // download
    public string Text_DownLoadState_STATE_IDLE = string.Empty;
    public string Text_DownLoadState_STATE_FETCHING_URL = string.Empty;
    public string Text_DownLoadState_STATE_CONNECTING = string.Empty;
    public string Text_DownLoadState_STATE_DOWNLOADING = string.Empty;
    public string Text_DownLoadState_STATE_COMPLETED = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_NETWORK_UNAVAILABLE = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_BY_REQUEST = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_NEED_CELLULAR_PERMISSION = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_WIFI_DISABLED = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_NEED_WIFI = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_ROAMING = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_NETWORK_SETUP_FAILURE = string.Empty;
    public string Text_DownLoadState_STATE_PAUSED_SDCARD_UNAVAILABLE = string.Empty;
    public string Text_DownLoadState_STATE_FAILED_UNLICENSED = string.Empty;
    public string Text_DownLoadState_STATE_FAILED_FETCHING_URL = string.Empty;
    public string Text_DownLoadState_STATE_FAILED_SDCARD_FULL = string.Empty;
    public string Text_DownLoadState_STATE_FAILED_CANCELED = string.Empty;
    public string Text_DownLoadState_Default = string.Empty;

    // UI
    UILabel m_StateText;
    GameObject m_DownloaderDashboardGo;
    UILabel  m_DownloadAverageSpeed;
    UILabel  m_DownloadProgressFraction;
    UISlider m_DownloadProgress;
    UILabel  m_DownloadBtnText;
    GameObject m_DownloadBtn;
    GameObject m_CellMessageGo;
    GameObject m_CellMessageResumeDownloadBtn;
    GameObject m_CellMessageWifiSettingBtn;
    GameObject m_UnCompressGo;

    UISlider m_UnCompressProgress;
    GameObject m_CheckResGo;
    GameObject m_CheckResRetryBtn;

    // uncompress
    float m_UncompressFilesTotalCount;
    /// <summary>
    /// Written by the worker thread and by main-thread code, and read each frame by Update; None
    /// means no extraction step needs displaying.
    /// </summary>
    UnCompressState m_UnompressCurStep;
    float m_UncompreesCurFileCount = 0;
    System.Threading.Thread m_UncompressThread = null;

    const string OBB_FILENAME = "ObbFile.txt";
    const string GAMEVERSION_FILENAME = "GameVersion.txt";
    const string OBB_FILE_STATE_FILENAME = "obbfilestate.txt";

    /// <summary>
    /// With a persistent path of P, the root becomes P/AssetBundles, which is both the extraction
    /// target and the folder deleted on a version change.
    /// </summary>
    const string ASSETS_ROOT_PATH_FORMAT = "{0}/AssetBundles";
    const string FILE_ASSETS_PATH_FORMAT = "{0}/AssetBundles/{1}";

    /// <summary>
    /// Same pattern as FILE_ASSETS_PATH_FORMAT; applied to the StreamingAssets path it gives
    /// .../AssetBundles/ObbFile.txt.
    /// </summary>
    const string ASSETS_PATH_FORMAT = "{0}/AssetBundles/{1}";

    /// <summary>
    /// Cached on the main thread in Awake because Unity's Application properties cannot be read
    /// from the extraction thread, which builds its destination from this value.
    /// </summary>
    string m_PersistentDataPath;
    string m_StreamingAssetsPath;
    Transform m_Transform;
    /// <summary>
    /// Parsed archive description; null until InitObbInfo succeeds, and then reused for the rest of
    /// the component's life.
    /// </summary>
    ObbState _obbState;

    /// <summary>
    /// Set either by a version match or by a finished extraction, and consumed by Update so the
    /// scene load always happens on the main thread, once per setting.
    /// </summary>
    bool m_IsIntoGameInit = false;

    void Awake()
    {
        m_Transform = transform;

        m_StateText = m_Transform.Find("StateText").GetComponent<UILabel>();
        Transform _tempTransform = m_Transform.Find("UpdateRoot/DownloaderDashboard");
        m_DownloaderDashboardGo = _tempTransform.gameObject;
        m_DownloadAverageSpeed = _tempTransform.Find("AverageSpeed").GetComponent<UILabel>();
        m_DownloadProgressFraction = _tempTransform.Find("ProgressFraction").GetComponent<UILabel>();
        m_DownloadBtnText = _tempTransform.Find("PauseBtn/Label").GetComponent<UILabel>();
        m_DownloadBtn = _tempTransform.Find("PauseBtn").gameObject;
        m_DownloadProgress = _tempTransform.Find("Progress Bar").GetComponent<UISlider>();
        _tempTransform = m_Transform.Find("UpdateRoot/CellMessage");
        m_CellMessageGo = _tempTransform.gameObject;
        m_CellMessageResumeDownloadBtn = _tempTransform.Find("ResumeDownload").gameObject;
        m_CellMessageWifiSettingBtn = _tempTransform.Find("WifiSetting").gameObject;
        _tempTransform = m_Transform.Find("UpdateRoot/UnCompress");
        m_UnCompressGo = _tempTransform.gameObject;
        m_UnCompressProgress = _tempTransform.Find("Progress Bar").GetComponent<UISlider>();
        _tempTransform = m_Transform.Find("UpdateRoot/CheckRes");
        m_CheckResGo = _tempTransform.gameObject;
        m_CheckResRetryBtn = _tempTransform.Find("Retry").gameObject;
        m_PersistentDataPath = Application.persistentDataPath;
        m_StreamingAssetsPath = Application.streamingAssetsPath;

    }

    void Start()
    {
        // The check panel keeps its scene layout; nothing here starts a check, which waits for
        // OnCheckXAPKZipFilesCallback or the retry button.
        m_DownloaderDashboardGo.SetActive(false);
        m_CellMessageGo.SetActive(false);
        m_UnCompressGo.SetActive(false);
        BindBtnEvent();
        Debug.Log("check obb is running first");
        return;
    }

    void BindBtnEvent()
    {
        UIEventListener.Get(m_CheckResRetryBtn).onClick = OnCheckResRetryBtnClick;
        UIEventListener.Get(m_DownloadBtn).onClick = OnDownloadBtnClick;
        UIEventListener.Get(m_CellMessageResumeDownloadBtn).onClick = OnCellMessageResumeDownloadBtnClick;
        UIEventListener.Get(m_CellMessageWifiSettingBtn).onClick = OnCellMessageWifiSettingBtnClick;
    }

    void Update()
    {
        // Update is the only place extraction progress reaches the UI; SetUncompressState changes
        // the label only when the step differs from the last one shown.
        if (m_UnompressCurStep != UnCompressState.None)
        {
            this.SetUncompressState(m_UnompressCurStep);

            if (m_UnompressCurStep == UnCompressState.Compressing)
            {
                m_UnCompressProgress.value = m_UncompreesCurFileCount / m_UncompressFilesTotalCount;
            }
            else if (m_UnompressCurStep == UnCompressState.Done)
            {
                m_UnCompressProgress.value = 1f;
                // Resetting to None stops further polling, so the scene load below is requested
                // once.
                m_UnompressCurStep = UnCompressState.None;
                m_IsIntoGameInit = true;
            }
        }

        if (m_IsIntoGameInit)
        {
            // Cleared before the call so the next frame does not load the scene again.
            m_IsIntoGameInit = false;
            IntoGameInit();
        }
    }

    void IntoGameInit()
    {
        SceneManager.LoadScene("Game Init");
    }

    /// <summary>
    /// Both the retry button and the native check callback land here: it hides the retry panel,
    /// shows the checking text, waits for the archive description, then chooses between loading the
    /// game and extracting.
    /// </summary>
    IEnumerator CheckGameVersion()
    {
        Debug.Log("check game version !");
        m_CheckResGo.SetActive(false);
        SetStateText(Text_CheckLocalRes);

        // Yielding on the nested coroutine makes GetInternalGameVersion run only after the
        // description has loaded or failed.
        yield return StartCoroutine(InitObbInfo());

        GetInternalGameVersion();
    }

    void GetInternalGameVersion()
    {
        // Compares the cached text with the description's version as strings: a cached "3" and a
        // version of 3 match and skip extraction. Any other cached text deletes the old
        // AssetBundles folder and re-extracts.
        string currentVersionText = ResourceManager.LoadTextFile("Cache/ObbVersion", ".txt");
        // A failed description load leaves the state null, which shows as the extraction error
        // text on the next frame.
        if (_obbState == null)
        {
            m_UnompressCurStep = UnCompressState.Error;
            return;
        }
        if (currentVersionText == _obbState.version.ToString())
        {
            m_IsIntoGameInit = true;
            return;
        }

        string persistentAssetRootPathFormat = string.Format(ASSETS_ROOT_PATH_FORMAT, m_PersistentDataPath);
        if (Directory.Exists(persistentAssetRootPathFormat))
        {
            // Deleted recursively so files from an older archive cannot remain alongside the new
            // ones.
            Directory.Delete(persistentAssetRootPathFormat, true);
        }
        StartCoroutine(UnCompressXAPKFiles());
    }

    IEnumerator UnCompressXAPKFiles()
    {
        Debug.Log("ObbDownloadUI UnCompressXAPKFiles:" + Time.time);
        // Switches the screen to the extraction panel; this coroutine is also reached directly
        // when the downloader reports completion.
        m_UnompressCurStep = UnCompressState.Staring;
        m_CellMessageGo.SetActive(false);
        m_DownloaderDashboardGo.SetActive(false);
        m_UnCompressGo.SetActive(true);

        // Returns at once when the description is already loaded, as it is after CheckGameVersion.
        yield return StartCoroutine(InitObbInfo());

        // The archive path is fetched from the Java side here, on the main thread, and handed to
        // the worker as its start argument.
        string zipFilePath = GetXAPKFilePath();
        // A zero count means the description failed to load or lists no files; it is reported as
        // an error instead of extracting, which also keeps Update's progress division off a zero
        // total.
        if (m_UncompressFilesTotalCount > 0.0f)
        {
            m_UncompressThread = new System.Threading.Thread(UncompressXAPKFile);
            m_UncompressThread.Start(zipFilePath);
        }
        else
        {
            m_UnompressCurStep = UnCompressState.Error;
        }
    }

    void UncompressXAPKFile(object obj)
    {
        Debug.Log("UncompressXAPKFile");
        // Runs on the worker thread, so it only sets plain fields; Update turns them into UI
        // changes.
        m_UnompressCurStep = UnCompressState.Compressing;
        string zipFilePath = obj.ToString();
        string destPath = string.Format(ASSETS_ROOT_PATH_FORMAT, m_PersistentDataPath);

        // Extraction runs synchronously on this thread, and the per-file and finish callbacks run
        // here too.
        UnResoucesZip.UncompressZipFile(zipFilePath, destPath, UncompressXAPKFileCallback, UncompressXAPKFileFinishCallback);
    }

    void UncompressXAPKFileCallback(int currentIndex)
    {
        // The index is the count of file entries reached so far, as UnResoucesZip reports it.
        m_UncompreesCurFileCount = currentIndex;
    }

    void UncompressXAPKFileFinishCallback()
    {
        Debug.Log("UnCompressFinish");
        string persistentObbFileStatePath = string.Format(FILE_ASSETS_PATH_FORMAT, m_PersistentDataPath, OBB_FILE_STATE_FILENAME);
        Debug.LogFormat("persistentObbFileStatePath:{0}", persistentObbFileStatePath);
        string str = _obbState.version.ToString();
        Debug.LogFormat("save:{0} at:{1}", str, persistentObbFileStatePath);
        // Stores the description's version in the cache that GetInternalGameVersion reads, so the
        // next start with the same archive skips extraction.
        ResourceManager.SaveTextFile("Cache/ObbVersion",str,".txt");
        // Set last so Update sees Done only after the version is saved.
        m_UnompressCurStep = UnCompressState.Done;
    }

    //请求配置文件
    IEnumerator InitObbInfo()
    {
        if(_obbState==null)
        {
            // Runs only while the description is unset, so later calls reuse the first successful
            // load and a failed load is tried again on the next call.
            string filePath = string.Format(ASSETS_PATH_FORMAT, m_StreamingAssetsPath, OBB_FILENAME);
            WWW www = new WWW(filePath);
            yield return www;
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                // The description's fileCount becomes the total used for the progress fraction.
                _obbState = JsonUtility.DeserializeObject<ObbState>(www.text);
                m_UncompressFilesTotalCount = _obbState.fileCount;
            }
            else
            {
                // On failure the state stays null and the total keeps its previous value, zero if
                // it was never loaded.
                Debug.Log(string.Format("ObbDownloadUI GetNeedUnCompressFilesCount error:{0}", www.error));
            }
            Debug.Log(string.Format("ObbDownloadUI GetNeedUnCompressFilesCount count:{0}", m_UncompressFilesTotalCount));
        }
    }

    void OnCheckResRetryBtnClick(GameObject go)
    {
        StartCoroutine(CheckGameVersion());
    }

    void OnDownloadBtnClick(GameObject go)
    {
        // The bool argument selects the overload that calls the Java side with the current paused
        // flag. The label is then flipped locally, and a later state callback sets it again from
        // the reported state.
        SetDownloadState(m_StatePaused);
        SetButtonPausedState(!m_StatePaused);
    }

    void OnCellMessageResumeDownloadBtnClick(GameObject go)
    {
        SetFlagsDownloadOverCellular();
    }

    void OnCellMessageWifiSettingBtnClick(GameObject Go)
    {
        OpenWifiSetting();
    }

    //communication with native

    //common
    //update now/pause button area
    void OnDownloadStateChangedCallback(string content)
    {
        // Content must be an exact DownLoadState member name, because Enum.Parse here is
        // case-sensitive and throws on unknown names. The enum overload of SetDownloadState
        // updates only the label text.
        DownLoadState state = (DownLoadState)DownLoadState.Parse(typeof(DownLoadState), content);
        SetDownloadState(state);

        // The dashboard stays shown unless a case turns it off, and the cellular prompt appears
        // only for the two cellular-permission states.
        bool showDashboard = true;
        bool showCellMessageDashboard = false;
        bool paused;
        switch (state) {
            case DownLoadState.STATE_IDLE:
            paused = false;
             break;
        case DownLoadState.STATE_FETCHING_URL:
        case DownLoadState.STATE_CONNECTING:
            showDashboard = true;
            paused = false;
             break;
        case DownLoadState.STATE_DOWNLOADING:
            paused = false;
            showDashboard = true;
             break;

        case DownLoadState.STATE_FAILED_UNLICENSED:
        case DownLoadState.STATE_FAILED_FETCHING_URL:
        case DownLoadState.STATE_FAILED_CANCELED:
        // Failures hide the dashboard and leave the button showing the resume label.
        case DownLoadState.STATE_FAILED:
            paused = true;
            showDashboard = false;
             break;

        case DownLoadState.STATE_PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION:
        case DownLoadState.STATE_PAUSED_NEED_CELLULAR_PERMISSION:
            showDashboard = false;
            paused = true;
            showCellMessageDashboard = true;
             break;

        case DownLoadState.STATE_PAUSED_BY_REQUEST:
            paused = true;
             break;

        case DownLoadState.STATE_PAUSED_ROAMING:
        case DownLoadState.STATE_PAUSED_SDCARD_UNAVAILABLE:
            paused = true;
             break;
        // Completion hands off to extraction and returns early, leaving the panels and button to
        // UnCompressXAPKFiles, which hides both panels.
        case DownLoadState.STATE_COMPLETED:
            showDashboard = false;
            paused = false;
            StartCoroutine(UnCompressXAPKFiles());
            return;
        // Other pauses, such as network unavailable or Wi-Fi needed, and STATE_FAILED_SDCARD_FULL
        // land here and keep the dashboard visible with the resume label.
        default:
            paused = true;
            showDashboard = true;
             break;
        }

        // SetActive is called only on a real change.
        if (m_DownloaderDashboardGo.activeSelf != showDashboard)
        {
            m_DownloaderDashboardGo.SetActive(showDashboard);
        }
        if (m_CellMessageGo.activeSelf != showCellMessageDashboard)
        {
            m_CellMessageGo.SetActive(showCellMessageDashboard);
        }
        SetButtonPausedState(paused);
    }

    void OnDownloadProgressChangedCallback(string content)
    {
        // Expects speedStr, fractionStr, overallTotal and overallProgress keys; the two totals are
        // parsed from their text form as long.
        JsonData jd = JsonMapper.ToObject(content);
        m_DownloadAverageSpeed.text = jd["speedStr"].ToString();
        m_DownloadProgressFraction.text = jd["fractionStr"].ToString();

        long overallTotal;
        long overallProgress;
        overallTotal = long.Parse(jd["overallTotal"].ToString());
        overallProgress = long.Parse(jd["overallProgress"].ToString()) * 100;

        Debug.Log(string.Format("OnDownloadProgressChangedCallback overallTotal:{0}   overallProgress:{1}", jd["overallTotal"].ToString(), jd["overallProgress"].ToString()));
        // Integer division first truncates to a whole percent, then the result is scaled to 0..1.
        // For 250 of 1000 this gives 25000/1000 = 25, times 0.01 = 0.25; for 333 of 1000 it gives
        // 0.33.
        m_DownloadProgress.value =(float) Math.Round((overallProgress / overallTotal*0.01f),2);
    }

    void OnCheckXAPKZipFilesCallback(string content)
    {
        Debug.Log("ObbDownloadUI OnCheckXAPKZipFilesCallback");
        // The payload is ignored; the callback only starts the version check.
        StartCoroutine(CheckGameVersion());
    }

    void CheckXAPKZipFiles()
    {
        Debug.Log("ObbDownloadUI CheckXAPKZipFiles");
    }

    void SetFlagsDownloadOverCellular()
    {
        m_JO.Call("setFlagsDownloadOverCellular_Export");
        m_CellMessageGo.SetActive(false);
    }

    void OpenWifiSetting()
    {
        m_JO.Call("openWifiSetting_Export");
    }

    void SetDownloadState(bool pause)
    {
        m_JO.Call("setDownloadState_Export", pause);
    }

    string GetXAPKFilePath()
    {
        string filePath = string.Empty;
        filePath = m_JO.Call<string>("getObbFilePath_Export");
        return filePath;
    }

    AndroidJavaClass m_jc;
    AndroidJavaObject m_Jo;
    /// <summary>
    /// Lazily creates the Java class handle and caches the instance returned by its static
    /// getInstance; AndroidJavaClass only works in an Android player.
    /// </summary>
    AndroidJavaObject m_JO
    {
        get
        {
            if (m_jc == null)
            {
                m_jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager");
            }
            if (m_Jo == null)
            {
                m_Jo = m_jc.CallStatic<AndroidJavaObject>("getInstance");
            }
            return m_Jo;
        }
    }

    //common 
    DownLoadState m_DownloadState;
    UnCompressState m_UncompressState;

    /// <summary>
    /// Updates the label only when the state changes, so repeated callbacks with the same state
    /// leave the text alone.
    /// </summary>
    void SetDownloadState(DownLoadState state)
    {
        if(m_DownloadState != state)
        {
            m_DownloadState = state;
            SetStateText(GetDownloaderStringResourceIDFromState(m_DownloadState));
        }      
    }

    /// <summary>
    /// Called every frame by Update; the comparison keeps the label from being reassigned on each
    /// frame.
    /// </summary>
    void SetUncompressState(UnCompressState state)
    {
        if (m_UncompressState != state)
        {
            m_UncompressState = state;
            SetStateText(GetUncompressXAPKFileState(state));
        }
    }

    void SetStateText(string text)
    {
        m_StateText.text = text;
    }

    bool m_StatePaused = false;
    /// <summary>
    /// m_StatePaused is the value the download button sends on its next click.
    /// </summary>
    void SetButtonPausedState(bool paused)
    {
        m_StatePaused = paused;
        m_DownloadBtnText.text = m_StatePaused ? Text_Resume:Text_Pause;
    }

    /// <summary>
    /// Returns display text, not an ID; STATE_FAILED has no case of its own and shows the default
    /// text.
    /// </summary>
    string GetDownloaderStringResourceIDFromState(DownLoadState state)
    {
        switch (state)
        {
            case DownLoadState.STATE_IDLE:
                return Text_DownLoadState_STATE_IDLE;
            case DownLoadState.STATE_FETCHING_URL:
                return Text_DownLoadState_STATE_FETCHING_URL;
            case DownLoadState.STATE_CONNECTING:
                return Text_DownLoadState_STATE_CONNECTING;
            case DownLoadState.STATE_DOWNLOADING:
                return Text_DownLoadState_STATE_DOWNLOADING;
            case DownLoadState.STATE_COMPLETED:
                return Text_DownLoadState_STATE_COMPLETED;
            case DownLoadState.STATE_PAUSED_NETWORK_UNAVAILABLE:
                return Text_DownLoadState_STATE_PAUSED_NETWORK_UNAVAILABLE;
            case DownLoadState.STATE_PAUSED_BY_REQUEST:
                return Text_DownLoadState_STATE_PAUSED_BY_REQUEST;
            case DownLoadState.STATE_PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION:
                return Text_DownLoadState_STATE_PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION;
            case DownLoadState.STATE_PAUSED_NEED_CELLULAR_PERMISSION:
                return Text_DownLoadState_STATE_PAUSED_NEED_CELLULAR_PERMISSION;
            case DownLoadState.STATE_PAUSED_WIFI_DISABLED:
                return Text_DownLoadState_STATE_PAUSED_WIFI_DISABLED;
            case DownLoadState.STATE_PAUSED_NEED_WIFI:
                return Text_DownLoadState_STATE_PAUSED_NEED_WIFI;
            case DownLoadState.STATE_PAUSED_ROAMING:
                return Text_DownLoadState_STATE_PAUSED_ROAMING;
            case DownLoadState.STATE_PAUSED_NETWORK_SETUP_FAILURE:
                return Text_DownLoadState_STATE_PAUSED_NETWORK_SETUP_FAILURE;
            case DownLoadState.STATE_PAUSED_SDCARD_UNAVAILABLE:
                return Text_DownLoadState_STATE_PAUSED_SDCARD_UNAVAILABLE;
            case DownLoadState.STATE_FAILED_UNLICENSED:
                return Text_DownLoadState_STATE_FAILED_UNLICENSED;
            case DownLoadState.STATE_FAILED_FETCHING_URL:
                return Text_DownLoadState_STATE_FAILED_FETCHING_URL;
            case DownLoadState.STATE_FAILED_SDCARD_FULL:
                return Text_DownLoadState_STATE_FAILED_SDCARD_FULL;
            case DownLoadState.STATE_FAILED_CANCELED:
                return Text_DownLoadState_STATE_FAILED_CANCELED;
            default:
                return Text_DownLoadState_Default;
        }
    }

    /// <summary>
    /// None, and any value without a case, map to an empty string.
    /// </summary>
    string GetUncompressXAPKFileState(UnCompressState state)
    {
        switch (state)
        {
            case UnCompressState.Staring:
                return Text_UnCompressState_Staring;
            case UnCompressState.Error:
                return Text_UnCompressState_Error;
            case UnCompressState.Compressing:
                return Text_UnCompressState_Compressing;
            case UnCompressState.Done:
                return Text_UnCompressState_Done;
            default:
                return string.Empty;
        }
    } 
}
