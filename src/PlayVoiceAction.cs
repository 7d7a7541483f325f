/*
 * Task action that plays one voice clip through the level background music instance and completes
 * right after. A flag chooses between the guide-voice playlist and the plain voice call.
 */
using UnityEngine;

public class PlayVoiceAction : TaskAction
{
    #region Member

    private string _voice;
    private bool _useGuideVoicePlaylist;

    #endregion

    #region Interface

    public string Voice
    {
        get { return _voice; }
        set { _voice = value; }
    }

    public bool UseGuideVoicePlaylist
    {
        get { return _useGuideVoicePlaylist; }
        set { _useGuideVoicePlaylist = value; }
    }

    #endregion

    #region Init

    public PlayVoiceAction() { }

    public PlayVoiceAction(string voice, bool useGuideVoicePlaylist)
    {
        _voice = voice;
        _useGuideVoicePlaylist = useGuideVoicePlaylist;
    }

    protected override void OnEnable()
    {
        LevelBackgroundMusic lbm = LevelBackgroundMusic.Instance;
        // With no music instance the action returns without playing, and IsSuccess stays unset by
        // this code.
        if (lbm == null)
        {
            return;
        }

        if (_useGuideVoicePlaylist)
        {
            lbm.PlayGuideVoice(_voice);
        }
        else
        {
            lbm.PlayVoice(_voice);
        }
        // Success is set straight after the play call; no playback callback is awaited.
        IsSuccess = true;
    }

    protected override void OnDisable() { }

    #endregion
}
