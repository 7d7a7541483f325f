/*
 * Response with two ints, the current eat count followed by the time until the count next
 * increases; both are read back in that order.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ResEatFoodNumMessage : Message {

    private int _eatFoodNum; // 当前吃美食次数

    /// <summary>
    /// Holds remaining seconds, not a timestamp: 90 means a minute and a half to wait, and 0 or any
    /// negative value means the action is available now.
    /// </summary>
    private int _nextAddEatFoodTime; // 下次增加吃美食次数的时间（剩余时间，单位s），time<=0时可以操作

    public ResEatFoodNumMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _eatFoodNum); // 当前吃美食次数
        SerializeUtils.WriteInt(stream, _nextAddEatFoodTime); // 下次增加吃美食次数的时间（剩余时间，单位s），time<=0时可以操作
    }

    public override void Deserialize(System.IO.Stream stream) {
        _eatFoodNum = SerializeUtils.ReadInt(stream); // 当前吃美食次数
        _nextAddEatFoodTime = SerializeUtils.ReadInt(stream); // 下次增加吃美食次数的时间（剩余时间，单位s），time<=0时可以操作
    }

    public int EatFoodNum {
        get {
            return this._eatFoodNum;
        }
        set {
            this._eatFoodNum = value;
        }
    }
    public int NextAddEatFoodTime {
        get {
            return this._nextAddEatFoodTime;
        }
        set {
            this._nextAddEatFoodTime = value;
        }
    }

    /// <summary>
    /// Constant type id shared by every instance.
    /// </summary>
    public override int GetId () {
        return 106105;
    }
}
