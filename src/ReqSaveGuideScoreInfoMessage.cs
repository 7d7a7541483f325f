/*
 * Request with two ints, the guide type and then the operation, in that fixed order for both
 * writing and reading.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ReqSaveGuideScoreInfoMessage : Message {

    /// <summary>
    /// Both fields default to 0, which is neither of the codes 1 or 2 listed in the notes, so an
    /// unset field goes out as an unlisted value.
    /// </summary>
    private int _guideType; // 引导类型，1日常副本引导，2突破引导

    private int _operationType; // 操作类型，1开启引导，2关闭

    public ReqSaveGuideScoreInfoMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _guideType); // 引导类型，1日常副本引导，2突破引导
        SerializeUtils.WriteInt(stream, _operationType); // 操作类型，1开启引导，2关闭
    }

    public override void Deserialize(System.IO.Stream stream) {
        _guideType = SerializeUtils.ReadInt(stream); // 引导类型，1日常副本引导，2突破引导
        _operationType = SerializeUtils.ReadInt(stream); // 操作类型，1开启引导，2关闭
    }

    public int GuideType {
        get {
            return this._guideType;
        }
        set {
            this._guideType = value;
        }
    }
    public int OperationType {
        get {
            return this._operationType;
        }
        set {
            this._operationType = value;
        }
    }

    /// <summary>
    /// Constant type id shared by every instance.
    /// </summary>
    public override int GetId () {
        return 213204;
    }
}
