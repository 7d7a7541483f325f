public enum EatFoodType
{
    /// <summary>
    /// Eat is 0, so an unset choice means eat.
    /// </summary>
    Eat,//吃
    GiveUp//放弃
}
