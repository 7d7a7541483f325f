/*
 * Three int settings travel in the fixed order background volume, effect volume, control mode.
 * Both methods use that order, and neither checks ranges, so any value passes through unchanged.
 */
using System.IO;

/// <summary>
/// The player's settings kept by the server: volumes in ten-thousandths, ControllMode 0 or 1. Id
/// 917287.
/// </summary>
public class ResPlayerSettingMessage : Message
{
    private int _backgroundVolume;

    private int _effectVolume;

    private int _controllMode;

    public ResPlayerSettingMessage() { }

    public override void Serialize(Stream stream)
    {
        // For example, volumes 5000 and 10000 with mode 1 give a body of the ints 5000, 10000 and
        // 1, in that sequence.
        SerializeUtils.WriteInt(stream, _backgroundVolume);
        SerializeUtils.WriteInt(stream, _effectVolume);
        SerializeUtils.WriteInt(stream, _controllMode);
    }

    public override void Deserialize(Stream stream)
    {
        _backgroundVolume = SerializeUtils.ReadInt(stream);
        _effectVolume = SerializeUtils.ReadInt(stream);
        _controllMode = SerializeUtils.ReadInt(stream);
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

    public int ControllMode
    {
        get { return _controllMode; }
        set { _controllMode = value; }
    }

    public override int GetId()
    {
        return 917287;
    }
}
