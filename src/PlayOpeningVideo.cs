/*
 * Plays a full-screen opening video when a newly created player enters the battle level.
 * OnGameStart records the login manager's create-player flag. OnLevelStart needs that flag and a
 * current level equal to _levelName. It resolves the video path, plays the video and clears the
 * flag, so later level starts play nothing.
 */
using GameUpdate;
using UnityEngine;

public class PlayOpeningVideo : MonoBehaviour {
    bool                _isPlayVideo;
    public string       openVideo = "AssetBundles/Bleach.mp4";
    private string      _videoPath = "AssetBundles/rcj_lhsl_fb1/Bleach.mp4";
    public FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.CancelOnInput;
    public string       levelName = "Level1";
    string              _levelName = "LevelBattle";
    private bool _isCreatePlayerSuccess = false;

	void Awake () {
	}
	
	void OnDestroy () {
    }

    void OnGameStart(bool isInit)
    {
        // Only the initial game start refreshes the flag.
        if(!isInit) return;
        _isCreatePlayerSuccess = Singleton<LoginManager>.Instance.IsCreatePlayerSuccess;
    }

    void OnLevelStart()
    {
        if (openVideo == string.Empty) return;
        if(!_isCreatePlayerSuccess || !_levelName.Equals(Singleton<LevelManager>.Instance.CurLevel)) return; //不是在登陆时收到的进入场景，例如匹配
        string path = string.Empty;
        path = Singleton<ResourceManagerImpl>.Instance.GetResourceFileName(openVideo);
        Debug.LogFormat("videopath:{0}",path);
        // An empty resolved path, or one starting with "jar", is replaced by the fixed _videoPath.
        if(string.IsNullOrEmpty(path) || path.StartsWith("jar"))
        {
            path = _videoPath;
        }
        Handheld.PlayFullScreenMovie(path, Color.black, controlMode, FullScreenMovieScalingMode.AspectFill);
        _isPlayVideo = true;
        _isCreatePlayerSuccess = false;
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }
}
