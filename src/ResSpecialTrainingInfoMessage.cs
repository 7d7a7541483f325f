/*
 * Carries the state of one special training: four ints (character id, buff id, bomb count and
 * HasNotNeutralizeBox) followed by a list of BoxInfo beans. Serialize writes the ints in
 * declaration order, then the list as a short count plus beans. Deserialize reads them back in
 * exactly that order, since the stream holds no field tags.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The special training in progress (CharacterId 0 when none) and its boxes.
/// </summary>
public class ResSpecialTrainingInfoMessage : Message {

    private int _characterId;
    private int _buffId;
    private int _bombNum;
    private int _hasNotNeutralizeBox;
    private List<BoxInfo> _boxInfos = new List<BoxInfo>();

    public ResSpecialTrainingInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _buffId);
        SerializeUtils.WriteInt(stream, _bombNum);
        SerializeUtils.WriteInt(stream, _hasNotNeutralizeBox);
        // The box list is last on the wire; with two boxes the stream holds the four ints, then 2,
        // then both beans. The short count limits the list to short's range.
        SerializeUtils.WriteShort(stream, (short)_boxInfos.Count);
        for (int i = 0; i < _boxInfos.Count; i ++) {
            SerializeUtils.WriteBean(stream, _boxInfos[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _characterId = SerializeUtils.ReadInt(stream);
        _buffId = SerializeUtils.ReadInt(stream);
        _bombNum = SerializeUtils.ReadInt(stream);
        _hasNotNeutralizeBox = SerializeUtils.ReadInt(stream);
        // Each read starts a new list, so boxes from an earlier message never carry over into a
        // reused instance.
        _boxInfos = new List<BoxInfo>();
        int _boxInfosLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _boxInfosLength; i ++) {
            _boxInfos.Add(SerializeUtils.ReadBean<BoxInfo>(stream));
        }
    }

    public int CharacterId {
        get {
            return this._characterId;
        }
        set {
            this._characterId = value;
        }
    }

    public int BuffId {
        get {
            return this._buffId;
        }
        set {
            this._buffId = value;
        }
    }

    public int BombNum {
        get {
            return this._bombNum;
        }
        set {
            this._bombNum = value;
        }
    }

    public int HasNotNeutralizeBox {
        get {
            return this._hasNotNeutralizeBox;
        }
        set {
            this._hasNotNeutralizeBox = value;
        }
    }

    public List<BoxInfo> GetBoxInfos () {
        return this._boxInfos;
    }
    public void SetBoxInfos (List<BoxInfo> boxInfos) {
        this._boxInfos = boxInfos;
    }

    public override int GetId () {
        return 969200;
    }
}
