/*
 * Activates the actor's MasterAudio sound group on Load and releases its serialized audio clips
 * through Resources.UnloadAsset on Unload.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ActorSoundList : MonoBehaviour
{
    public string soundGroup = null;
    public AudioClip[] audioClipList = null;

    public void Load()
    {
        MasterAudioGroup audioGroup = MasterAudio.GrabGroup(soundGroup, true);
        // If MasterAudio finds no group by that name, nothing is activated.
        if (audioGroup != null)
            audioGroup.gameObject.SetActive(true);
    }

    public void Unload()
    {
        for (int i = 0; i < audioClipList.Length; ++i)
        {
            AudioClip audioClip = audioClipList[i];
            Resources.UnloadAsset(audioClip);
        }
    }
}
