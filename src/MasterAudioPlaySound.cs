/*
 * Plays a clip from a MasterAudio sound group when its UI object is clicked, when it is enabled,
 * or when Play is called. It can also stop the group on disable.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[AddComponentMenu("Custom/Audio/UI Play Sound")]
public class MasterAudioPlaySound : MonoBehaviour
{
    public enum Trigger
    {
        Custom,
        OnEnable,
        OnClick,
    }

    public enum CloseTrigger
    {
        None,
        OnDisable,
    }

    public Trigger trigger;

    public CloseTrigger closeTrigger;

    public string soundGroup = "UIFx";

    public string clickSound = string.Empty;

    /// <summary>
    /// OnClick is not a MonoBehaviour message, so it runs only when other code sends it; a disabled
    /// component ignores it.
    /// </summary>
    private void OnClick()
    {
        if (!enabled)
            return;
        if (trigger != Trigger.OnClick)
            return;

        this.Play();
    }

    private void OnEnable()
    {
        if (trigger != Trigger.OnEnable)
            return;

        this.Play();
    }

    private void OnDisable()
    {
        if (closeTrigger != CloseTrigger.OnDisable)
            return;

        // Stops every playing sound in the group, not only the one this component started.
        MasterAudio.StopAllOfSound(soundGroup);
    }

    public void Play()
    {
        // Plays at full volume with no delay; clickSound names the variation to use.
        MasterAudio.PlaySoundAndForget(soundGroup, 1.0f, null, 0.0f, clickSound);
    }
}
