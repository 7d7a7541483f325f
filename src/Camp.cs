/// <summary>
/// 阵营
/// </summary>
public enum Camp
{
    Player = 0, //我方阵营
    Enemy, //敌方阵营

    /// <summary>
    /// MaxCount is 2, the number of camps, and is not a camp itself.
    /// </summary>
    MaxCount,  
    CampA = Player,
    Self = Player,
}
