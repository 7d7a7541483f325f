/// <summary>
/// None is 0, so a default update means no action.
/// </summary>
public enum LimitTimeChallengeUpdateType
{
	None,           //啥也不做
	Add,            //添加
    ProgressUpdate, //进度更新
    Finish,         //成功挑战
	Rewarded,       //奖励更新
    LeftTimeUpdate, //剩余时间更新
	TimeOverRemoved, //时间已过移除
}
