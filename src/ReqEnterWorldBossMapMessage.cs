/*
 * Packs the entry request as the character id as an int, then two counted lists: support character
 * ids as ints and support player ids as longs, each preceded by a short count. Deserialize reads
 * the same fields in the same order, and the two methods must change together because the stream
 * holds no field markers.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Enters the world boss with a character and its supports; answered by
/// ResEnterWorldBossMapMessage. Id 915141.
/// </summary>
public class ReqEnterWorldBossMapMessage : Message
{
    private int _charId;

    private List<int> _supportCharacterId = new List<int>();

    private List<long> _supportPlayerId = new List<long>();

    public ReqEnterWorldBossMapMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _charId);
        // The cast to short limits each list to 32767 entries: 32768 wraps to -32768, and the
        // reading loop then adds nothing.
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
        _charId = SerializeUtils.ReadInt(stream);
        // Building a new list before reading keeps a reused message from mixing old entries with
        // the ones just read.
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

    public int CharId
    {
        get { return _charId; }
        set { _charId = value; }
    }

    /// <summary>
    /// Keeps a reference to the caller's list, so edits made to it before Serialize are sent;
    /// passing null makes Serialize fail on Count.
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
        return 915141;
    }
}
