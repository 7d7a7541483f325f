/*
 * Sends a named voice to LevelBackgroundMusic's voice or guide voice playlist on Play, and does
 * nothing when no instance exists.
 */
using UnityEngine;

[AddComponentMenu("Custom/Audio/Play Voice")]
public class PlayVoice : MonoBehaviour
{
    public bool useGuideVoicePlaylist;
    public string voice;

    public void Play()
    {
        LevelBackgroundMusic lbm = LevelBackgroundMusic.Instance;
        if (lbm == null)
        {
            return;
        }

        if (useGuideVoicePlaylist)
        {
            lbm.PlayGuideVoice(voice);
        }
        else
        {
            lbm.PlayVoice(voice);
        }
    }
}
