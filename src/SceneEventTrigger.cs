/*
 * Turns LevelManager events into delegate lists set in the inspector: level start, level
 * finishing, the skip-guide and spawn-finish scene events, and boss appearance or death.
 * Subscriptions are made in Awake and removed in OnDestroy, so the handlers still receive events
 * while the object is inactive, and each one checks activeInHierarchy before running anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onLevelStart;
    public List<EventDelegate> onLevelEnd;
    public List<EventDelegate> onBossAppear;
    public List<EventDelegate> onBossDead;
    public List<EventDelegate> onSkipGuide;
    public List<EventDelegate> onSpawnFinish;

    void Awake()
    {
        LevelManager mgr = Singleton<LevelManager>.Instance;
        mgr.LevelStartEvent += OnLevelStart;
        mgr.LevelFinishingEvent += OnLevelFinished;
        mgr.LevelSceneEvent += OnLevelSceneAction;

        // Boss handlers are attached only when their lists were non-empty at Awake; OnDestroy
        // repeats the same count checks so it removes just what was added.
        if (onBossAppear.Count != 0)
        {
            mgr.BossAppearEvent += OnBossAppear;
        }

        if (onBossDead.Count != 0)
        {
            // Boss death arrives through BossAppearEvent too; OnBossDead acts on the false flag
            // and OnBossAppear on true.
            mgr.BossAppearEvent += OnBossDead;
        }
    }

    void OnDestroy()
    {
        LevelManager mgr = Singleton<LevelManager>.Instance;
        if (mgr != null)
        {
            mgr.LevelStartEvent -= OnLevelStart;
            mgr.LevelFinishingEvent -= OnLevelFinished;
            mgr.LevelSceneEvent -= OnLevelSceneAction;

            if (onBossAppear.Count != 0)
            {
                mgr.BossAppearEvent -= OnBossAppear;
            }

            if (onBossDead.Count != 0)
            {
                mgr.BossAppearEvent -= OnBossDead;
            }
        }
    }

    private void OnLevelSceneAction(LevelSceneEventType type)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Any other scene event type is ignored.
        if (type == LevelSceneEventType.SkipGuide)
        {
            EventDelegate.Execute(onSkipGuide);
        }
        else if (type == LevelSceneEventType.SpawnFinish)
        {
            EventDelegate.Execute(onSpawnFinish);
        }
    }

    private void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        EventDelegate.Execute(onLevelStart);
    }

    /// <summary>
    /// The win flag is ignored; onLevelEnd runs for wins and losses alike.
    /// </summary>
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
