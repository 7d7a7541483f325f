/*
 * Plays visual and audio feedback for an actor: effects spawned at an effect node, screen-wide
 * effects on the active camera, and hit reactions when the sibling BaseAttackState raises
 * OnHurtEvent. Awake subscribes to that event, records whether an ActorOrienter is present, and
 * picks the child tagged EffectNode, falling back to this transform. On hurt, the attack block
 * currently held by the attack state drives several things: slow motion, camera shake, a hit
 * effect with randomized position and angle, a hit sound, and an optional sound-word popup. The
 * component also runs in edit mode, where its gizmo marks the effect node.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BaseAttackEffect : MonoBehaviour
{
    /// <summary>
    /// A 180 degree turn about Y, used to mirror a rotation so it faces left.
    /// </summary>
    private static readonly Quaternion LEFTWARD = Quaternion.Euler(0f, 180f, 0f);

    private BaseAttackState _attackState;
    private ActorOrienter _actorOrienter;
    /// <summary>
    /// Set once in Awake. When it is false, hit effects are never mirrored.
    /// </summary>
    private bool _hasOrienter;

    private Transform _cachedTransform;
    private Transform _effectTransform;

    #region UnityInterface

    protected void Awake()
    {
        _attackState = GetComponent<BaseAttackState>();
        if (_attackState != null)
        {
            _attackState.OnHurtEvent += HandleOnHurt;
        }

        _actorOrienter = GetComponent<ActorOrienter>();
        if (_actorOrienter != null)
        {
            _hasOrienter = true;
        }

        _cachedTransform = transform;
        // Without a tagged child, effects spawn at the actor's own transform.
        _effectTransform = ComponentUtil.FindChildWithTag("EffectNode", _cachedTransform);
        if (_effectTransform == null)
        {
            _effectTransform = _cachedTransform;
        }
    }

    protected void OnDestroy()
    {
        if (_attackState != null)
        {
            _attackState.OnHurtEvent -= HandleOnHurt;
        }
    }

    protected void OnDrawGizmosSelected()
    {
        if (_effectTransform == null)
        {
            return;
        }

        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(_effectTransform.position, 0.05f);
    }
    #endregion

    #region functions
    public void PlayEffect(string name)
    {
        ActorResourceManager manager = ActorResourceManager.Instance;
        // Passes null as the parent, unlike PlayEffectFollowed, which passes the effect node.
        manager.Spawn(name, _effectTransform.position, _effectTransform.rotation, null, isIncludePrefabs: true);
    }

    public void PlayEffectFollowed(string name)
    {
        ActorResourceManager manager = ActorResourceManager.Instance;
        manager.Spawn(name, _effectTransform.position, _effectTransform.rotation, _effectTransform, isIncludePrefabs: true);
    }

    public void PlayScreenEffect(string name)
    {
        EffectManager effectMgr = EffectManager.Instance;
        ActorBasicState player = LevelManager.Instance.MainPlayer;
        if (player != null)
        {
            Transform current = player.CachedTransform;
            // The effect is skipped when the main player is farther than MaxFullScreenEffectRange,
            // measured on x only. For example, with range 10, an actor at x=25 and a player at
            // x=12 are 13 apart, so nothing plays. With no main player the effect always plays.
            if (Mathf.Abs(current.position.x - _cachedTransform.position.x) > effectMgr.MaxFullScreenEffectRange)
            {
                return;
            }
        }

        Transform cameraTransfom = GameSceneManager.Instance.ActiveCameraTransfom;

        // Spawned under the camera, then placed at the camera's x and y with z forced to 0.
        Transform screenEffect = ActorResourceManager.Instance.Spawn(name, Vector3.zero, Quaternion.identity, cameraTransfom, isIncludePrefabs: true);
        Vector3 position = cameraTransfom.position;
        position.z = 0f;
        screenEffect.position = position;
    }

    private void HandleOnHurt()
    {
        AttackBlock attackBlock = _attackState.AttackBlock;

        // 处理hit特效
        bool isEnableSlowTime = attackBlock.timeScale != 1f;
        // Any time scale other than exactly 1 starts slow time. The same flag also makes the hit
        // effect ignore time scale.
        if (isEnableSlowTime)
        {
            EffectManager.Instance.SlowTime(attackBlock.timeScale,
                                            attackBlock.timeScaleLerpTime,
                                            attackBlock.timeScaleDelay,
                                            true,
                                            true,
                                            false);
        }

        // A shake time of zero disables the shake. Only the x and y of the amplitude are used, and
        // z is passed as 0.
        if (attackBlock.shakeTime != 0f)
        {
            GameSceneManager.Instance.ShakeCamera(new Vector3(attackBlock.shakeAmplitude.x,attackBlock.shakeAmplitude.y), 
                                                    attackBlock.shakeTime, 
                                                    attackBlock.shakeFrequency, 
                                                    90f);
        }

        // 受击特效
        PlayOnHurtEffect(isEnableSlowTime, attackBlock);

        // 受击声音
        HitSoundConfigs hitConfig = ConfigManager.Instance.HitSoundConfig;
        // The sound is chosen from weapon type, hit strength and the attack state's armor
        // material. It is then played as a variation of the BattleFx sound group at full volume.
        string hitSound = hitConfig.GetHitSound(attackBlock.weaponType, 
                                                attackBlock.hitStrengthType, 
                                                _attackState.armorMaterial);
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("BattleFx", 1f, null, 0f, hitSound);
        // The popup is shown only when the block names a sound word, and it appears at the hurt
        // position.
        if (attackBlock.soundWordEffect != string.Empty)
        {
            SceneSingleton<DynamicHudManager>.Instance.PlaySoundWordEffect(attackBlock.soundWordEffect, _attackState.HurtPosition);
        }
    }

    private void PlayOnHurtEffect(bool isEnableSlowTime, AttackBlock attackBlock)
    {
        ActorResourceManager resourceManager = ActorResourceManager.Instance;
        // The ignore-time-scale flag is set only around this one Spawn and reset right after, so
        // other spawns keep normal time scaling.
        resourceManager.IsIgnoreTimeScale = isEnableSlowTime;
        Vector2 insideUnitCircle = Random.insideUnitCircle;
        // hitEffectRandomDirection packs three values: x and y are the angle range in degrees, and
        // z is the radius of the random offset. For example, z = 0.5 scatters the effect up to 0.5
        // units from HurtPosition in x and y.
        Vector3 effectPosition = _attackState.HurtPosition + new Vector3(insideUnitCircle.x, insideUnitCircle.y, 0f) * attackBlock.hitEffectRandomDirection.z;
        Vector3 effectDirection = attackBlock.hitEffectRandomDirection;
        float angle = Random.Range(effectDirection.x, effectDirection.y);
        // Wraps the angle into [0, 360); for example, -30 becomes 330.
        angle = Mathf.Repeat(angle, 360f);
        Quaternion effectLocalRotation = Quaternion.Euler(0f, 0f, angle);
        // For a left-facing actor, the Y flip is applied before the Z rotation, which mirrors the
        // effect.
        if (_hasOrienter && !_actorOrienter.IsFacingRight)
        {
            effectLocalRotation = LEFTWARD * effectLocalRotation;
        }
        resourceManager.Spawn(attackBlock.hitEffect, effectPosition, effectLocalRotation, null, isIncludePrefabs: true);
        resourceManager.IsIgnoreTimeScale = false;
    }
    #endregion
}
