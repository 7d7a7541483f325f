/*
 * Shows world boss effects before a fight opens. When a level starts, the fight is not confirmed
 * and more than three seconds remain, it spawns a pooled waiting effect if at least six remain,
 * and caches that effect's despawn, animator and self-effect components. On each boss tick it uses
 * the rounded-up remaining time to play an eye mask, then a face mask, then fire the animator's
 * "free" trigger, each once. A timer registered in Start separately spawns batches of eye effects
 * at spaced random points inside the corner rectangle. The about-to-start event removes its own
 * handler and despawns the waiting effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class WorldBossEffectMgr : MonoBehaviour
{
    #region members
    public const string WORLDBOSSFX_POOL = "WorldBossFX";
    /// <summary>
    /// Remaining open time at or below which level start spawns nothing and drops the
    /// about-to-start handler.
    /// </summary>
    private const float ABOUT_TO_START_LIMIT = 3.0f;

    public Transform leftTop;
    public Transform leftDown;
    public Transform rightTop;
    public Transform rightDown;
    public string waiteEffect = string.Empty;
    public string eyeMask = string.Empty;
    public string faceMask = string.Empty;
    public string eyeEffect1 = string.Empty;
    public string eyeEffect2 = string.Empty;
    public int eyesNum = 6;

    /// <summary>
    /// Set only by PlayWaite from the spawned waiting effect; OnTick stays idle while the animator
    /// or self-effect manager is null.
    /// </summary>
    AutoDespawn _waitAuto;
    Animator _ani;
    WorldBossSelfEffectMgr _selfMgr;
    /// <summary>
    /// Once-only flags for the masks and the trigger; nothing resets them.
    /// </summary>
    bool _eysIsOver;
    bool _faceIsOver;
    bool _isFree;
    List<Vector3> _currEyesPoints=new List<Vector3>();
    float x;
    float y;
    TimerEvent _eyesTimer;
    #endregion

    #region  Mono
    void Awake()
    {
        // With any required effect name or corner missing, no boss or level handlers are
        // subscribed, so no waiting effect or masks ever play.
        if (string.IsNullOrEmpty(waiteEffect)||
            string.IsNullOrEmpty(eyeMask)||
            string.IsNullOrEmpty(faceMask)||
            leftTop == null || leftDown == null || rightTop == null || rightDown == null)
        {
            if (Global.DEBUG) 
            {
                Debug.LogError("worldbossEffectMgr some is null!");
            }
            return;
        }
        WorldBossMgr mgr = GameManager.Instance.WorlBossMgr;
        mgr.TickEvent += OnTick;
        mgr.FightAboutToStartEvent += OnAboutToStart;
        LevelManager.Instance.LevelStartEvent += OnLevelStart;
    }

    void Start()
    {
        _eyesTimer = TimerEventMgr.Instance.Add(0,OnEyesTick,0,2.0f,TimeType.Unscaled);
    }

    void OnDestroy()
    {
        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.LevelStartEvent -= OnLevelStart;
        }
        if (GameManager.Instance != null) 
        {
            GameManager.Instance.WorlBossMgr.TickEvent -= OnTick;
            GameManager.Instance.WorlBossMgr.FightAboutToStartEvent-=OnAboutToStart;
        }
        if (_eyesTimer != null)
        {
            _eyesTimer.Cancel();
        }
    }

    void OnLevelStart() 
    {
        if (!gameObject.activeInHierarchy) 
        {
            return;
        }
        WorldBossMgr mgr = GameManager.Instance.WorlBossMgr;
        if (!mgr.IsBattleConfirmed) 
        {
            if (mgr.OpenLeftTime > ABOUT_TO_START_LIMIT)
            {
                CheckPlayEffect();
            }
            else 
            {
                // No waiting effect is spawned this close to the start, so the about-to-start
                // handler has nothing to despawn.
                mgr.FightAboutToStartEvent -= OnAboutToStart;
            }
        }
    }

    void OnTick() 
    {
        if (_ani == null || _selfMgr == null) 
        {
            return;
        }
        WorldBossMgr mgr = GameManager.Instance.WorlBossMgr;
        // Example: 58.2 rounds up to 59 and falls in the 58 to 60 eye mask band; 29.0 gives 29,
        // inside the face mask band.
        int min = Mathf.CeilToInt(mgr.OpenLeftTime);
        if (min > 60) 
        {
            return;
        }
        if (min >= 58)
        {
            if (_eysIsOver)
            {
                return;
            }
            _selfMgr.PlayEffect(eyeMask);
            _eysIsOver = true;
        }
        else if (min >= 29 && min <= 30)
        {
            if (_faceIsOver)
            {
                return;
            }
            _selfMgr.PlayEffect(faceMask);
            _faceIsOver = true;
        }
        else if (min == 5 && !_isFree)
        {
            _ani.SetTrigger("free");
            _isFree = true;
        }
    }
    #endregion

    #region private method
    void OnAboutToStart() 
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.WorlBossMgr.FightAboutToStartEvent -= OnAboutToStart;
        }
        DespawnAll();
    }

    void CheckPlayEffect() 
    {
        WorldBossMgr mgr = GameManager.Instance.WorlBossMgr;
        float time = mgr.OpenLeftTime;
        
        // Together with the level-start check, times from above 3 up to below 6 spawn neither a
        // waiting effect nor anything else.
        if (time < 6) 
        {
            return;
        }
        PlayWaite();
    }


    void PlayWaite() 
    {
        Transform _trans = EffectManager.Instance.PlayEffect(WORLDBOSSFX_POOL, waiteEffect, transform.position, transform.rotation);
        if (_trans == null) 
        {
            if (Global.DEBUG) 
            {
                Debug.LogWarning(string.Format("worldboss effect {0} not exists!", waiteEffect));
            }
            return;
        }
        // Any of these may be null if the prefab lacks the component.
        _waitAuto = _trans.gameObject.GetComponent<AutoDespawn>();
        _ani = _trans.gameObject.GetComponent<Animator>();
        _selfMgr = _trans.gameObject.GetComponent<WorldBossSelfEffectMgr>();
    }


    void DespawnAll() 
    {
        if (_waitAuto != null) 
        {
            // Pairs the waiting effect's despawn with the self-effect manager's despawn handling.
            _waitAuto.Despawn();
            _selfMgr.OnDespawn();
        }
    }
    #endregion

    #region start eyes effect
    void OnEyesTick()
    {
        StartCoroutine(PlayEyeEffects());
    }
    /// <summary>
    /// 随机抽取一个层来播放眼睛
    /// </summary>
    string GetEyesName() 
    {
        // Integer Range excludes 2, so it returns 0 or 1 and each name is picked about half the
        // time.
        return UnityEngine.Random.Range(0,2)==1?eyeEffect2:eyeEffect1;
    }

    /// <summary>
    /// 根据范围取到一个
    /// </summary>
    Vector3 GetEyesPosition() 
    {
        // X spans the two top corners, y spans the two left corners and z is fixed at 0.
        return new Vector3(UnityEngine.Random.Range(leftTop.position.x,rightTop.position.x),UnityEngine.Random.Range(leftTop.position.y,leftDown.position.y),0);
    }

    IEnumerator PlayEyeEffects() 
    {
        // Spacing is checked only against eyes placed in this batch.
        _currEyesPoints.Clear();
        for (int i = 0; i < eyesNum; i++)
        {
            int loopCount = 0;
            Vector3 pos = GetEyesPosition();
            // At most three retries; if all fail, the last candidate is used even when too close.
            while (loopCount < 3)
            {
                if (PointIsOk(pos))
                {
                    break;
                }
                else
                {
                    pos = GetEyesPosition();
                    loopCount++;
                }
            }
            Transform trans = EffectManager.Instance.PlayEffect(WORLDBOSSFX_POOL, GetEyesName(), pos, transform.rotation);
            _currEyesPoints.Add(pos);
            // WaitForSeconds uses scaled time, so each batch takes roughly eyesNum × 0.1 seconds
            // of game time.
            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
    }
    #endregion

    #region private method
    /// <summary>
    /// 获得的坐标点不能太近
    /// </summary>
    bool PointIsOk(Vector3 point) 
    {
        for (int i = 0; i < _currEyesPoints.Count; i++)
        {
            // Points closer than 0.15 units to an earlier eye in the batch are rejected.
            if ((_currEyesPoints[i] - point).magnitude < 0.15f)
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
