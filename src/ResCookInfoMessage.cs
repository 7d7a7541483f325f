/*
 * Carries seven ints in one fixed order: cook exp, EatMaxSpecidFoodId, the unfinished food and its
 * stars, the eat count, the eat total and the seconds to the next added eat. Serialize and
 * Deserialize list them in the same order. Because every field is an int, swapping two lines in
 * only one method raises no error but silently moves values between properties.
 */
using System.IO;

/// <summary>
/// The cooking state: exp, the food left uneaten and the eating counts and cooldown in seconds.
/// Id 106141.
/// </summary>
public class ResCookInfoMessage : Message
{
    private int _cookExp;

    private int _eatMaxSpecidFoodId;

    private int _unfinishEatFoodId;

    private int _unfinishEatfoodStar;

    private int _eatFoodNum;

    private int _eatFoodTotalNum;

    private int _nextAddEatFoodTime;

    public ResCookInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _cookExp);
        SerializeUtils.WriteInt(stream, _eatMaxSpecidFoodId);
        SerializeUtils.WriteInt(stream, _unfinishEatFoodId);
        SerializeUtils.WriteInt(stream, _unfinishEatfoodStar);
        // EatFoodNum and EatFoodTotalNum are sent side by side as separate values, and nothing
        // here checks one against the other.
        SerializeUtils.WriteInt(stream, _eatFoodNum);
        SerializeUtils.WriteInt(stream, _eatFoodTotalNum);
        // NextAddEatFoodTime goes last, so it is the final int the reader takes.
        SerializeUtils.WriteInt(stream, _nextAddEatFoodTime);
    }

    public override void Deserialize(Stream stream)
    {
        // Each read overwrites its field in place, so a reused instance shows only the latest
        // state.
        _cookExp = SerializeUtils.ReadInt(stream);
        _eatMaxSpecidFoodId = SerializeUtils.ReadInt(stream);
        _unfinishEatFoodId = SerializeUtils.ReadInt(stream);
        _unfinishEatfoodStar = SerializeUtils.ReadInt(stream);
        _eatFoodNum = SerializeUtils.ReadInt(stream);
        _eatFoodTotalNum = SerializeUtils.ReadInt(stream);
        _nextAddEatFoodTime = SerializeUtils.ReadInt(stream);
    }

    public int CookExp
    {
        get { return _cookExp; }
        set { _cookExp = value; }
    }

    public int EatMaxSpecidFoodId
    {
        get { return _eatMaxSpecidFoodId; }
        set { _eatMaxSpecidFoodId = value; }
    }

    public int UnfinishEatFoodId
    {
        get { return _unfinishEatFoodId; }
        set { _unfinishEatFoodId = value; }
    }

    public int UnfinishEatfoodStar
    {
        get { return _unfinishEatfoodStar; }
        set { _unfinishEatfoodStar = value; }
    }

    public int EatFoodNum
    {
        get { return _eatFoodNum; }
        set { _eatFoodNum = value; }
    }

    public int EatFoodTotalNum
    {
        get { return _eatFoodTotalNum; }
        set { _eatFoodTotalNum = value; }
    }

    public int NextAddEatFoodTime
    {
        get { return _nextAddEatFoodTime; }
        set { _nextAddEatFoodTime = value; }
    }

    public override int GetId()
    {
        return 106141;
    }
}
