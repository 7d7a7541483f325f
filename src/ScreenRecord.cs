/*
 * Binds a record button and a plugin button to ScreenRecordMgr and keeps the recording and stopped
 * indicators in sync with the recorder. The state is read once in OnEnable and afterwards pushed
 * by the recorder's RecordingStateChangedEvent, which is subscribed in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;

public class ScreenRecord : MonoBehaviour
{
    #region Members

    public UIButton btnRecord;
    public UIButton btnWeRecPlugin;
    public GameObject recording;
    public GameObject stopRecord;

    #endregion

    #region Mono

    void Awake()
    {
        WeRecHelper.getRecorder().RecordingStateChangedEvent += OnRecordingStateChanged;
        if (btnRecord != null)
        {
            EventDelegate.Add(btnRecord.onClick, OnRecording);
        }
        if (btnWeRecPlugin != null)
        {
            EventDelegate.Add(btnWeRecPlugin.onClick, OnWeRecPlugin);
        }
    }

    void OnDestroy()
    {
        WeRecHelper.getRecorder().RecordingStateChangedEvent -= OnRecordingStateChanged;
    }

    void OnEnable()
    {
        // Hides the whole widget when screen recording is disabled; the indicators are still
        // synced, so they are correct if the widget is shown later.
        gameObject.SetActive(Singleton<ScreenRecordMgr>.Instance.IsEnabled);
        UpdateRecordingState(WeRecHelper.isRecording());
    }

    #endregion

    #region Private Method

    private void OnRecordingStateChanged(bool isRecording)
    {
        UpdateRecordingState(isRecording);
    }

    /// <summary>
    /// Keeps exactly one indicator active: recording while recording, stopRecord otherwise; either
    /// may be unbound and is then skipped.
    /// </summary>
    private void UpdateRecordingState(bool isRecording)
    {
        if (recording != null)
        {
            recording.SetActive(isRecording);
        }
        if (stopRecord != null)
        {
            stopRecord.SetActive(!isRecording);
        }
    }

    private void OnRecording()
    {
        // The button toggles, so the recorder's current state decides whether this click stops or
        // starts recording.
        ScreenRecordMgr mgr = Singleton<ScreenRecordMgr>.Instance;

        // 如果正在录屏, 关闭并保存
        if (WeRecHelper.isRecording())
        {
            mgr.StopRecording();
        }
        else
        {
            mgr.StartRecording();
        }
    }

    /// <summary>
    /// 拉起weRec插件
    /// </summary>
    private void OnWeRecPlugin()
    {
        Singleton<ScreenRecordMgr>.Instance.StartWeRecPlugin();
    }

    #endregion
}
