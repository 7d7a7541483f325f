/*
 * Carries the outcome of a swap: an int result, a list of PopStepInfo beans for the clear steps,
 * ints for step count and score, an int list for the board, and an int Die. Serialize writes them
 * in that order, each list as a short count plus entries. Deserialize reads them back in the same
 * order, since the stream carries no field markers.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reply to ReqSwapMessage: a SwapeResult, the clear steps, the new board and score.
/// </summary>
public class ResSwapResultMessage : Message {

    private int _result;
    private List<PopStepInfo> _clearStepList = new List<PopStepInfo>();
    private int _stepNum;
    private int _score;
    private List<int> _mapInfo = new List<int>();
    private int _die;

    public ResSwapResultMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteShort(stream, (short)_clearStepList.Count);
        for (int i = 0; i < _clearStepList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _clearStepList[i]);
        }
        SerializeUtils.WriteInt(stream, _stepNum);
        SerializeUtils.WriteInt(stream, _score);
        // The board is written flat as ints, so its length must stay within short's range. Nine
        // cells, for example, go out as 9 followed by nine ints, and any layout into rows is left
        // to the reader.
        SerializeUtils.WriteShort(stream, (short)_mapInfo.Count);
        for (int i = 0; i < _mapInfo.Count; i ++) {
            SerializeUtils.WriteInt(stream, _mapInfo[i]);
        }
        // Die is written last, after the board, so a reader must consume the entire board before
        // reaching it.
        SerializeUtils.WriteInt(stream, _die);
    }

    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        // All lists are rebuilt on read, so a reused instance never mixes steps from two swaps.
        _clearStepList = new List<PopStepInfo>();
        int _clearStepListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _clearStepListLength; i ++) {
            _clearStepList.Add(SerializeUtils.ReadBean<PopStepInfo>(stream));
        }
        _stepNum = SerializeUtils.ReadInt(stream);
        _score = SerializeUtils.ReadInt(stream);
        _mapInfo = new List<int>();
        int _mapInfoLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _mapInfoLength; i ++) {
            _mapInfo.Add(SerializeUtils.ReadInt(stream));
        }
        _die = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public List<PopStepInfo> GetClearStepList () {
        return this._clearStepList;
    }
    public void SetClearStepList (List<PopStepInfo> clearStepList) {
        this._clearStepList = clearStepList;
    }

    public int StepNum {
        get {
            return this._stepNum;
        }
        set {
            this._stepNum = value;
        }
    }

    public int Score {
        get {
            return this._score;
        }
        set {
            this._score = value;
        }
    }

    public List<int> GetMapInfo () {
        return this._mapInfo;
    }
    public void SetMapInfo (List<int> mapInfo) {
        this._mapInfo = mapInfo;
    }

    public int Die {
        get {
            return this._die;
        }
        set {
            this._die = value;
        }
    }

    public override int GetId () {
        return 972201;
    }
}
