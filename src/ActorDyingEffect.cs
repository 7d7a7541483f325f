/*
 * Slows game time through the EffectManager when the actor it sits on raises its dying event,
 * unless timeScale is 1. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(ActorBasicState))]
public class ActorDyingEffect : MonoBehaviour
{
    #region Public properties
    public float timeScale = 1f;
    public float timeScaleLerpTime = 0.1f;
    public float timeScaleDelay = 0.5f;
    public float colorInvertDelay = 0;
    public Color colorInvertColor = Color.white;
    public Color colorInvertBackgroundColor = Color.black;
    #endregion

    #region Private fields
    private ActorBasicState _actor;
    #endregion

    // Use this for initialization
    void Awake()
    {
        // Subscribes only if the component is enabled at Awake; enabling it later does not
        // subscribe.
        if (enabled)
        {
            _actor = GetComponent<ActorBasicState>();
            _actor.OnDyingEvent += OnDying;
        }
    }

    void OnDestroy()
    {
        if (_actor != null)
        {
            _actor.OnDyingEvent -= OnDying;
        }
    }

    #region Private Methods
    private void OnDying(ActorBasicState actor)
    {
        EffectManager effectManager = Singleton<EffectManager>.Instance;

        // A timeScale of 1 means no slowdown, so the effect manager is not called.
        if (timeScale != 1)
        {
            effectManager.SlowTime(timeScale, timeScaleLerpTime, timeScaleDelay, false, true, false);
        }
    }
    #endregion
}
