/*
 * Holds the player's music volume, effect volume and control mode, and pushes them to the audio
 * and battle settings. The volume setters forward only changed values to PersistentAudioSettings.
 * Apply pushes all three values at once. SetControllMode updates the battle configuration and can
 * report the new mode to the server.
 */
using DarkTonic.MasterAudio;
using Newtonsoft.Json;

public class GameSetting
{
    private float _backgroundVolume;
    private float _effectVolume;
    private ControllMode _controllMode;

    public GameSetting()
    {
        _backgroundVolume = 1f;
        _effectVolume = 1f;
        _controllMode = ControllMode.Manual;
    }

    public float BackgroundVolume
    {
        get
        {
            return _backgroundVolume;
        }
        set
        {
            if (_backgroundVolume == value)
            {
                return;
            }

            _backgroundVolume = value;
            PersistentAudioSettings.MusicVolume = value;
        }
    }

    public float EffectVolume
    {
        get
        {
            return _effectVolume;
        }
        set
        {
            if (_effectVolume == value)
            {
                return;
            }

            _effectVolume = value;
            PersistentAudioSettings.MixerVolume = value;
        }
    }

    /// <summary>
    /// Newtonsoft.Json ignores a private setter unless the property carries this attribute, so the
    /// attribute lets a cached control mode be restored during deserialization.
    /// </summary>
    [JsonProperty]
    public ControllMode ControllMode
    {
        get
        {
            return _controllMode;
        }
        private set
        {
            _controllMode = value;
        }
    }

    /// <summary>
    /// The constructor sets the fields directly without touching audio or battle settings, so this
    /// call is what makes a fresh or freshly loaded setting take effect.
    /// </summary>
    public void Apply()
    {
        PersistentAudioSettings.MusicVolume = _backgroundVolume;
        PersistentAudioSettings.MixerVolume = _effectVolume;
        Singleton<BattleConfigManager>.Instance.ControllMode = _controllMode;
    }

    /// <summary>
    /// Pass needSync as false when the mode came from the server, so that it is not sent back.
    /// </summary>
    public void SetControllMode(ControllMode controllMode, bool needSync = true)
    {
        if (_controllMode == controllMode)
        {
            return;
        }

        _controllMode = controllMode;
        Singleton<BattleConfigManager>.Instance.ControllMode = _controllMode;
        if (needSync)
        {
            GameSettingMgr.ReqSyncPlayerControllMode(_controllMode);
        }
    }
}
