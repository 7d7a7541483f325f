/*
 * Lists who received one guild gift bag. Serialize writes the bag id and the owner as longs, then
 * a short count and that many GangBagReceiveInfo beans, and Deserialize reads them in the same
 * order into a new list.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Who received the guild gift bag BagId of the player Owner.
/// </summary>
public class ResViewGangBagReceiveDetailMessage : Message {

    /// <summary>
    /// Both ids are 64-bit longs and go through WriteLong and ReadLong, not the int calls.
    /// </summary>
    private long _bagId;
    private long _owner;
    private List<GangBagReceiveInfo> _receiveInfos = new List<GangBagReceiveInfo>();

    public ResViewGangBagReceiveDetailMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteLong(stream, _bagId);
        SerializeUtils.WriteLong(stream, _owner);
        SerializeUtils.WriteShort(stream, (short)_receiveInfos.Count);
        for (int i = 0; i < _receiveInfos.Count; i ++) {
            SerializeUtils.WriteBean(stream, _receiveInfos[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _bagId = SerializeUtils.ReadLong(stream);
        _owner = SerializeUtils.ReadLong(stream);
        // The list is rebuilt only after both longs are read, because the count sits after them on
        // the stream.
        _receiveInfos = new List<GangBagReceiveInfo>();
        int _receiveInfosLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _receiveInfosLength; i ++) {
            _receiveInfos.Add(SerializeUtils.ReadBean<GangBagReceiveInfo>(stream));
        }
    }

    public long BagId {
        get {
            return this._bagId;
        }
        set {
            this._bagId = value;
        }
    }

    public long Owner {
        get {
            return this._owner;
        }
        set {
            this._owner = value;
        }
    }

    /// <summary>
    /// Returns the live list.
    /// </summary>
    public List<GangBagReceiveInfo> GetReceiveInfos () {
        return this._receiveInfos;
    }
    public void SetReceiveInfos (List<GangBagReceiveInfo> receiveInfos) {
        this._receiveInfos = receiveInfos;
    }

    public override int GetId () {
        return 966203;
    }
}
