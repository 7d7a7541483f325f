/*
 * A short count followed by that many CampInfo beans, in list order. GetInfos returns the live
 * list, so a sender fills it before Serialize.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The camp activities to add. Id 903240.
/// </summary>
public class ResCampInfosMessage : Message
{
    private List<CampInfo> _infos = new List<CampInfo>();

    public ResCampInfosMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_infos.Count);
        for (int i = 0; i < _infos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _infos[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // Starting a fresh list means a second Deserialize replaces entries rather than appending
        // them, and a count of zero or less leaves the list empty.
        _infos = new List<CampInfo>();
        short infosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < infosCount; i++)
        {
            _infos.Add(SerializeUtils.ReadBean<CampInfo>(stream));
        }
    }

    public List<CampInfo> GetInfos()
    {
        return _infos;
    }

    public override int GetId()
    {
        return 903240;
    }
}
