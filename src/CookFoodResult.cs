/// <summary>
/// Seven cooking results valued 0 to 6, with Success at zero.
/// </summary>
public enum CookFoodResult
{
    Success,
    CookNotOpen,
    NoEatFoodTimes,
    NotEnoughCookLevel,
    NotEnoughMaterial,
    FoodNotUnlock,
    InvalidFood
}
