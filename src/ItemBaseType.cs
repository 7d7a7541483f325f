/// <summary>
/// Normal is 0 and the rest follow by order.
/// </summary>
public enum ItemBaseType
{
    Normal = 0,
    SoulPiece,          //魂匣碎片
    Strengthen,         //强化
    Food,               //食材
    Fashion,            //体验装
}
