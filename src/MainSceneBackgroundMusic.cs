/*
 * Plays background music chosen by main-scene type or by open UI panel through the
 * BackgroundMusicPlaylistController. On the first level load where a MainSceneManager exists, it
 * subscribes to scene and panel events, builds lookup dictionaries from the inspector lists and
 * plays the current scene's clip. Opening a mapped panel switches to that panel's clip, and
 * closing one returns to the scene clip. _curMusic prevents the clip already playing from being
 * triggered again.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

[AddComponentMenu("Custom/Audio/Main Scene Background Music Config")]
public class MainSceneBackgroundMusic : MonoBehaviour
{
    [System.Serializable]
    public struct SceneMusic
    {
        public SceneType type;
        public string music;
    }

    [System.Serializable]
    public struct PanelMusic
    {
        public PanelType type;
        public string music;
    }

    public List<SceneMusic> sceneMusicList;
    public List<PanelMusic> panelMusicList;

    /// <summary>
    /// Built once from the lists. For a duplicate type the first entry is kept and later ones only
    /// log a warning in debug builds.
    /// </summary>
    private Dictionary<SceneType, string> _sceneMusicDict = new Dictionary<SceneType, string>();
    private Dictionary<PanelType, string> _panelMusicDict = new Dictionary<PanelType, string>();

    /// <summary>
    /// Makes setup run once, and tells OnDestroy whether the scene and panel handlers need
    /// removing.
    /// </summary>
    private bool _initialized = false;
    private string _curMusic;

    private void Awake()
    {
        var levelManager = Singleton<LevelManager>.Instance;
        // Setup is deferred to level load. Levels without a MainSceneManager are skipped and setup
        // is retried on the next load.
        levelManager.LevelLoadedEvent += OnLevelLoaded;
    }

    private void OnLevelLoaded()
    {
        var mainSceneManager = SceneSingleton<MainSceneManager>.Instance;
        if(mainSceneManager == null)
        {
            return;
        }

        if(_initialized)
        {
            return;
        }

        // 监听scene和panel的Open/Close事件
        mainSceneManager.OnSceneChangedEvent += OnSceneChanged;

        var uiManager = Singleton<UIManager>.Instance;
        uiManager.OnPanelStartOpenEvent += OnPanelOpen;
        uiManager.OnPanelFinishCloseEvent += OnPanelClose;

        // 建立字典, 方便查询
        for (int i = 0; i < sceneMusicList.Count; ++i)
        {
            var config = sceneMusicList[i];
            if(_sceneMusicDict.ContainsKey(config.type))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Duplicated music config for: " + config.type);
                }
            }
            else
            {
                _sceneMusicDict.Add(config.type, config.music);
            }
        }

        for (int i = 0; i < panelMusicList.Count; ++i)
        {
            var config = panelMusicList[i];
            if(_panelMusicDict.ContainsKey(config.type))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Duplicated music config for: " + config.type);
                }
            }
            else
            {
                _panelMusicDict.Add(config.type, config.music);
            }
        }

        // Plays the entry scene's music at once, as an entering scene change would.
        OnSceneChanged(false);

        _initialized = true;
    }

    private void OnDestroy()
    {
        var levelManager = Singleton<LevelManager>.Instance;
        if(levelManager != null)
        {
            levelManager.LevelLoadedEvent -= OnLevelLoaded;
        }

        // Scene and panel handlers are only added once initialized, so there is nothing more to
        // remove otherwise.
        if (!_initialized)
        {
            return;
        }

        var mainSceneManager = SceneSingleton<MainSceneManager>.Instance;
        if (mainSceneManager != null)
        {
            mainSceneManager.OnSceneChangedEvent -= OnSceneChanged;
        }

        var uiManager = Singleton<UIManager>.Instance;
        if (uiManager != null)
        {
            uiManager.OnPanelStartOpenEvent -= OnPanelOpen;
            uiManager.OnPanelFinishCloseEvent -= OnPanelClose;
        }
    }

    private void OnSceneChanged(bool isLeave)
    {
        // Leave notifications are ignored; the music changes when the next scene is entered.
        if (isLeave)
        {
            return;
        }

        this.PlayMusic(SceneSingleton<MainSceneManager>.Instance.CurSceneType);
    }

    private void PlayMusic(SceneType sceneType)
    {
        string music;
        // A scene type with no entry leaves the current music playing.
        if(_sceneMusicDict.TryGetValue(sceneType, out music))
        {
            this.PlayMusic(music);
        }
    }

    private void OnPanelOpen(PanelType panelType)
    {
        string music;
        if(_panelMusicDict.TryGetValue(panelType, out music))
        {
            this.PlayMusic(music);
        }
    }

    private void OnPanelClose(PanelType panelType)
    {
        // Only panels with their own music restore the scene music on close; other panels never
        // changed it.
        if (_panelMusicDict.ContainsKey(panelType))
        {
            // 由于close之前它的preType已经被置成curType，所以这里用preType来播放
            var mainManager = SceneSingleton<MainSceneManager>.Instance;
            var sceneType = ((mainManager.IsInTransition) ? (mainManager.PreSceneType) : (mainManager.CurSceneType));
            PlayMusic(sceneType);
        }
    }

    private void PlayMusic(string music)
    {
        // Skips triggering the same clip twice, for example when closing a panel whose scene clip
        // is already current.
        if(_curMusic == music)
        {
            return;
        }

        _curMusic = music;
        var playlistController = PlaylistController.InstanceByName("BackgroundMusicPlaylistController");
        if(playlistController != null)
        {
            playlistController.TriggerPlaylistClip(_curMusic);
        }
    }
}
