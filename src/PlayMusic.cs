/*
 * Triggers one named clip on a playlist controller found by name when Play is called; nothing
 * happens if the controller isn't found.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[AddComponentMenu("Custom/Audio/Play Music")]
public class PlayMusic : MonoBehaviour
{
    public string music;

    public string playlist = "BackgroundMusicPlaylistController";

    public void Play()
    {
        var playlistController = PlaylistController.InstanceByName(playlist);        
        if(playlistController != null)
        {
            playlistController.TriggerPlaylistClip(music);
        }
    }
}
