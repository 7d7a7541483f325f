/// <summary>
/// Explicit codes 0 to 3; the default value is Simple.
/// </summary>
public enum ItemIconType
{
    Simple = 0,
    HasNum = 1,
    Empty = 2,
    Item_No_Click = 3,
}
