using UnityEngine;

/// <summary>
/// Static front for the screen recorder; every call goes through one lazily made Recorder.
/// </summary>
public class WeRecHelper
{
    private static Recorder recorder_ = null;
    /// <summary>
    /// initialize must call begin in unity Awake method
    /// </summary>
    /// <param name="gameId">gameId must be set right!!!!。</param>
    public static void initialize(int gameId){
        getRecorder().initialize(gameId);
    }

    /// <summary>
    /// start record.must invoke initialize before this method.
    /// </summary>
    public static WeRec.StartRecordResult startRecording()
    {
        return getRecorder().startRecording();
    }

    /// <summary>
    /// stop recording
    /// </summary>
    public static WeRec.StopRecordResult stopRecording()
    {
        return getRecorder().stopRecording();
    }

    /// <summary>
    /// stop recording and autoPlay the record video, this work only android !
    /// </summary>
    public static WeRec.StopRecordResult stopRecordingAndAutoPlay()
    {
        return getRecorder().stopRecordingAndAutoPlay();
    }

    /// <summary>
    /// isRecording ? true:false
    /// </summary>
    public static bool isRecording()
    {
        return getRecorder().isRecording();
    }

    /// <summary>
    /// set open extends Parame property, this must invoke Before startRecording invoked
    /// </summary>
    public static void setProperty(string key, object value)
    {
        getRecorder().setProperty(key, value);
    }

    /// <summary>
    /// Whether the WeRec plugin is enabled, android only
    /// </summary>
    public static bool IsEnabled()
    {
        return getRecorder().IsEnabled();
    }

    /// <summary>
    /// isSupport
    /// </summary>
    public static int isSupport()
    {
        return getRecorder().isSupport();
    }

    /// <summary>
    /// check device compatibility
    /// </summary>
    public static void isSupport(GameObject werecListener, long delayTime = 500)
    {
        getRecorder().isSupport(werecListener, delayTime);
    }

    /// <summary>
    /// set Video property,fps and rate for video quality,default fps = 30,rate = 800_000
    /// </summary>
    /// <param name="fps">frame rate</param>
    /// <param name="rate">video rate</param>
    public static void setVideoProperty(int fps, long rate)
    {
        getRecorder().setVideoProperty(fps, rate);
    }

    /// <summary>
    /// set max record duration, this override max duration value in screen record
    /// </summary>
    /// <param name="duration">duration</param>
    public static void setMaxRecDuration(long duration)
    {
        getRecorder().setMaxRecDuration(duration);
    }

    /// <summary>
    /// set max record duration, this override min duration value in screen record
    /// </summary>
    /// <param name="duration">duration</param>
    public static void setMinRecDuration(long duration)
    {
        getRecorder().setMinRecDuration(duration);
    }

    /// <summary>
    /// Start WeRec detection device loss plugin, android only
    /// </summary>
    public static void startWeRecPlugin()
    {
        getRecorder().startWeRecPlugin();
    }

    /// <summary>
    /// set only record game audio, android only
    /// </summary>
    /// <param name="isOnlyGameAudio">only record game audio, true is only record game audio, false is other audio</param>
    public static void onlyRecordGameAudio(bool isOnlyGameAudio) {
        getRecorder().onlyRecordGameAudio(isOnlyGameAudio);
    }

    public static Recorder getRecorder() {
        if (recorder_ == null){
            // x86 devices get the plain base Recorder; the instance is made once and kept for the
            // whole process.
            if (Global.IsX86()){
                recorder_ = new WeRecHelper.Recorder();
            } else{
                recorder_ = new WeRecAndroidRecorder();
            }
        }
        return recorder_;
    }

    /// <summary>
    /// Base recorder with no-op defaults: starting always fails, stopping succeeds and isRecording
    /// is false.
    /// </summary>
    public class Recorder{
        public event Callback<bool> RecordingStateChangedEvent;

        protected bool _isRecording = false;
        /// <summary>
        /// The change event fires only when the value really changes, not on every one-second tick.
        /// </summary>
        protected bool IsRecording
        {
            set
            {
                if (_isRecording == value)
                {
                    return;
                }
                _isRecording = value;
                if (RecordingStateChangedEvent != null)
                {
                    RecordingStateChangedEvent(_isRecording);
                }
            }
        }

        private TimerEvent _recordingTimerEvent = null;

        public Recorder()
        {
            // Polls isRecording once a second on unscaled time, so the poll keeps running while
            // the game is paused.
            _recordingTimerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        }

        private void CancelTimer()
        {
            if (_recordingTimerEvent != null)
            {
                _recordingTimerEvent.Cancel();
                _recordingTimerEvent = null;
            }
        }

        private void Tick()
        {
            IsRecording = isRecording();
        }

        public virtual void initialize(int gameId) {}
        public virtual WeRec.StartRecordResult startRecording() { return WeRec.StartRecordResult.Failed; }

        public virtual WeRec.StopRecordResult stopRecording() { return WeRec.StopRecordResult.Success; }

        public virtual WeRec.StopRecordResult stopRecordingAndAutoPlay() { return WeRec.StopRecordResult.Success; }

        public virtual bool isRecording() { return false; }

        public virtual void setProperty(string key, object value) { }

        public virtual int isSupport() { return 1; }

        public virtual bool IsEnabled() { return false; }

        public virtual void isSupport(GameObject werecListener, long delayTime) { }

        public virtual void setVideoProperty(int fps, long rate) { }

        public virtual void setMaxRecDuration(long duration) { }

        public virtual void setMinRecDuration(long duration) { }

        public virtual void startWeRecPlugin() { }

        public virtual void onlyRecordGameAudio(bool isOnlyGameAudio) { }
    }
}
