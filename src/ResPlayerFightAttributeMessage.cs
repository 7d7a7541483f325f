/*
 * Sends a global attribute bean followed by a short-counted list of per-character beans. Serialize
 * and Deserialize walk the same order: the single bean first, then the count, then each entry.
 * Nothing here links a list entry to the global bean.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's global battle attributes and each of his characters' attributes. Id 901280.
/// </summary>
public class ResPlayerFightAttributeMessage : Message
{
    private GlobalBattleAttributeInfo _gbAttributeInfo = new GlobalBattleAttributeInfo();

    private List<CharacterAttributeInfo> _characterAttributeInfo = new List<CharacterAttributeInfo>();

    public ResPlayerFightAttributeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _gbAttributeInfo);
        // The count tells the reader how many CharacterAttributeInfo beans follow; for example, a
        // list of 3 writes 3 and then three beans.
        SerializeUtils.WriteShort(stream, (short)_characterAttributeInfo.Count);
        for (int i = 0; i < _characterAttributeInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _characterAttributeInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _gbAttributeInfo = SerializeUtils.ReadBean<GlobalBattleAttributeInfo>(stream);
        // The list is rebuilt before the count is read, so a message deserialized twice never
        // mixes entries from both reads.
        _characterAttributeInfo = new List<CharacterAttributeInfo>();
        short characterAttributeInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < characterAttributeInfoCount; i++)
        {
            _characterAttributeInfo.Add(SerializeUtils.ReadBean<CharacterAttributeInfo>(stream));
        }
    }

    public GlobalBattleAttributeInfo GbAttributeInfo
    {
        get { return _gbAttributeInfo; }
        set { _gbAttributeInfo = value; }
    }

    public List<CharacterAttributeInfo> GetCharacterAttributeInfo()
    {
        return _characterAttributeInfo;
    }

    public override int GetId()
    {
        return 901280;
    }
}
