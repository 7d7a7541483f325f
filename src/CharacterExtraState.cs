/// <summary>
/// Extra character states 0 to 2; ExplorationCharacter aliases Exploration at two.
/// </summary>
public enum CharacterExtraState
{
    None = 0,
    InEscort = 1,// 正在护送
    Exploration = 2, //探险中
    ExplorationCharacter = Exploration,
}
