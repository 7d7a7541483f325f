/*
 * Sends a list of CampInfoExtend beans as a short count followed by each bean in list order.
 * Deserialize reads the count back and then that many beans.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The extended camp activities to add. Id 903241.
/// </summary>
public class ResCampInfosExtendMessage : Message
{
    private List<CampInfoExtend> _infos = new List<CampInfoExtend>();

    public ResCampInfosExtendMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count goes out as a short, so the list must hold at most 32767 entries for the
        // reader to see the true length.
        SerializeUtils.WriteShort(stream, (short)_infos.Count);
        for (int i = 0; i < _infos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _infos[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _infos = new List<CampInfoExtend>();
        short infosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < infosCount; i++)
        {
            _infos.Add(SerializeUtils.ReadBean<CampInfoExtend>(stream));
        }
    }

    public List<CampInfoExtend> GetInfos()
    {
        return _infos;
    }

    public override int GetId()
    {
        return 903241;
    }
}
