/// <summary>
/// The values are powers of two, so conditions can be combined as bit flags, e.g. 1 | 32 = 33 is
/// KillFinalBoss plus TimeOut.
/// </summary>
public enum LevelFinishType
{
	KillFinalBoss	= 1,	// 杀死最终boss
	KillAllBoss		= 2,	// 杀死所有boss
	ClearEnemyGroup = 4,	// 杀光所有敌人
	ReachKillCount	= 8,	// 达到击杀数
	AdhereToCertainTime = 16, //坚持n秒
	TimeOut			= 32,	// 超时
	MainPlayerDead	= 64,	// 主玩家死亡
	AllPlayerDead	= 128,	// 所有玩家死亡
	MainPlayerDeadLose = MainPlayerDead,
	AllPlayerDeadLose = AllPlayerDead,
}
