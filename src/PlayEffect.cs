/*
 * Spawns effect prefabs at this object's position and rotation, through EffectManager when
 * isUIEffect is set and through ActorResourceManager otherwise. PlayUIEffect spawns a HUD effect
 * instead. For that path the component hooks the instance's DespawnTrigger, so that when the
 * instance is disabled the onDespawn delegates and the one-shot callback from PlayEx run. Unlike
 * OneTimeEffect it keeps no instance handle, so each call spawns another copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayEffect : MonoBehaviour {

    /// <summary>
    /// 特效路径
    /// </summary>
    public string effect;
    /// <summary>
    /// 播放特效时间
    /// </summary>
    private float delay = 0; 
    public string Effect
    {
        get { return effect; }
        set { effect = value; }
    }

    /// <summary>
    /// 标记
    /// </summary>
    public bool isFollowParent;

    public bool autoSpawn;
    /// <summary>
    /// 缓存transform
    /// </summary>
    Transform _cachedTransform;

    /// <summary>
    /// 特效生命周期结束回调
    /// </summary>
    public List<EventDelegate> onDespawn;

    /// <summary>
    /// 特效生命周期结束回调
    /// </summary>
    Callback _onDespawnCallBack;

    private void Awake()
    {
        _cachedTransform = transform;
    }
    
    private void OnEnable()
    {
        if (autoSpawn)
        {
            Play();
        }
    }

    public void Play()
    {
     
        if (delay > 0)
        {
            Singleton<TimerEventMgr>.Instance.Add(delay, PlayIml, TimeType.Unscaled);
        }
        else
        {
            PlayIml();
        }
    }

    private void PlayIml()
    {
        Transform parent = isFollowParent ? _cachedTransform : null;

        // isUIEffect selects EffectManager's default pool; otherwise ActorResourceManager spawns
        // the prefab.
        if (isUIEffect)
        {
            Singleton<EffectManager>.Instance.PlayEffect(effect, _cachedTransform.position, _cachedTransform.rotation, parent);
        }
        else
        {
            Singleton<ActorResourceManager>.Instance.Spawn(effect, _cachedTransform.position, _cachedTransform.rotation, parent, true);
        }
    }

    public void PlayEx(string effect)
    {
        Effect = effect;
        Play();
    }

    public void PlayEx(string effect, Callback onDespawn = null)
    {
        Effect = effect;
        // Stores the callback. It fires only through OnEffectDespawn, which PlayUIEffect hooks and
        // Play does not.
        _onDespawnCallBack = onDespawn;
        Play();
    }

    public void PlayFollowed(string effect)
    {
        // Following stays on for this spawn and every later spawn from this component.
        isFollowParent = true;
        Effect = effect;
        Play();
    }

    public bool isKeepScale = true;
    public bool isUIEffect = true;

    /// <summary>
    /// 播放UI特效
    /// </summary>
    public void PlayUIEffect()
    {
        if (delay > 0)
        {
            Singleton<TimerEventMgr>.Instance.Add(delay, PlayUIEffectIml, TimeType.Unscaled);
        }
        else
        {
            PlayUIEffectIml();
        }
    }

    private void PlayUIEffectIml()
    {
        Transform tf = Singleton<EffectManager>.Instance.PlayUIEffect(effect, isKeepScale);

        if (tf != null)
        {
            // Only instances carrying a DespawnTrigger report their end back here.
            _despawnTrigger = tf.GetComponent<DespawnTrigger>();

            if (_despawnTrigger != null)
            {
                _despawnTrigger.DisableEvent += OnEffectDespawn;
            }
        }
    }

    /// <summary>
    /// 停止播放UI特效
    /// </summary>
    public void StopUIEffect()
    {
        // Despawns every instance of this prefab name in the default pool, including ones this
        // component did not spawn.
        Singleton<EffectManager>.Instance.StopEffect(effect);
    }

    #region PlayUIEffect Callbacks

    DespawnTrigger _despawnTrigger;
    
    /// <summary>
    /// 特效终结
    /// </summary>
    void OnEffectDespawn()
    {
        // The onDespawn delegates assigned in the inspector run first.
        EventDelegate.Execute(onDespawn);

        if (_despawnTrigger != null)
        {
            // Unhooked so that the pooled instance, when reused, does not call back here again.
            _despawnTrigger.DisableEvent -= OnEffectDespawn;
            _despawnTrigger = null;
        }

        if (_onDespawnCallBack != null)
        {
            Callback handle = _onDespawnCallBack;
            // Cleared before invoking, so a callback that starts a new PlayEx keeps the callback
            // it just stored.
            _onDespawnCallBack = null;
            handle();
        }
    }

    #endregion
}
