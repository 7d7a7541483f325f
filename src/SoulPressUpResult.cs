/// <summary>
/// Success is 0, so a default value reads as success.
/// </summary>
public enum SoulPressUpResult
{
    Success,        //成功
    StageNotEnough, //阶数不足
    ItemNotEnough,  //材料不足
    MaxLevel,       //已满
    NotOpen,        //尚未开启
    InvalidSoulPress, //非法武魂
}
