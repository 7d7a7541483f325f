/*
 * Turns level and world boss events into delegate lists set in the inspector, plus a fight-start
 * cue. onFightStart can come from two paths: OnLevelStart when the opening countdown is already
 * under ABOUT_TO_START_LIMIT, or the world boss manager's FightAboutToStartEvent.
 * _receiveAboutToStartEvent lets only the first of these run it. The level and boss handlers do
 * nothing while the object is inactive in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossSceneEventTrigger : MonoBehaviour
{
    /// <summary>
    /// OpenLeftTime below this many seconds at level start counts as already about to start the
    /// fight.
    /// </summary>
    private const float ABOUT_TO_START_LIMIT = 3f; //单位：秒

    public List<EventDelegate> onLevelStart;
    public List<EventDelegate> onLevelEnd;
    public List<EventDelegate> onBossAppear;
    public List<EventDelegate> onBossDead;
    public List<EventDelegate> onFightStart;

    private bool _receiveAboutToStartEvent; //防止多次接受战斗开始事件

    void Awake()
    {
        LevelManager mgr = Singleton<LevelManager>.Instance;
        mgr.LevelStartEvent += OnLevelStart;
        mgr.LevelFinishingEvent += OnLevelFinished;

        if (onBossAppear.Count != 0)
        {
            mgr.BossAppearEvent += OnBossAppear;
        }

        if (onBossDead.Count != 0)
        {
            mgr.BossAppearEvent += OnBossDead;
        }

        WorldBossMgr worldBossMgr = Singleton<GameManager>.Instance.WorlBossMgr;
        worldBossMgr.FightAboutToStartEvent += OnFightAboutToStart;
        // The flag is reset only here, so once onFightStart has run it stays set for this object's
        // lifetime.
        _receiveAboutToStartEvent = false;
    }

    void OnDestroy()
    {
        LevelManager mgr = Singleton<LevelManager>.Instance;
        if (mgr != null)
        {
            mgr.LevelStartEvent -= OnLevelStart;
            mgr.LevelFinishingEvent -= OnLevelFinished;

            if (onBossAppear.Count != 0)
            {
                mgr.BossAppearEvent -= OnBossAppear;
            }

            if (onBossDead.Count != 0)
            {
                mgr.BossAppearEvent -= OnBossDead;
            }
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            // Removing the handler again after OnFightAboutToStart has already removed it is
            // harmless, since removing an absent delegate does nothing.
            gameManager.WorlBossMgr.FightAboutToStartEvent -= OnFightAboutToStart;
        }
    }

    private void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // When the battle is already confirmed, neither onLevelStart nor onFightStart runs at
        // level start.
        WorldBossMgr worldBossMgr = Singleton<GameManager>.Instance.WorlBossMgr;

        //世界老板Boss都是通过挑战按钮正常进入的
        if (!worldBossMgr.IsBattleConfirmed)
        {
            EventDelegate.Execute(onLevelStart);
            //当VIP挑战和普通挑战到达“3秒自动战斗前”都会收到OnLevelStart
            //因此OnLevelStart时可以判断是否处于即将自动战斗的状态，如果是则直接执行自动战斗的onFightStart动画表现
            //并设置_receiveAboutToStartEvent以免重复接受事件
            if (worldBossMgr.OpenLeftTime < ABOUT_TO_START_LIMIT)
            {
                // Example: an OpenLeftTime of 2.5 is below 3, so onFightStart runs now; at 4 it
                // waits for FightAboutToStartEvent instead.
                EventDelegate.Execute(onFightStart);
                _receiveAboutToStartEvent = true;
            }
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one has no activeInHierarchy check and acts the first time
    /// the event arrives.
    /// </summary>
    private void OnFightAboutToStart()
    {
        //这行代码必须加，防止其他关卡也收到该事件
        Singleton<GameManager>.Instance.WorlBossMgr.FightAboutToStartEvent -= OnFightAboutToStart; 
        //防止多次接受战斗开始事件
        if (!_receiveAboutToStartEvent)
        {
            EventDelegate.Execute(onFightStart);
            _receiveAboutToStartEvent = true;
        }
    }

    private void OnLevelFinished(bool _isWin)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        EventDelegate.Execute(onLevelEnd);
    }

    private void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (!isAppear)
        {
            return;
        }

        EventDelegate.Execute(onBossAppear);
    }

    private void OnBossDead(ActorBasicState actor, bool isAppear)
    { 
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (isAppear)
        {
            return;
        }

        EventDelegate.Execute(onBossDead);
    }
}
