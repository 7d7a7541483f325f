/*
 * Carries three ints in a fixed order: result, food id and food stars. Serialize and Deserialize
 * must list them identically, since values are matched only by position.
 */
using System.IO;

/// <summary>
/// Reply to ReqCookFoodMessage: Result 0 is success, then the food and its stars. Id 106140.
/// </summary>
public class ResCookFoodMessage : Message
{
    private int _result;

    private int _foodId;

    private int _foodStar;

    public ResCookFoodMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _foodId);
        SerializeUtils.WriteInt(stream, _foodStar);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        // Food id and stars are read whatever the result, because the writer always sends all
        // three fields.
        _foodId = SerializeUtils.ReadInt(stream);
        _foodStar = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int FoodId
    {
        get { return _foodId; }
        set { _foodId = value; }
    }

    public int FoodStar
    {
        get { return _foodStar; }
        set { _foodStar = value; }
    }

    public override int GetId()
    {
        return 106140;
    }
}
