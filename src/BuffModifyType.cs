public enum BuffModifyType
{
    /// <summary>
    /// Add is 0, so an unset modify type adds directly.
    /// </summary>
    Add,    //直接增加
    Reset,   //取当前值comConst和新值newConst中较大的赋值
    ResetToInit, //当前值补充到初始值(两个值相等则移除此属性)
}
