/// <summary>
/// Implicit values; OneKeyApply is 0.
/// </summary>
public enum LockBtnType
{
    OneKeyApply = 0,//无屏蔽公会列表->“一键申请”按钮
    SearchListChange,//无屏蔽搜索列表变更->“搜索”按钮
}
