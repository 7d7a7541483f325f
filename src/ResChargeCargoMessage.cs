/*
 * Sends the cargo list as a short count and that many EscortPlayerDetailInfo beans, then three
 * ints. Deserialize reads in the same order, so the three ints are found only after every cargo
 * bean has been consumed.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The cargo list, the changes left, and the seconds left of the transport and of the change
/// cooldown. Id 810146.
/// </summary>
public class ResChargeCargoMessage : Message
{
    private List<EscortPlayerDetailInfo> _cargoList = new List<EscortPlayerDetailInfo>();

    private int _chargeOverNum;

    private int _lastTime;

    private int _cdTime;

    public ResChargeCargoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_cargoList.Count);
        for (int i = 0; i < _cargoList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _cargoList[i]);
        }
        // The three ints follow the list with no count or marker, so the reader locates them
        // purely by position. Keep this order in both methods.
        SerializeUtils.WriteInt(stream, _chargeOverNum);
        SerializeUtils.WriteInt(stream, _lastTime);
        SerializeUtils.WriteInt(stream, _cdTime);
    }

    public override void Deserialize(Stream stream)
    {
        // Starting a new list means a list taken earlier from GetCargoList is not changed by this
        // read.
        _cargoList = new List<EscortPlayerDetailInfo>();
        short cargoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < cargoListCount; i++)
        {
            _cargoList.Add(SerializeUtils.ReadBean<EscortPlayerDetailInfo>(stream));
        }
        _chargeOverNum = SerializeUtils.ReadInt(stream);
        _lastTime = SerializeUtils.ReadInt(stream);
        _cdTime = SerializeUtils.ReadInt(stream);
    }

    public List<EscortPlayerDetailInfo> GetCargoList()
    {
        return _cargoList;
    }

    public int ChargeOverNum
    {
        get { return _chargeOverNum; }
        set { _chargeOverNum = value; }
    }

    public int LastTime
    {
        get { return _lastTime; }
        set { _lastTime = value; }
    }

    public int CdTime
    {
        get { return _cdTime; }
        set { _cdTime = value; }
    }

    public override int GetId()
    {
        return 810146;
    }
}
