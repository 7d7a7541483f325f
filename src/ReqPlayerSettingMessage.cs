/*
 * Carries five ints in fixed order: operation, background volume, effect volume, notification flag
 * and control mode; Deserialize reads the same five in the same order. The class checks no ranges,
 * so any int is written as given. On the ten-thousandths scale, a volume of 5000 means half
 * volume.
 */
using System.IO;

/// <summary>
/// Sends or asks for the player's settings: Operation is the OperationType; volumes are in ten-
/// thousandths, ShowNotification 0 means shown, ControllMode 0 or 1. Id 917184.
/// </summary>
public class ReqPlayerSettingMessage : Message
{
    private int _operation;

    private int _backgroundVolume;

    private int _effectVolume;

    private int _showNotification;

    private int _controllMode;

    /// <summary>
    /// A default-constructed message has every field at 0, which on the stated scales means muted
    /// volumes, notifications shown and control mode 0.
    /// </summary>
    public ReqPlayerSettingMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _operation);
        SerializeUtils.WriteInt(stream, _backgroundVolume);
        SerializeUtils.WriteInt(stream, _effectVolume);
        SerializeUtils.WriteInt(stream, _showNotification);
        SerializeUtils.WriteInt(stream, _controllMode);
    }

    public override void Deserialize(Stream stream)
    {
        _operation = SerializeUtils.ReadInt(stream);
        _backgroundVolume = SerializeUtils.ReadInt(stream);
        _effectVolume = SerializeUtils.ReadInt(stream);
        _showNotification = SerializeUtils.ReadInt(stream);
        _controllMode = SerializeUtils.ReadInt(stream);
    }

    public int Operation
    {
        get { return _operation; }
        set { _operation = value; }
    }

    public int BackgroundVolume
    {
        get { return _backgroundVolume; }
        set { _backgroundVolume = value; }
    }

    public int EffectVolume
    {
        get { return _effectVolume; }
        set { _effectVolume = value; }
    }

    public int ShowNotification
    {
        get { return _showNotification; }
        set { _showNotification = value; }
    }

    public int ControllMode
    {
        get { return _controllMode; }
        set { _controllMode = value; }
    }

    public override int GetId()
    {
        return 917184;
    }
}
