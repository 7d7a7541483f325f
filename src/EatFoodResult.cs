/// <summary>
/// Eat food results: Success, NoGiveUp or NoFood, valued 0 to 2.
/// </summary>
public enum EatFoodResult
{
    Success,
    NoGiveUp,
    NoFood
}
