/*
 * Sends the type int and then the own character ids as a short count followed by one int each.
 * Deserialize reads the same layout into a new list. For example, type 1 with characters [8, 9,
 * 10] goes out as 1, 3, 8, 9, 10.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Starts a top arena battle against the opponent team of one rarity (Type); answered by ResStartTopArenaBattleMessage.
/// </summary>
public class ReqStartTopArenaBattleMessage : Message {

    /// <summary>
    /// Written before the list, so the reader takes it first.
    /// </summary>
    private int _type;
    private List<int> _characterIds = new List<int>();

    public ReqStartTopArenaBattleMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _type);
        // Short count ahead of the ints; an empty list writes just 0.
        SerializeUtils.WriteShort(stream, (short)_characterIds.Count);
        for (int i = 0; i < _characterIds.Count; i ++) {
            SerializeUtils.WriteInt(stream, _characterIds[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _type = SerializeUtils.ReadInt(stream);
        // A new list, so one given to SetCharacterIds is not filled by reading.
        _characterIds = new List<int>();
        int _characterIdsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _characterIdsLength; i ++) {
            _characterIds.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public List<int> GetCharacterIds () {
        return this._characterIds;
    }
    public void SetCharacterIds (List<int> characterIds) {
        this._characterIds = characterIds;
    }

    public override int GetId () {
        return 964100;
    }
}
