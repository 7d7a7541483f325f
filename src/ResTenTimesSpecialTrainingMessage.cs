/*
 * Carries a training result, a character id, a buff id and a list of OnceSpecialTrainingInfo beans
 * to and from a stream. Serialize and Deserialize walk the fields in the same fixed order. The two
 * methods must change together, or every field after the first difference is read from the wrong
 * place.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reply to ReqTenTimesSpecialTrainingMessage; Result is a StartManyTrainingResult.
/// </summary>
public class ResTenTimesSpecialTrainingMessage : Message {

    private int _result;
    private int _characterId;
    private int _buffId;
    private List<OnceSpecialTrainingInfo> _trainingInfoList = new List<OnceSpecialTrainingInfo>();

    public ResTenTimesSpecialTrainingMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _buffId);
        // The list length goes out as a short before the beans, so Deserialize knows how many to
        // read back.
        SerializeUtils.WriteShort(stream, (short)_trainingInfoList.Count);
        for (int i = 0; i < _trainingInfoList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _trainingInfoList[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
        _buffId = SerializeUtils.ReadInt(stream);
        // A fresh list replaces the old one, so a list taken earlier from GetTrainingInfoList
        // keeps its old contents.
        _trainingInfoList = new List<OnceSpecialTrainingInfo>();
        int _trainingInfoListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _trainingInfoListLength; i ++) {
            _trainingInfoList.Add(SerializeUtils.ReadBean<OnceSpecialTrainingInfo>(stream));
        }
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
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

    /// <summary>
    /// Returns the live list, not a copy, so changes made to it show up in the next Serialize.
    /// </summary>
    public List<OnceSpecialTrainingInfo> GetTrainingInfoList () {
        return this._trainingInfoList;
    }
    public void SetTrainingInfoList (List<OnceSpecialTrainingInfo> trainingInfoList) {
        this._trainingInfoList = trainingInfoList;
    }

    public override int GetId () {
        return 969201;
    }
}
