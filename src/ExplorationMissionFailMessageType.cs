/// <summary>
/// Backed by byte, so every value must stay within 0 to 255.
/// </summary>
public enum ExplorationMissionFailMessageType : byte
{
    Accept,// 接受探索
    SpeedUp,// 急速完成探险任务
    GetRewards,// 领取探险任务
    RefreshMission,//刷新出来的探险任务
}
