/*
 * Packs the fight request as two ints, index then character, followed by two counted lists:
 * support character ids as ints and support player ids as longs. Each list is preceded by its
 * count as a short. Deserialize reads in exactly that order and must keep matching Serialize,
 * since nothing in the stream marks where one field ends.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Starts a destiny fight with a character and its supports; answered by ResDestinyFightMessage.
/// Id 906140.
/// </summary>
public class ReqDestinyFightMessage : Message
{
    private int _index;

    private int _character;

    private List<int> _supportCharacterId = new List<int>();

    private List<long> _supportPlayerId = new List<long>();

    public ReqDestinyFightMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _index);
        SerializeUtils.WriteInt(stream, _character);
        // Counts are cast to short, so a list over 32767 entries wraps: 40000 becomes -25536, and
        // Deserialize's loop then reads no entries.
        SerializeUtils.WriteShort(stream, (short)_supportCharacterId.Count);
        for (int i = 0; i < _supportCharacterId.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _supportCharacterId[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_supportPlayerId.Count);
        for (int i = 0; i < _supportPlayerId.Count; i++)
        {
            SerializeUtils.WriteLong(stream, _supportPlayerId[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _index = SerializeUtils.ReadInt(stream);
        _character = SerializeUtils.ReadInt(stream);
        // A fresh list replaces the old one, so deserializing into a reused message never appends
        // to earlier entries.
        _supportCharacterId = new List<int>();
        short supportCharacterIdCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < supportCharacterIdCount; i++)
        {
            _supportCharacterId.Add(SerializeUtils.ReadInt(stream));
        }
        _supportPlayerId = new List<long>();
        short supportPlayerIdCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < supportPlayerIdCount; i++)
        {
            _supportPlayerId.Add(SerializeUtils.ReadLong(stream));
        }
    }

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    public int Character
    {
        get { return _character; }
        set { _character = value; }
    }

    /// <summary>
    /// Stores the caller's list itself, not a copy, so later changes to that list are what
    /// Serialize sends; a null list would make Serialize fail on Count.
    /// </summary>
    public void SetSupportCharacterId(List<int> supportCharacterId)
    {
        _supportCharacterId = supportCharacterId;
    }

    public void SetSupportPlayerId(List<long> supportPlayerId)
    {
        _supportPlayerId = supportPlayerId;
    }

    public override int GetId()
    {
        return 906140;
    }
}
