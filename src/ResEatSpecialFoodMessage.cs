/*
 * Response with two ints: a result code, then the highest food id eaten today. Both methods use
 * this order, so the two fields cannot swap positions in one method alone.
 */
using System.IO;
using UnityEngine;

// clientMessageCSharp

public class ResEatSpecialFoodMessage : Message {

    private int _result; // 结果吗，0成功，1失败

    /// <summary>
    /// 0 stands for nothing eaten today, so any non-zero value is a real food id.
    /// </summary>
    private int _eatMaxSpecidFoodId; // 今天吃过美食中最大的美食ID，0标识今天没有吃过美食

    public ResEatSpecialFoodMessage()
    {
    }
    
    public override void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteInt(stream, _result); // 结果吗，0成功，1失败
        SerializeUtils.WriteInt(stream, _eatMaxSpecidFoodId); // 今天吃过美食中最大的美食ID，0标识今天没有吃过美食
    }

    public override void Deserialize(System.IO.Stream stream) {
        _result = SerializeUtils.ReadInt(stream); // 结果吗，0成功，1失败
        _eatMaxSpecidFoodId = SerializeUtils.ReadInt(stream); // 今天吃过美食中最大的美食ID，0标识今天没有吃过美食
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }
    public int EatMaxSpecidFoodId {
        get {
            return this._eatMaxSpecidFoodId;
        }
        set {
            this._eatMaxSpecidFoodId = value;
        }
    }

    public override int GetId () {
        return 106104;
    }
}
