using System.IO;
using System.Collections.Generic;

/// <summary>
/// Sent after login: whether the client is in store review, and the channel labels (pf) for which
/// asynchronous loading is open.
/// </summary>
public class ResAuditStateMessage : Message {
    private int _state; // 0:审核 1:非审核
    private List<string> _pfList = new List<string>(); // channel labels

    public ResAuditStateMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _state);
        SerializeUtils.WriteShort(stream, (short)_pfList.Count);
        for (int i = 0; i < _pfList.Count; i ++) {
            SerializeUtils.WriteString(stream, _pfList[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _state = SerializeUtils.ReadInt(stream);
        _pfList = new List<string>();
        int _pfListLength = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _pfListLength; i ++) {
            _pfList.Add(SerializeUtils.ReadString(stream));
        }
    }

    public int State {
        get {
            return this._state;
        }
        set {
            this._state = value;
        }
    }
    public List<string> GetPfList () {
        return this._pfList;
    }

    public override int GetId () {
        return 100108;
    }
}
