/// <summary>
/// 按下yes或no
/// </summary>
public enum AlertClickType
{
    /// <summary>
    /// Yes is 0, No 1 and Cancel 2, in declared order.
    /// </summary>
    Yes,
    No,
    Cancel
}


/// <summary>
/// 可弹出提示框的类型
/// </summary>
public enum AlertType
{
    SimpleMessage,
    YesMessage,
    YesOrNoMessage,
    ItemsYesOrNoMessage,//吃包提示
    YesOrNoOrCancelMessage//确定取消提示
}
