/// <summary>
/// Shop is 0 and the rest count up implicitly, so member order sets each number.
/// </summary>
public enum GangSystemType : int 
{
    Shop = 0,   //商店
    Acitivity,  //副本
    GangAssist,//公会助战
    GangBag,    //公会红包
    GangBuild,  //公会建筑
    GangWish,   //公会心愿
    GangInfo,   //公会基本信息
}
