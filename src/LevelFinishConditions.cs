/*
 * Reads the level's win and lose switches from the Inspector and applies fallbacks when none are
 * set. It packs them into a LevelFinishType flag set and registers itself with LevelFinishManager
 * on Awake. OnDestroy sets the manager's condition back to null. IsIncludeLevelWinCondition lets
 * callers test the stored flags.
 */
using UnityEngine;

// 关卡结束条件组合, 自定义
// 只有达到了自己定义的条件才能寻找目的关卡
// 多个条件可随意组合，级别相同
// mono script: level
public class LevelFinishConditions : MonoBehaviour
{
	// win type
    public bool isKillFinalBossWin = true;			// 1.干掉最后的boss
	public bool isKillAllBossWin = false;			// 2.干掉所有的boss
	public bool isClearEnemyGroupWin = false; 		// 3.消灭所有波次怪物
	public int requiredEnemyGroup;					// 3.1 需要消灭的波次
	public bool isReachKillCountWin = false;		// 4.击杀怪物数量大于等于xx个
	public int requiredKillCount = 1;				// 4.1 需要击杀的怪物数量
	public bool isAdhereToCertainTimeWin = false;	// 5.坚持xx秒
	public float adhereTime;						// 5.1 需要坚持多久


	// lose type
	public bool isTimeOutLose = true;				// 6.时间到
	public bool isMainPlayerDeadLose = true;		// 7.主角死，输
	public bool isAllPlayerDeadLose = false;		// 8.所有玩家死、主角+AI同伴全灭，输（不是最后一波）

	private void Awake()
	{
		// With no win switch set, the level falls back to killing the final boss.
		if (!isKillFinalBossWin && !isKillAllBossWin && 
			!isClearEnemyGroupWin && !isReachKillCountWin && 
			!isAdhereToCertainTimeWin)
		{
			if (Global.DEBUG)
				Debug.LogWarning("No win condition selected!");
			isKillFinalBossWin = true;
		}
		// With no lose switch set, both time-out and main-player death are turned on.
		if (!isTimeOutLose && !isMainPlayerDeadLose && !isAllPlayerDeadLose)
		{
			if (Global.DEBUG)
				Debug.LogWarning("No lose condition selected!");
			isTimeOutLose = true;
			isMainPlayerDeadLose = true;
		}
		// The flags are built before registering, so the manager's first query already sees them.
		InitLevelFinishType();
		Singleton<LevelFinishManager>.Instance.SetFinishCondition(this);
	}

	private void OnDestroy()
	{
		LevelFinishManager mgr = Singleton<LevelFinishManager>.Instance;
		if (mgr != null)
		{
			mgr.SetFinishCondition(null);
		}
	}

	
	private LevelFinishType _levelFinishType;

	private void InitLevelFinishType()
	{
		// Starts from no flags, then adds one bit for each switch that is on.
		_levelFinishType = (LevelFinishType)0;
		if (isKillFinalBossWin)
			_levelFinishType |= LevelFinishType.KillFinalBoss;
		if (isKillAllBossWin)
			_levelFinishType |= LevelFinishType.KillAllBoss;
		if (isClearEnemyGroupWin)
			_levelFinishType |= LevelFinishType.ClearEnemyGroup;
		if (isReachKillCountWin)
			_levelFinishType |= LevelFinishType.ReachKillCount;
		if (isAdhereToCertainTimeWin)
			_levelFinishType |= LevelFinishType.AdhereToCertainTime;
		if (isTimeOutLose)
			_levelFinishType |= LevelFinishType.TimeOut;
		if (isMainPlayerDeadLose)
			_levelFinishType |= LevelFinishType.MainPlayerDead;
		if (isAllPlayerDeadLose)
			_levelFinishType |= LevelFinishType.AllPlayerDead;
	}
	
	/// <summary>
	/// Returns true if any bit in winType is set. Passing KillFinalBoss | TimeOut returns true when
	/// only TimeOut is stored.
	/// </summary>
	public bool IsIncludeLevelWinCondition(LevelFinishType winType)
	{
		return (_levelFinishType & winType) != 0;
	}
}
