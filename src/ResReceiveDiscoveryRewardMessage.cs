/*
 * Writes an int code, then two separate reward lists, each as a short count followed by its
 * ItemInfo beans: base rewards first, treasure rewards second. Deserialize mirrors that order
 * exactly. Both lists share the ItemInfo type, so only their position tells them apart.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqReceiveDiscoveryRewardMessage: Msg 0 is success, with the base and the treasure rewards.
/// Id 907280.
/// </summary>
public class ResReceiveDiscoveryRewardMessage : Message
{
    private int _msg;

    private List<ItemInfo> _baseRewardInfos = new List<ItemInfo>();

    private List<ItemInfo> _treasureRewardInfos = new List<ItemInfo>();

    public ResReceiveDiscoveryRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _msg);
        // The base count sits between the code and the base beans; for example, 2 base rewards and
        // 1 treasure reward give code, 2, bean, bean, 1, bean.
        SerializeUtils.WriteShort(stream, (short)_baseRewardInfos.Count);
        for (int i = 0; i < _baseRewardInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _baseRewardInfos[i]);
        }
        // The treasure count follows the last base bean, so the reader finds it only after reading
        // exactly the number of base beans announced.
        SerializeUtils.WriteShort(stream, (short)_treasureRewardInfos.Count);
        for (int i = 0; i < _treasureRewardInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _treasureRewardInfos[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _msg = SerializeUtils.ReadInt(stream);
        _baseRewardInfos = new List<ItemInfo>();
        short baseRewardInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < baseRewardInfosCount; i++)
        {
            _baseRewardInfos.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
        // Each list is rebuilt, so a repeat Deserialize never keeps rewards from an earlier read.
        _treasureRewardInfos = new List<ItemInfo>();
        short treasureRewardInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < treasureRewardInfosCount; i++)
        {
            _treasureRewardInfos.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
    }

    public int Msg
    {
        get { return _msg; }
        set { _msg = value; }
    }

    public List<ItemInfo> GetBaseRewardInfos()
    {
        return _baseRewardInfos;
    }

    public List<ItemInfo> GetTreasureRewardInfos()
    {
        return _treasureRewardInfos;
    }

    public override int GetId()
    {
        return 907280;
    }
}
