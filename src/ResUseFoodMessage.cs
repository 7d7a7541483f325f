/*
 * Reports the outcome of eating a food as six ints: result, type, food id, cook experience and two
 * eat counts. Serialize and Deserialize move them in that exact order with no count or tag between
 * them, so the reader relies on position alone.
 */
using System.IO;

/// <summary>
/// Reply to ReqUseFoodMessage; Result 0 is success, Type an EatFoodType.
/// </summary>
public class ResUseFoodMessage : Message {

    private int _result;
    private int _type;
    private int _foodId;
    private int _cookExp;
    private int _eatFoodNum;
    private int _eatFoodTotalNum;

    public ResUseFoodMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteInt(stream, _foodId);
        SerializeUtils.WriteInt(stream, _cookExp);
        SerializeUtils.WriteInt(stream, _eatFoodNum);
        SerializeUtils.WriteInt(stream, _eatFoodTotalNum);
    }

    /// <summary>
    /// Each ReadInt fills the field at the position Serialize wrote it. If Serialize gained a field
    /// after _result, the reader would take that value as _type, and every later value would shift
    /// by one.
    /// </summary>
    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        _type = SerializeUtils.ReadInt(stream);
        _foodId = SerializeUtils.ReadInt(stream);
        _cookExp = SerializeUtils.ReadInt(stream);
        _eatFoodNum = SerializeUtils.ReadInt(stream);
        _eatFoodTotalNum = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public int FoodId {
        get {
            return this._foodId;
        }
        set {
            this._foodId = value;
        }
    }

    public int CookExp {
        get {
            return this._cookExp;
        }
        set {
            this._cookExp = value;
        }
    }

    /// <summary>
    /// EatFoodNum and EatFoodTotalNum are separate ints, and the code does not tie one to the
    /// other.
    /// </summary>
    public int EatFoodNum {
        get {
            return this._eatFoodNum;
        }
        set {
            this._eatFoodNum = value;
        }
    }

    public int EatFoodTotalNum {
        get {
            return this._eatFoodTotalNum;
        }
        set {
            this._eatFoodTotalNum = value;
        }
    }

    public override int GetId () {
        return 106230;
    }
}
