/// <summary>
/// None is 0; Player and Character follow as 1 and 2.
/// </summary>
public enum OpponentChangedState
{
    None = 0,    
    Player,    
    Character,
}
