/*
 * Carries the player's own red packet totals as a SelfRedPacketInfo bean, then the received
 * packets, then the sent packets. Each list is written as a short count followed by RedPacketInfo
 * beans. Deserialize reads in exactly that order: bean, received list, sent list. Both lists share
 * one bean type, so swapping the two blocks on one side would still parse but put received packets
 * in the sent list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqOpenRedPacketRecordMessage: the player's own totals and the red packets he received and
/// sent. Id 942281.
/// </summary>
public class ResOpenRedPacketRecordMessage : Message
{
    private SelfRedPacketInfo _selfRedPacketInfo = new SelfRedPacketInfo();

    private List<RedPacketInfo> _receiveRedPacket = new List<RedPacketInfo>();

    private List<RedPacketInfo> _sendRedPacket = new List<RedPacketInfo>();

    public ResOpenRedPacketRecordMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _selfRedPacketInfo);
        SerializeUtils.WriteShort(stream, (short)_receiveRedPacket.Count);
        for (int i = 0; i < _receiveRedPacket.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _receiveRedPacket[i]);
        }
        // The sent block follows directly after the last received bean. For example, one received
        // packet and none sent write bean, 1, packet, 0.
        SerializeUtils.WriteShort(stream, (short)_sendRedPacket.Count);
        for (int i = 0; i < _sendRedPacket.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _sendRedPacket[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _selfRedPacketInfo = SerializeUtils.ReadBean<SelfRedPacketInfo>(stream);
        _receiveRedPacket = new List<RedPacketInfo>();
        short receiveRedPacketCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < receiveRedPacketCount; i++)
        {
            _receiveRedPacket.Add(SerializeUtils.ReadBean<RedPacketInfo>(stream));
        }
        // Each list is rebuilt, so lists taken earlier through the getters keep their old
        // contents.
        _sendRedPacket = new List<RedPacketInfo>();
        short sendRedPacketCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < sendRedPacketCount; i++)
        {
            _sendRedPacket.Add(SerializeUtils.ReadBean<RedPacketInfo>(stream));
        }
    }

    public SelfRedPacketInfo SelfRedPacketInfo
    {
        get { return _selfRedPacketInfo; }
        set { _selfRedPacketInfo = value; }
    }

    public List<RedPacketInfo> GetReceiveRedPacket()
    {
        return _receiveRedPacket;
    }

    public List<RedPacketInfo> GetSendRedPacket()
    {
        return _sendRedPacket;
    }

    public override int GetId()
    {
        return 942281;
    }
}
