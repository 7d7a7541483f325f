/*
 * Drives three MasterAudio playlist controllers from LevelManager and GameManager events:
 * background music, voice and guide voice. OnGameLoaded finds the controllers by name and records
 * the music and Default bus volumes that later restores fade back to. When a level starts loading,
 * the music fades out and cached voice playlists are forgotten. Level start fades the music back
 * in and plays DefaultMusic if it is set. Playing a voice ducks music and the Default bus, and a
 * voice controller's SongEnded event restores them. Voice playlist prefabs are loaded by id,
 * cached for the level and shown or hidden rather than reloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

/// <summary>
/// Handles background music and voice playlists of the level scene.
/// </summary>
public class LevelBackgroundMusic : Singleton<LevelBackgroundMusic>
{
    /// <summary>
    /// One level-to-clip pair. GetBackgroundMusic scans these in order and the first match wins, so
    /// a later entry for the same level is ignored.
    /// </summary>
    [System.Serializable]
    public class MusicConfig
    {        
        public string level;
        public string music;
    }

    /// <summary>
    /// Clip triggered by OnLevelFinished; when this is empty, the music fades to silence instead.
    /// </summary>
    public string levelFinishMusic;
    public List<LevelBackgroundMusic.MusicConfig> musicConfigList;

    // All voice playlist.
    private List<Transform> _voicePlaylists = new List<Transform>();
    /// <summary>
    /// The voice playlist object that is active now. LoadVoicePlaylist compares its name to skip
    /// reloading and hides it before switching.
    /// </summary>
    private Transform _curVoicePlaylist = null;
    /// <summary>
    /// Prefixes for prefab paths: VOICE_PLAYLIST_PREFIX + 12 gives "VoicePlaylist_12", which also
    /// becomes the created instance's name.
    /// </summary>
    public const string VOICE_PLAYLIST_PREFIX = "VoicePlaylist_";
    public const string GUIDE_VOICE_PLAYLIST_PREFIX = "GuideVoicePlaylist_";

    // All background music of this level.
    private PlaylistController _backGroundMusicPlaylistController = null;
    private PlaylistController _voicePlaylistController = null;
    private PlaylistController _guideVoicePlaylistController = null;

    /// <summary>
    /// Seconds for the fade-out when loading starts or a level finishes without a finish clip, and
    /// for the fade-in on level start.
    /// </summary>
    public float levelLoadFadeTime = 0.8f;
    public float backgroundMusicFadeTime = 0.5f;
    public float minBackgroundMusicVolume = 0.2f;// Background music will fade to this volume when play voice.
    public float battleFxFadeTime = 0.3f;
    public float minBattleFxVolume = 0.2f;// BattleFx sound will fade to this volume when play voice.

    /// <summary>
    /// Fade time for the YunVa handlers, shorter than the voice ducking fades.
    /// </summary>
    private const float START_RECORD_FADE_TIME = 0.1f;

    /// <summary>
    /// Restore target after ducking. OnGameLoaded reads it from the background controller; it stays
    /// 1.0 if that controller is absent.
    /// </summary>
    private float _backGroundMusicDefaultVolume = 1.0f;
    /// <summary>
    /// Default bus restore target. OnGameStart reads it again if it was captured as zero or less.
    /// </summary>
    private float _defaultBusDefaultVolume = 1.0f;

    /// <summary>
    /// Clip for OnLevelStart. It is cleared when a level starts loading, so it must be set after
    /// that event for each level.
    /// </summary>
    private string _defaultMusic = string.Empty;
    public string DefaultMusic
    {
        get { return _defaultMusic; }
        set { _defaultMusic = value; }
    }

    /// <summary>
    /// Called when instance has be created, only be called once when the life circle of Level instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Subscribed in Awake; OnDestroy removes the same handlers.
        var levelManager = Singleton<LevelManager>.Instance;
        levelManager.LevelLoadedEvent += OnLevelLoaded;
        levelManager.LevelStartEvent += OnLevelStart;
        levelManager.LevelFinishedEvent += OnLevelFinished;
        levelManager.LevelStartLoadingEvent += OnLevelStartLoading;

        var gameManager = Singleton<GameManager>.Instance;
        gameManager.GameLoadedEvent += OnGameLoaded;
        gameManager.GameStartEvent += OnGameStart;
    }

    /// <summary>
    /// Called when instance is destroyed, only be called once when the life circle of Level instance.
    /// </summary>
    protected override void OnDestroy()
    {
        // Either manager may be null at teardown, so each is checked before unsubscribing.
        var levelManager = Singleton<LevelManager>.Instance;
        if (levelManager != null)
        {
            levelManager.LevelLoadedEvent -= OnLevelLoaded;
            levelManager.LevelStartEvent -= OnLevelStart;
            levelManager.LevelFinishedEvent -= OnLevelFinished;
            levelManager.LevelStartLoadingEvent -= OnLevelStartLoading;
        }

        var gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GameLoadedEvent -= OnGameLoaded;
            gameManager.GameStartEvent -= OnGameStart;
        }

        // These were subscribed in OnGameLoaded, and both share the OnVoiceEnded handler.
        if (_voicePlaylistController != null)
        {
            _voicePlaylistController.SongEnded -= OnVoiceEnded;
        }
        if (_guideVoicePlaylistController != null)
        {
            _guideVoicePlaylistController.SongEnded -= OnVoiceEnded;
        }

        base.OnDestroy();
    }
    
    #region Callbacks
    private void OnGameLoaded()
    {
        // Controllers are found by name. A missing one stays null, and each method that uses it
        // returns early or skips that step.
        _voicePlaylistController = PlaylistController.InstanceByName("VoicePlaylistController");
        if (_voicePlaylistController != null)
        {
            _voicePlaylistController.SongEnded += OnVoiceEnded;
        }

        _guideVoicePlaylistController = PlaylistController.InstanceByName("GuideVoicePlaylistController");
        if (_guideVoicePlaylistController != null)
        {
            _guideVoicePlaylistController.SongEnded += OnVoiceEnded;
        }

        _backGroundMusicPlaylistController = PlaylistController.InstanceByName("BackgroundMusicPlaylistController");
        if (_backGroundMusicPlaylistController != null)
        {
            // Captured before any fade changes it, so with a configured 0.8, OnLevelStart and
            // OnVoiceEnded fade back to 0.8.
            _backGroundMusicDefaultVolume = _backGroundMusicPlaylistController._playlistVolume;
        }

        var globalBus = MasterAudio.GrabBusByName("Default");
        // Falls back to 1.0 when no Default bus exists.
        _defaultBusDefaultVolume = globalBus != null ? globalBus.volume : 1.0f;
    }

    private void OnGameStart(bool isInit)
    {
        // A zero captured at load would make every restore fade the Default bus to silence, so it
        // is read again here.
        if(_defaultBusDefaultVolume <= 0.0f)
        {
            var globalBus = MasterAudio.GrabBusByName("Default");
            _defaultBusDefaultVolume = globalBus != null ? globalBus.volume : 1.0f;
        }
    }

    private void OnLevelLoaded()
    {
        if (_backGroundMusicPlaylistController != null)
        {
    	    _backGroundMusicPlaylistController.ForceChangePlaylist("Background playlist");
        }
    }

    private void OnLevelStartLoading(string levelName)
    {
        if(_backGroundMusicPlaylistController != null)
        {
            // Fades to silence over levelLoadFadeTime; OnLevelStart later fades back to the
            // captured default.
            _backGroundMusicPlaylistController.FadeToVolume(0.0f, levelLoadFadeTime, null);
        }        

        // Forget all voice playlists when level start loading.
        _curVoicePlaylist = null;
        // Cached playlist instances are only dropped from the list here, not destroyed or
        // deactivated.
        _voicePlaylists.Clear();
        _defaultMusic = string.Empty;
    }

    private void OnLevelStart()
    {
        if (_backGroundMusicPlaylistController != null)
        {
            // Forcing zero first makes the fade-in always start from silence, even if the loading
            // fade had not finished.
            _backGroundMusicPlaylistController.PlaylistVolume = 0.0f;
            _backGroundMusicPlaylistController.FadeToVolume(_backGroundMusicDefaultVolume, levelLoadFadeTime, null);
        }

        // With no DefaultMusic, only the fade-in happens and no clip is triggered.
        if (string.IsNullOrEmpty(_defaultMusic))
        {
            return;
        }

        if (_backGroundMusicPlaylistController != null)
        {
            _backGroundMusicPlaylistController.TriggerPlaylistClip(_defaultMusic);
        }
    }

    private void OnLevelFinished()
    {
        if (_backGroundMusicPlaylistController == null)
        {
            return;
        }

        // An empty finish clip means a fade-out. Otherwise the finish clip is triggered without
        // changing the volume.
        if (string.IsNullOrEmpty(levelFinishMusic))
        {
            _backGroundMusicPlaylistController.FadeToVolume(0.0f, levelLoadFadeTime, null);
        }
        else
        {
            _backGroundMusicPlaylistController.TriggerPlaylistClip(levelFinishMusic);
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Linear search that returns the first matching entry's music, or null when no level matches
    /// or the list is empty.
    /// </summary>
    private string GetBackgroundMusic(string level)
    {
        for (int i = 0; i < musicConfigList.Count; ++i)
        {
            var config = musicConfigList[i];
            if(config.level == level)
            {
                return config.music;
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing if the guide controller is missing or the path is unknown. It also does nothing
    /// if a playlist named "Guide voice playlist" already exists, so after id 3 is loaded, a call
    /// with id 4 returns early.
    /// </summary>
    public void ChangeGuideVoicePlaylist(int voiceId)
    {
        if (_guideVoicePlaylistController == null)
        {
            return;
        }

        string prefabPath = GUIDE_VOICE_PLAYLIST_PREFIX + voiceId;
        if (Singleton<ConfigManager>.Instance.ResourcePath.Path.GetPath(prefabPath) == string.Empty)
        {
            return;
        }

        // Check if playlist is already loaded.
        var playlist = MasterAudio.GrabPlaylist("Guide voice playlist", false);
        if (playlist != null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("You already have guide voice playlist {0}!", "Guide voice playlist"));
            }

            return;
        }

        // Unlike voice playlists, this instance is neither renamed nor tracked in a list.
        var voicePlaylistAsset = Singleton<ResourcesManager>.Instance.LoadAsset<GameObject>(prefabPath);
        if (voicePlaylistAsset != null)
        {
            ResourcesManager.CreateInstance<GameObject>(voicePlaylistAsset);
            _guideVoicePlaylistController.ForceChangePlaylist("Guide voice playlist");
        }
    }

    /// <summary>
    /// Load voice playlist by id.
    /// </summary>
    public bool LoadVoicePlaylist(int voiceId)
    {
        // Returns false without changing state if the path is unknown. Otherwise it hides the
        // current playlist, then re-shows a cached one with the same name or loads, names and
        // caches a new one.
        string voicePrefab = VOICE_PLAYLIST_PREFIX + voiceId;
        if (Singleton<ConfigManager>.Instance.ResourcePath.Path.FindPath(voicePrefab) == string.Empty)
        {            
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("Voice playlist {0} prefab not find!", voiceId);
            }
            return false;
        }

        // If same playlist has already played.
        if (_curVoicePlaylist != null && _curVoicePlaylist.name == voicePrefab)
        {
            // Same id as the active playlist, so nothing is hidden or reloaded.
            return true;
        }

        // Disable current playlist.
        if (_curVoicePlaylist != null)
        {
            // Hidden rather than destroyed, so it can be reactivated from _voicePlaylists later in
            // this level.
            _curVoicePlaylist.gameObject.SetActive(false);
        }

        // Check if a equal playlist is already exist.
        _curVoicePlaylist = _voicePlaylists.Find((Transform playlist)=>{
            return playlist.name == voicePrefab;
        });

        // If the asset fails to load, _curVoicePlaylist stays null, no playlist is active and the
        // method returns false.
        if(_curVoicePlaylist != null)
        {
            _curVoicePlaylist.gameObject.SetActive(true);
        }
        else
        {
            // Create new playlist by id.
            var voicePlaylistAsset = Singleton<ResourcesManager>.Instance.LoadAsset<GameObject>(voicePrefab);
            if(voicePlaylistAsset != null)
            {
                var go = ResourceManager.CreateInstance<GameObject>(voicePlaylistAsset);
                // Named after the prefab path so the name checks above can find it again.
                go.name = voicePrefab;
                _curVoicePlaylist = go.transform;
                _voicePlaylists.Add(_curVoicePlaylist);
            }
        }
        return _curVoicePlaylist != null;
    }

    /// <summary>
    /// Change current voice playlist.
    /// </summary>
    public void ChangeVoicePlaylist(int voiceId)
    {
        // The controller switches to "Voice playlist" only when a playlist object for the id is
        // now active.
        if(_voicePlaylistController != null)
        {
            if(LoadVoicePlaylist(voiceId))
            {
                _voicePlaylistController.ForceChangePlaylist("Voice playlist");
            }         
        }
    }

    public void PlayVoice(string voice)
    {
        if (_voicePlaylistController == null)
        {
            return;
        }
        _voicePlaylistController.TriggerPlaylistClip(voice);
        // Ducks music and the Default bus to the minimum volumes; with defaults, music goes to 0.2
        // over 0.5 s and the bus to 0.2 over 0.3 s until OnVoiceEnded restores them.
        FadeBGMAndBattleFxSound(minBackgroundMusicVolume, backgroundMusicFadeTime, minBattleFxVolume, battleFxFadeTime);
    }

    public void PlayGuideVoice(string voice)
    {
        if (_guideVoicePlaylistController == null)
        {
            return;
        }
        _guideVoicePlaylistController.TriggerPlaylistClip(voice);
        FadeBGMAndBattleFxSound(minBackgroundMusicVolume, backgroundMusicFadeTime, minBattleFxVolume, battleFxFadeTime);
    }

    // Fade background music and battleFx sound
    private void FadeBGMAndBattleFxSound(float musicVolume, float musicFadeTime, float fxVolume, float fxFadeTime)
    {
        // Each target is faded on its own; a missing controller or bus only skips that half.
        if (_backGroundMusicPlaylistController != null)
        {
            _backGroundMusicPlaylistController.FadeToVolume(musicVolume, musicFadeTime, null);
        }

        if(MasterAudio.GrabBusByName("Default") != null)
        {
            MasterAudio.FadeBusToVolume("Default", fxVolume, fxFadeTime);
        }
    }

    private void OnVoiceEnded(string songName)
    {
        // Restores both volumes to the values captured at game load, whichever voice controller
        // raised the event.
        FadeBGMAndBattleFxSound(_backGroundMusicDefaultVolume, backgroundMusicFadeTime, _defaultBusDefaultVolume, battleFxFadeTime);
    }

    #region YunVa

    private void OnYunVaRecordStart()
    {
        // Recording start silences music and the Default bus over 0.1 seconds.
        FadeBGMAndBattleFxSound(0, START_RECORD_FADE_TIME, 0, START_RECORD_FADE_TIME);
    }

    private void OnYunVaRecordEnd()
    {
        FadeBGMAndBattleFxSound(_backGroundMusicDefaultVolume, START_RECORD_FADE_TIME, _defaultBusDefaultVolume, START_RECORD_FADE_TIME);
    }

    private void OnYunVaVoiceStart()
    {
        FadeBGMAndBattleFxSound(0, START_RECORD_FADE_TIME, 0, START_RECORD_FADE_TIME);
    }

    private void OnYunVaVoiceEnd(bool isLastPlayAction)
    {
        // Volumes are restored only when isLastPlayAction is true; otherwise they stay at zero.
        if (isLastPlayAction)
        {
            FadeBGMAndBattleFxSound(_backGroundMusicDefaultVolume, START_RECORD_FADE_TIME, _defaultBusDefaultVolume, START_RECORD_FADE_TIME);
        }
    }

    #endregion // YunVa

    #endregion
}
