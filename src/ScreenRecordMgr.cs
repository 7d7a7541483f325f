/*
 * Drives WeRec screen recording around battles. StartRecording starts a capture and, on success,
 * registers a timer whose Tick callback compares elapsed SystemTime with the VideoRecordingSetting
 * entry with id 1. Tick stops recording once RecordingTime is reached, or once MinRecordingTime
 * has passed and no battle is running, and a battle-end event also stops it. The timer is
 * cancelled when the recorder reports it has stopped, or when a stop request returns anything
 * other than MinTimeLimit. A stop refused as too short therefore keeps the timer alive to try
 * again.
 */
using UnityEngine;
using WeRec;

/// <summary>
/// 本模块实现游戏录屏逻辑
/// </summary>
public class ScreenRecordMgr : Singleton<ScreenRecordMgr>
{
    private float _startRecordTime;
    private TimerEvent _recordingTimerEvent;

    protected override void Awake()
    {
        base.Awake();
        Singleton<GameManager>.Instance.Battle.OnBattleEndEvent += OnBattleEnd;
        WeRecHelper.getRecorder().RecordingStateChangedEvent += OnRecordingStateChanged;
    }

    protected override void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.Battle.OnBattleEndEvent -= OnBattleEnd;
        }
        WeRecHelper.getRecorder().RecordingStateChangedEvent -= OnRecordingStateChanged;
        // StopRecording also cancels the timer, so no Tick callback survives this object.
        StopRecording();
        base.OnDestroy();
    }

    private void OnRecordingStateChanged(bool isRecording)
    {
        if(!isRecording)
        {
            CancelTimer();
        }
    }
    
    private void OnBattleEnd()
    {
        StopRecording();
    }

    /// <summary>
    /// 开始录屏
    /// </summary>
    public void StartRecording()
    {
        WeRec.StartRecordResult result = WeRecHelper.startRecording();
        if (result == StartRecordResult.Success)
        {
            //开启录屏定时器
            CancelTimer();
            // The CancelTimer call just above leaves only one Tick callback when recording
            // restarts. Elapsed time is measured from this SystemTime value: a start at 100 with
            // RecordingTime 60 makes Tick request a stop once SystemTime reaches 160.
            _startRecordTime = Singleton<TimeManager>.Instance.SystemTime;
            _recordingTimerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        }
    }

    /// <summary>
    /// 录屏每帧调用
    /// </summary>
    void Tick()
    {
        var config = Singleton<ConfigManager>.Instance.VideoRecordingSetting.GetConfigById(1);
        float deltaTime = Singleton<TimeManager>.Instance.SystemTime - _startRecordTime;
        // Before MinRecordingTime has elapsed, leaving battle does not end the recording.
        if (deltaTime >= config.MinRecordingTime)
        {
            bool isInBatte = Singleton<GameManager>.Instance.Battle.IsInBattle;
            if (!isInBatte)
            {
                StopRecording();
            }
        }
        if (deltaTime >= config.RecordingTime)
        {
            StopRecording();
        }
    }

    private void CancelTimer()
    {
        if (_recordingTimerEvent != null)
        {
            _recordingTimerEvent.Cancel();
            _recordingTimerEvent = null;
        }
    }

    /// <summary>
    /// 结束录屏
    /// </summary>
    public void StopRecording()
    {
        WeRec.StopRecordResult result = WeRecHelper.stopRecordingAndAutoPlay();
        // A MinTimeLimit result keeps the timer, so later ticks call StopRecording again.
        if (result != StopRecordResult.MinTimeLimit)
        {
            CancelTimer();
        }
    }

    public void StartWeRecPlugin()
    {
        if (Singleton<GameManager>.Instance.Battle.IsInBattle)
        {
            return;
        }
        WeRecHelper.startWeRecPlugin();
    }

    /// <summary>
    /// 当前设备是否支持录屏
    /// </summary>
    public bool IsSupportRecord
    {
        // Compares the raw value returned by isSupport against 1.
        get { return WeRecHelper.isSupport() != 1; }
    }

    /// <summary>
    /// 功能是否开启
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            if (!WeRecHelper.IsEnabled()) return false;
            // Outside battle only the plugin switch matters; in battle the device must also
            // support recording.
            return !Singleton<GameManager>.Instance.Battle.IsInBattle ||IsSupportRecord;
        }
    }
}
