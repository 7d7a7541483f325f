/// <summary>
/// 挂载点类型
/// </summary>
public enum AttachPointType
{
    /// <summary>
    /// Floor is 0, so an unset attach point means the quarter-height position.
    /// </summary>
    Floor,      //1/4位置
    Middle,     //中间位置
    Roof,       //3/4
    Specific    //策划指定位置
}
