/*
 * Sends the player's characters as a short count followed by one CharacterInfos bean each, in list
 * order. Deserialize reads the count and then that many beans into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's characters. Id 917243.
/// </summary>
public class ResCharacterInfoMessage : Message
{
    private List<CharacterInfos> _characterInfo = new List<CharacterInfos>();

    public ResCharacterInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        // At most 32767 characters fit the short count. GetCharacterInfo returns this same list,
        // so callers fill it before Serialize.
        SerializeUtils.WriteShort(stream, (short)_characterInfo.Count);
        for (int i = 0; i < _characterInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _characterInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _characterInfo = new List<CharacterInfos>();
        short characterInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < characterInfoCount; i++)
        {
            _characterInfo.Add(SerializeUtils.ReadBean<CharacterInfos>(stream));
        }
    }

    public List<CharacterInfos> GetCharacterInfo()
    {
        return _characterInfo;
    }

    public override int GetId()
    {
        return 917243;
    }
}
