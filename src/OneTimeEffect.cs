/*
 * Spawns one effect prefab from EffectManager's default pool at this object's position and
 * rotation. The spawn can be delayed by spawnDelay and parented to this object. StopEffect or
 * disabling the object despawns it again. _isSpawning covers the gap between a request and the
 * actual spawn, and IsSpawned asks the pool whether the instance is still live. Together they keep
 * a second copy from being spawned.
 */
using UnityEngine;

/// <summary>
/// 动态特效
/// </summary>
public class OneTimeEffect : MonoBehaviour
{

    /// <summary>
    /// 特效路径
    /// </summary>
    public string effect;

    public string Effect
    {
        get { return effect; }
        private set { effect = value; }
    }

    /// <summary>
    /// 是否自动 生成特效
    /// </summary>
    public bool autoSpawn;

    /// <summary>
    /// 生成特效延迟时间
    /// </summary>
    public float spawnDelay;

    /// <summary>
    /// 标记
    /// </summary>
    public bool isFollowParent;

    /// <summary>
    /// 缓存transform
    /// </summary>
    Transform _cachedTransform;

    /// <summary>
    /// 生成的特效
    /// </summary>
    Transform _effectInstance;
    /// <summary>
    /// 真实PLAY时间
    /// </summary>
    TimerEvent _playTimer;
    /// <summary>
    /// 标记正在PLAY
    /// </summary>
    private bool _isSpawning;

    private void Awake()
    {
        _cachedTransform = transform;
    }

    private void OnEnable()
    {
        if (autoSpawn)
        {
            PlayEffect();
        }
    }

    private void OnDisable()
    {
        StopEffect();
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    public void PlayEffect()
    {
        // Requests are ignored while an instance is live or a delayed spawn is pending.
        if (IsSpawned || _isSpawning)
        {
            if (Global.LOG)
                Debug.Log(string.Format("Effect {0} is playing, ignore this request.", effect));
            return;
        }

        _isSpawning = true;
        // 播放特效并取得到实例
        if (spawnDelay == 0)
        {
            PlayImpl();
        }
        else
        {
            // The delay runs on TimerEventMgr with TimeType.Unscaled. The timer handle is kept so
            // that PlayImpl and StopEffect can cancel it.
            _playTimer = Singleton<TimerEventMgr>.Instance.Add(spawnDelay, PlayImpl, TimeType.Unscaled);
        }
    }

    public void PlayEffectEx(string effect)
    {
        if (IsSpawned || _isSpawning)
        {
            if (Global.LOG)
                Debug.Log(string.Format("Effect {0} is playing, ignore this request.", effect));
            return;
        }

        _isSpawning = true;
        // Effect changes only when the request is accepted, so a rejected call keeps the old name.
        Effect = effect;
        // 播放特效并取得到实例
        if (spawnDelay == 0)
        {
            PlayImpl();
        }
        else
        {
            _playTimer = Singleton<TimerEventMgr>.Instance.Add(spawnDelay, PlayImpl, TimeType.Unscaled);
        }
    }

    public void ForcePlayEffect()
    {
        if (IsSpawned)
        {
            // A live instance is despawned and respawned a frame later by the coroutine. If the
            // object is inactive, a coroutine cannot be started, so nothing happens.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(ForcePlayEffectCoroutine());
            }
        }
        else
        {
            // With no live instance this is an ordinary PlayEffect call, so a pending delayed
            // spawn still blocks it.
            PlayEffect();
        }
    }

    /// <summary>
    /// 强制重新播放UI特效
    /// </summary>
    private System.Collections.IEnumerator ForcePlayEffectCoroutine()
    {
        StopEffect();
        // Waits one frame between the despawn and the respawn.
        yield return null;
        PlayEffect();
    }

    public void ForcePlayEffectEx(string effect)
    {
        // PlayImpl reads the effect field when it runs, so a delayed spawn that is already pending
        // will use this new name.
        Effect = effect;

        ForcePlayEffect();
    }

    /// <summary>
    /// 实际播放位置
    /// </summary>
    private void PlayImpl()
    {
        // With isFollowParent the instance is parented to this object and moves with it; otherwise
        // it is left unparented.
        Transform parent = isFollowParent ? _cachedTransform : null;
        _effectInstance = Singleton<EffectManager>.Instance.PlayEffect(effect, _cachedTransform.position, _cachedTransform.rotation, parent);
        // After a delayed spawn, the finished timer is cancelled and the handle dropped.
        if (_playTimer != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_playTimer);
            _playTimer = null;
        }
        _isSpawning = false;
    }

    /// <summary>
    /// 停止播放特效
    /// </summary>
    public void StopEffect()
    {
        if (IsSpawned)
        {
            EffectManager em = Singleton<EffectManager>.Instance;
            if (em != null)
            {
                em.StopEffect(_effectInstance);
            }
        }
        // The handle is cleared even when the pool had already despawned the instance.
        _effectInstance = null;

        if (_isSpawning)
        {
            if (_playTimer != null)
            {
                _playTimer.Cancel();
                _playTimer = null;
            }
            _isSpawning = false;
        }
    }

    /// <summary>
    /// 特效实例是否效果中
    /// </summary>
    public bool IsSpawned
    {
        get
        {
            EffectManager em = Singleton<EffectManager>.Instance;
            // An instance despawned elsewhere, for example by EffectManager.StopEffect(string),
            // reads as not spawned.
            return _effectInstance != null && em != null && em.IsEffectSpawned(_effectInstance);
        }
    }
}
