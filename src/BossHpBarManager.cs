/*
 * Routes boss appearances from LevelManager to the HUD. Every boss gets a pooled mini bar, and
 * either the soul-trial bar or the single main BossHpBar with its buff panel follows one current
 * boss. In normal battles, the main player's Attack1 hits on non-normal actors can switch the main
 * bar to the hit actor, but not within changeTargetMinInterval seconds of the last switch. When
 * the tracked boss leaves, a timer picks the first boss still listed after that same interval.
 * Clear detaches all bars when the level finishes and when the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossHpBarManager : MonoBehaviour
{
    public BuffListPanel bossBuffPanel;
    public BossHpBar bossHpBar;
    public CharacterHpBarPanel soulTrialBossHpBar;
    public HpBar hpBarPrefab;
    /// <summary>
    /// Unscaled seconds that must pass after a target is set before a hit can switch it; also the
    /// delay before a replacement boss is chosen.
    /// </summary>
    public float changeTargetMinInterval = 4f;

    ActorBasicState _curBoss;
    ActorBasicState _mainPlayer;
    float _lastSetTargetTime;

    List<HpBar> _hpBarList = new List<HpBar>();

    /// <summary>
    /// Moves the hit subscription from the old player's attack state to the new one; assigning the
    /// same value does nothing.
    /// </summary>
    ActorBasicState MainPlayer { set
        {
            if (_mainPlayer == value) return;
            if (_mainPlayer != null)
            {
                ActorAttackState attack = _mainPlayer.Attack;
                if (attack != null)
                {
                    _mainPlayer.Attack.OnHitEvent -= OnHitBoss;
                }
            }
            _mainPlayer = value;
            if (_mainPlayer != null)
            {
                _mainPlayer.Attack.OnHitEvent += OnHitBoss;
            }
        }
    }

    void Awake()
    {
        if (bossHpBar == null || bossBuffPanel == null || soulTrialBossHpBar == null)
        {
            if (Global.DEBUG) Debug.LogError("BossHpBarManager not bind properly.");
        }
    }

    void OnEnable()
    {
        LevelManager lm = Singleton<LevelManager>.Instance;
        lm.BossAppearEvent += OnBossAppear;
        lm.PlayerSpawnEvent += OnPlayerSpawn;
        lm.LevelFinishedEvent += OnLevelFinished;
    }

    void OnDisable()
    {
        LevelManager lm = Singleton<LevelManager>.Instance;
        if (lm != null)
        {
            lm.BossAppearEvent -= OnBossAppear;
            lm.PlayerSpawnEvent -= OnPlayerSpawn;
            lm.LevelFinishedEvent -= OnLevelFinished;
        }
        // Clear still runs when LevelManager is gone, so the bars are released during teardown.
        Clear();
    }

    void OnPlayerSpawn(ActorBasicState actor)
    {
        // Soul trial battles do not track the player, so hits never switch the soul-trial bar.
        BattleSystemType bst = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        if (bst == BattleSystemType.SoulTrial)
        {
            return;
        }
        if (actor != Singleton<LevelManager>.Instance.MainPlayer)
        {
            return;
        }
        MainPlayer = actor;    
    }

    void OnLevelFinished()
    {
        Clear();
    }

    void Clear()
    {
        // With neither a boss nor a player tracked, the method returns before touching any bar,
        // including the mini bars.
        if (_curBoss == null && _mainPlayer == null)
        {
            return;
        }
        if (bossBuffPanel != null)
        {
            bossBuffPanel.SetActor(null);
        }
        if (bossHpBar != null)
        {
            bossHpBar.SetActor(null);
        }
        if (soulTrialBossHpBar != null)
        {
            soulTrialBossHpBar.SetActor(null, 0, false);
            soulTrialBossHpBar.IsOpen = false;
        }

        for (int i = 0; i < _hpBarList.Count; i++)
        {
            _hpBarList[i].SetActor(null);
        }

        MainPlayer = null;
        _curBoss = null;
        _lastSetTargetTime = 0f;
    }

    void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        UpdateMiniHpBar(actor, isAppear);
        BattleSystemType bst = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        if (bst == BattleSystemType.SoulTrial)
        {
            UpdateSoulTrialBossHpBar(actor, isAppear);
        }
        else
        {
            UpdateBossHpBar(actor, isAppear);
        }
    }

    void UpdateMiniHpBar(ActorBasicState actor, bool isAppear)
    {
        if (!isAppear)
        {
            RemoveMiniHpBar(actor);
        }
        else
        {
            AddMiniHpBar(actor);
        }
    }

    void UpdateSoulTrialBossHpBar(ActorBasicState actor, bool isAppear)
    {
        // The soul-trial bar follows each appear or leave event directly, with no first-boss rule,
        // and its level comes from the opponent's player level.
        _curBoss = isAppear ? actor : null;
        soulTrialBossHpBar.IsOpen = isAppear;
        int level = Singleton<GameManager>.Instance.SoulTrialMgr.SoulTrialOppenentInfo.PlayerLevel;
        soulTrialBossHpBar.SetActor(_curBoss, level, false);
        bossBuffPanel.SetActor(_curBoss != null ? _curBoss.Attack : null);
    }


    void UpdateBossHpBar(ActorBasicState actor, bool isAppear)
    {
        // While a boss is tracked, later appearances do not take over the main bar.
        if (_curBoss != null && isAppear)
        {
            return;
        }
        if (isAppear)
        {
            UpdateCurBoss(actor);
        }
        else
        {
            if (_curBoss == actor)
            {
                UpdateCurBoss(null);
                TimerEventMgr timerMgr = Singleton<TimerEventMgr>.Instance;
                // Waits changeTargetMinInterval in unscaled time, then SelectNewBoss picks a boss
                // unless one was set in the meantime.
                timerMgr.Add(changeTargetMinInterval, SelectNewBoss,TimeType.Unscaled);
            }
        }
    }

    void UpdateCurBoss(ActorBasicState actor, bool isStartShow = true)
    {
        // Actors marked BossDisableHpBar are skipped and leave the current boss as it was.
        if (actor != null && actor.MiscType == ActorMiscType.BossDisableHpBar)
        {
            return;
        }
        if (_curBoss == actor)
        {
            return;
        }

        _curBoss = actor;
        // Only a real target restarts the switch interval; clearing the target keeps the old time.
        if (_curBoss != null) _lastSetTargetTime = Time.unscaledTime;

        bossHpBar.SetActor(_curBoss, isStartShow);
        bossBuffPanel.SetActor(_curBoss != null ? _curBoss.Attack : null);

    }

    void ForceSetCurBoss(ActorBasicState actor)
    {
        if (actor == null)
        {
            if (Global.DEBUG) Debug.LogWarning("New target should not be null!");
            return;
        }
        // Passing false makes a switched target show its health at once, without the fill intro.
        UpdateCurBoss(actor, false);
    }

    void SelectNewBoss()
    {
        if (_curBoss != null) return;
        List<ActorBasicState> bossList = Singleton<LevelManager>.Instance.BossList;
        if (bossList.Count > 0)
        {
            // Takes the first boss in LevelManager's list, also without the intro.
            UpdateCurBoss(bossList[0], false);
        }
    }

    #region mini HpBar
    /// <summary>
    /// Returns a pooled mini bar with no actor, or null when every bar is in use.
    /// </summary>
    HpBar GetHpBarCache()
    {
        for (int i = 0; i < _hpBarList.Count; i++)
        {
            HpBar hpBar = _hpBarList[i];
            if (hpBar.Actor == null)
            {
                return hpBar;
            }
        }
        return null;
    }

    void AddMiniHpBar(ActorBasicState actor)
    {
        HpBar hpBar = GetHpBarCache();
        if (hpBar == null)
        {
            if (HUDRoot.go == null)
            {
                if (Global.DEBUG) Debug.LogWarning("Failed to find HUDRoot.");
                return;
            }

            if (hpBarPrefab == null)
            {
                if (Global.DEBUG) Debug.LogWarning("HpBar prefab not bind!");
                return;
            }

            // A new bar is parented under HUDRoot and kept in the pool for reuse; bars are never
            // removed from the list.
            GameObject go = NGUITools.AddChild(HUDRoot.go, hpBarPrefab.gameObject);
            hpBar = go.GetComponent<HpBar>();
            _hpBarList.Add(hpBar);
        }
        hpBar.SetActor(actor);
    }

    void RemoveMiniHpBar(ActorBasicState actor)
    {
        for (int i = 0; i < _hpBarList.Count; i++)
        {
            // Every bar bound to this actor is released, not just the first one.
            if (_hpBarList[i].Actor == actor)
            {
                _hpBarList[i].SetActor(null);
            }
        }
    }
    #endregion

    void OnHitBoss(BaseAttackState attack, HitType hitType)
    {
        // Only Attack1 hits count, and the sufferer must be an actor attack state whose actor is
        // not Normal.
        if (hitType != HitType.Attack1) return;
        ActorAttackState acAttack = attack.Sufferer as ActorAttackState;
        if (acAttack == null || acAttack.Actor.MiscType == ActorMiscType.Normal)
        {
            return;
        }

        // Skips the switch when that actor is already tracked, or when fewer than
        // changeTargetMinInterval unscaled seconds have passed since the last target was set.
        if (_curBoss == acAttack.Actor || Time.unscaledTime - _lastSetTargetTime < changeTargetMinInterval)
        {
            return;
        }
        ForceSetCurBoss(acAttack.Actor);
    }
}
