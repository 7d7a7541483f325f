/*
 * Spawns and despawns pooled effects in the "DefaultEffects" pool through ResourcesManager, and
 * runs slow-motion through a TimeScaleEffect that Update advances every frame. It also listens to
 * LevelManager events. While an exclusive slow-motion runs, a finishing level is paused; when the
 * slow-motion ends, that pause is lifted and SpecialEffectFinishEvent fires. Unloading a level
 * stops coroutines and restores time scale, and loading one caches Camera.main.
 */
using UnityEngine;

/// <summary>
/// 特效管理器
/// </summary>
public class EffectManager : Singleton<EffectManager>
{
    /// <summary>
    /// Pool name used by every overload here that takes no pool argument; it is registered in
    /// Awake.
    /// </summary>
    private const string EFFECT_POOL = "DefaultEffects";
    private TimeScaleEffect _timeScaleEffect = new TimeScaleEffect();

    public Material pureColorMaterial;
    public Material frozeMaterial;
    /// <summary>
    /// 主相机
    /// </summary>
    private Camera _mainCamera;
    /// <summary>
    /// 是否慢镜头/特写(整体慢动作)
    /// </summary>
    private bool _isSlowTime;

    /// <summary>
    /// Raised after slow-motion ends, once any paused level finish has been resumed.
    /// </summary>
    public event Callback SpecialEffectFinishEvent;

    /// <summary>
    /// 受击特效
    /// </summary>
    public string defendOnHurtEffect = string.Empty;
    /// <summary>
    /// 最大满屏特效有效距离
    /// </summary>
    public float maxFullScreenEffectRange = 8f;

    public Camera MainCamera
    {
        get { return _mainCamera; }
    }

    /// <summary>
    /// 是否是特殊效果
    /// </summary>
    public bool IsSpecialEffect
    {
        // True only while an exclusive slow-motion is running; non-exclusive SlowTime calls leave
        // it false.
        get { return _isSlowTime; }
    }

    public string DefendOnHurtEffect
    {
        get { return defendOnHurtEffect; }
    }

    public float MaxFullScreenEffectRange
    {
        get { return maxFullScreenEffectRange; }
    }


    public Material GetFrozeMaterial()
    {
        return frozeMaterial;
    }

    protected override void Awake()
    {
        base.Awake();

        LevelManager lm = Singleton<LevelManager>.Instance;
        lm.LevelFinishingEvent += OnLevelStartFinish;
        lm.LevelStartLoadingEvent += OnLevelUnload;
        lm.LevelLoadedEvent += OnLevelLoaded;

        // Creates the default pool up front so that PlayEffect and PlayUIEffect can spawn from it.
        Singleton<ResourcesManager>.Instance.RegistSpawnPool(EFFECT_POOL);
    }

    protected override void OnDestroy()
    {
        LevelManager lm = Singleton<LevelManager>.Instance;
        if (lm != null)
        {
            lm.LevelFinishingEvent -= OnLevelStartFinish;
            lm.LevelStartLoadingEvent -= OnLevelUnload;
            lm.LevelLoadedEvent -= OnLevelLoaded;
        }
        base.OnDestroy();
    }

    private void OnLevelStartFinish(bool isWin)
    {
        // An exclusive slow-motion holds the level finish until OnSpecialEffectFinish resumes it.
        if (IsSpecialEffect)
        {
            Singleton<LevelManager>.Instance.LevelFinishPause();
        }
    }

    private void OnLevelUnload(string levelName)
    {
        // Cancels running coroutines and puts time scale back before the next level, so
        // slow-motion cannot carry over into it.
        StopAllCoroutines();
        RestoreSlowTime();
    }

    private void OnLevelLoaded()
    {
        // Refreshed on each level load so that MainCamera refers to the camera of the loaded
        // scene.
        _mainCamera = Camera.main;
    }

    public Transform PlayEffect(string pool, string prefabName, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        return Singleton<ResourcesManager>.Instance.Spawn(pool, prefabName, position, rotation, parent);
    }

    public Transform PlayEffect(string prefabName, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        return Singleton<ResourcesManager>.Instance.Spawn(EFFECT_POOL, prefabName, position, rotation, parent);
    }

    public Transform PlayUIEffect(string prefabName, bool keepScale = false)
    {
        Transform t = null;
        if (keepScale)
        {
            Transform hudRoot = HUDRoot.go.transform;
            // With keepScale, the effect spawns directly under the HUD root, at the root's
            // position.
            t = Singleton<ResourcesManager>.Instance.Spawn(EFFECT_POOL, prefabName, hudRoot.position, Quaternion.identity, hudRoot);
        }
        else
        {
            // Otherwise it spawns unparented at the origin and is then attached to the HUD root
            // with NGUITools. A failed spawn returns null.
            t = Singleton<ResourcesManager>.Instance.Spawn(EFFECT_POOL, prefabName, Vector3.zero, Quaternion.identity, null);

            if (t != null)
            {
                NGUITools.AttachChild(HUDRoot.go, t.gameObject);
            }
        }
        return t;
    }

    public void StopEffect(string prefabName)
    {
        // Despawns every instance of this prefab in the default pool, not only the ones spawned by
        // the caller.
        Singleton<ResourcesManager>.Instance.DespawnAll(EFFECT_POOL, prefabName);
    }

    public void StopEffect(Transform instance)
    {
        Singleton<ResourcesManager>.Instance.Despawn(EFFECT_POOL, instance);
    }

    public bool IsEffectSpawned(Transform instance)
    {
        ResourcesManager rm = Singleton<ResourcesManager>.Instance;
        if (rm == null)
        {
            // With no ResourcesManager instance, the effect counts as not spawned.
            return false;
        }
        return rm.IsSpawned(EFFECT_POOL, instance);
    }

    void Update()
    {
        if (_timeScaleEffect.IsEnabled)
        {
            // TimeScaleEffect.Update returns false once the effect has finished. The flag is
            // cleared first so that OnSpecialEffectFinish does not return early.
            if (!_timeScaleEffect.Update())
            {
                _isSlowTime = false;
                OnSpecialEffectFinish();
            }
        }
    }

    /// <summary>
    /// 慢动作(按原先的机制会延时慢-渐变到目标回调值-延时(根据动画)-原速 )
    /// </summary>
    /// <param name="timeScale">慢动作时timeScale值</param>
    /// <param name="lerpTime">慢动作时过渡时间</param>
    /// <param name="dealy">慢动作延时</param>
    /// <param name="enterLerp">慢动作进时过渡</param>
    /// <param name="exitLerp">慢动作退回时过渡</param>
    /// <param name="exclusively">是否暂时独占(独占防止2次叠加慢速可通过同类型回调逻辑停止时能控制恢复)</param>
    public void SlowTime(float timeScale, float lerpTime, float dealy, bool enterLerp = true, bool exitLerp = true, bool exclusively = false)
    {
        // While an exclusive slow-motion runs, further requests are dropped. A non-exclusive call
        // sets the flag to false, so a later call still reaches TimeScaleEffect.Start.
        if (_isSlowTime)
        {
            return;
        }

        _isSlowTime = exclusively;
        _timeScaleEffect.Start(timeScale, lerpTime, dealy, enterLerp, exitLerp);
    }

    /// <summary>
    /// 恢复慢动作(改变)
    /// </summary>
    private void RestoreSlowTime()
    {
        // Nothing to restore when no time-scale effect is active.
        if (!_timeScaleEffect.IsEnabled)
        {
            return;
        }

        //是否暂时独占
        _isSlowTime = false;
        _timeScaleEffect.Stop();
    }

    /// <summary>
    /// 特效结束回调(判定是否存在其他耽误流程操作结束流程)
    /// </summary>
    private void OnSpecialEffectFinish()
    {
        // An exclusive slow-motion that is still in effect keeps the level finish paused.
        if (IsSpecialEffect)
        {
            return;
        }

        LevelManager lm = Singleton<LevelManager>.Instance;
        // Resumes a paused level finish before listeners are notified.
        if (lm.IsLevelFinishPaused)
        {
            lm.LevelFinishResume();
        }

        if (SpecialEffectFinishEvent != null)
        {
            SpecialEffectFinishEvent();
        }
    }
}
