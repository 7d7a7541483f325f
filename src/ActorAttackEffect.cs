/*
 * Drives an actor's combat feedback: it spawns effect prefabs at an effect node, reacts to being
 * hurt with slow time, camera shake, a hit effect and a hit sound, swaps the renderer material
 * while frozen, and keeps buff effects attached to the actor. Awake subscribes to events on
 * ActorAttackState, the actor's controller and ActorSpecialState, and OnDestroy unsubscribes from
 * the same ones. Spawns go through the ActorResourceManager singleton; its CurAttack is set to
 * this actor's attack state before a spawn and cleared after it. Attached buff effects are
 * reference counted in _attachEffects, so an effect id is spawned once and despawned when its last
 * user goes.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (ActorAttackState))]
[RequireComponent(typeof (Renderer))]
public class ActorAttackEffect : MonoBehaviour {
    /// <summary>
    /// A half-turn about the Y axis, put in front of a rotation to mirror an effect for an actor
    /// that faces left.
    /// </summary>
    private static readonly Quaternion LEFTWARD = Quaternion.Euler(0, 180, 0);

    private ActorAttackState _attackState;
    private ActorOrienter _actorOrienter;
    private ActorSpecialState _specialState;
    private Renderer _renderer;
    /// <summary>
    /// Shared material captured in Awake and restored when the freeze ends; it is only set when an
    /// ActorSpecialState is present.
    /// </summary>
    private Material _defaultMaterial;
    /// <summary>
    /// Anchor for spawned effects: a child tagged EffectNode, or this transform if no such child is
    /// found.
    /// </summary>
    private Transform _effectTransform;
    private ActorController _actorController;
    /// <summary>
    /// Holds one entry per attached effect id, each with a use count; see PlayBuffEffect.
    /// </summary>
    private List<AttachFxInstance> _attachEffects = new List<AttachFxInstance>();

    #region MonoBehaviour Methods
    /// <summary>
    /// RequireComponent makes sure ActorAttackState and Renderer are present, so _attackState can
    /// be used without a null check here.
    /// </summary>
    private void Awake() {
        _attackState = GetComponent<ActorAttackState>();
        _attackState.OnHurtEvent += HandleOnHurt;
        _attackState.OnBuffChangedEvent += OnBuffChanged;

        ActorBasicState actor = _attackState.Actor;
        if (actor != null) {
            _actorController = actor.Controller;
        }
        // The controller subscription is skipped when the attack state has no actor or the actor
        // has no controller; OnDestroy checks the same field before it unsubscribes.
        if (_actorController != null) {
            _actorController.OnActorEffectUpdateEvent += OnUpdateActorEffect;
        }

        _specialState = GetComponent<ActorSpecialState>();
        // The renderer and default material are only captured when freezing can happen, and
        // HandleOnFroze depends on this branch having run.
        if (_specialState != null) {
            _renderer = GetComponent<Renderer>();
            _defaultMaterial = _renderer.sharedMaterial;
            _specialState.OnFreezeEvent += HandleOnFroze;
        }

        _actorOrienter = GetComponent<ActorOrienter>();

        // Try get effect transform.
        Transform childTransform = transform;
        _effectTransform = ComponentUtil.FindChildWithTag("EffectNode", childTransform);
        // Fallback, so later spawns and the gizmo always have a transform to read.
        if (_effectTransform == null) {
            _effectTransform = transform;
        }
    }

    /// <summary>
    /// Removes each handler added in Awake, with the same null guards, so a component that only
    /// partly initialised can still be destroyed.
    /// </summary>
    private void OnDestroy() {
        if (_attackState != null) {
            _attackState.OnHurtEvent -= HandleOnHurt;
            _attackState.OnBuffChangedEvent -= OnBuffChanged;
        }

        if (_actorController != null) {
            _actorController.OnActorEffectUpdateEvent -= OnUpdateActorEffect;
        }

        if (_specialState != null) {
            _specialState.OnFreezeEvent -= HandleOnFroze;
        }
    }

    /// <summary>
    /// Draws a small cyan sphere at the effect node in the Scene view while the object is selected.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if (_effectTransform == null) {
            return;
        }

        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(_effectTransform.position, 0.05f);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Normal spawns a free effect at the node's position and rotation. Followed parents the effect
    /// to the node so it moves with the actor. Any other type is played as a screen effect that
    /// does not follow direction.
    /// </summary>
    public void PlayActorEffect(string name, ActorEffectType type) {
        ActorResourceManager arm = Singleton<ActorResourceManager>.Instance;
        switch (type) {
            case ActorEffectType.Normal: {
                arm.CurAttack = _attackState;
                arm.Spawn(name, _effectTransform.position, _effectTransform.rotation, null, true);
                arm.CurAttack = null;
                break;
            }
            case ActorEffectType.Followed: {
                arm.CurAttack = _attackState;
                arm.Spawn(name, _effectTransform.position, _effectTransform.rotation, _effectTransform, true);
                arm.CurAttack = null;
                break;
            }
            default: {
                PlayScreenEffectByDir(name, false);
                break;
            }
        }
    }

    /// <summary>
    /// Normal and Followed behave as in the two-argument overload. For Middle and every other type,
    /// fatk becomes the atk of the spawned instance's BaseAttackState, which is then initialised
    /// with this actor's camp and restrain, so a full-screen effect can deal damage itself.
    /// </summary>
    public void PlayActorEffect(string name, ActorEffectType type, float fatk) {
        ActorResourceManager arm = Singleton<ActorResourceManager>.Instance;
        
        switch (type) {
            case ActorEffectType.Normal: {
                arm.CurAttack = _attackState;
                arm.Spawn(name, _effectTransform.position, _effectTransform.rotation, null, true);
                arm.CurAttack = null;
                break;
            }
            case ActorEffectType.Followed: {
                arm.CurAttack = _attackState;
                arm.Spawn(name, _effectTransform.position, _effectTransform.rotation, 
                         _effectTransform, true);                
                arm.CurAttack = null;
                break;
            }
            case ActorEffectType.Middle: {
                // Skips the effect when the main player is farther away along x than
                // MaxFullScreenEffectRange. For example, with a range of 10, a player at x = 3 and
                // an actor at x = 15 are 12 apart, so nothing spawns. If there is no main player,
                // the check is skipped.
                ActorBasicState mainPlayer = Singleton<LevelManager>.Instance.MainPlayer;
                if (mainPlayer != null) {
                    Transform playerTransform = mainPlayer.CachedTransform;
                    Transform actorTransform = _attackState.Actor.CachedTransform;
                    if (Mathf.Abs(playerTransform.position.x - actorTransform.position.x) 
                        > Singleton<EffectManager>.Instance.MaxFullScreenEffectRange) {
                        return;
                    }
                }

                Transform cameraTran = Singleton<GameSceneManager>.Instance.ActiveCameraTransfom;
                arm.CurAttack = _attackState;
                // Spawned unparented at the camera position; z is flattened to 0 below, so the
                // effect sits on the gameplay plane and not at the camera's depth.
                Transform ins = arm.Spawn(name, cameraTran.position, Quaternion.identity, null, true);
                arm.CurAttack = null;

                if (ins != null) {
                    BaseAttackState bas = ins.GetComponent<BaseAttackState>();
                    if (bas != null) {
                        bas.atk = fatk;
                        bas.Init(_attackState.Camp, _attackState.restrain);
                    }
                }
                else {
                    if (Global.DEBUG) {
        			    Debug.LogWarning(string.Format("can't spawn ActorEffect:{0}", name));
                    }
                }

                Vector3 pos = cameraTran.position;
                pos.z = 0.0f;
                if (ins != null) {
                    ins.position = pos; 
                }
                else {
                    if (Global.DEBUG) {
        			    Debug.LogWarning(string.Format("can't spawn ActorEffect:{0}", name));
                    }
                }
                break;
            }
            // Unlike Middle, the instance is parented to the camera, so after it is placed at the
            // camera's x and y it keeps moving with the camera.
            default: {   
                ActorBasicState mainPlayer = Singleton<LevelManager>.Instance.MainPlayer;
                if (mainPlayer != null) {
                    Transform playerTransform = mainPlayer.CachedTransform;
                    Transform actorTransform = _attackState.Actor.CachedTransform;
                    if (Mathf.Abs(playerTransform.position.x - actorTransform.position.x) 
                        > Singleton<EffectManager>.Instance.MaxFullScreenEffectRange) {
                        return;
                    }
                }

                Transform cameraTran = Singleton<GameSceneManager>.Instance.ActiveCameraTransfom;
                arm.CurAttack = _attackState;
                Transform ins = arm.Spawn(name, Vector3.zero, Quaternion.identity, cameraTran, true);
                arm.CurAttack = null;

                if (ins != null) {
                    BaseAttackState bas = ins.GetComponent<BaseAttackState>();
                    if (bas != null) {
                        bas.atk = fatk;
                        bas.Init(_attackState.Camp, _attackState.restrain);
                    }
                }
                else {
                    if (Global.DEBUG) {
        			    Debug.LogWarning(string.Format("can't spawn ActorEffect:{0}", name));
                    }
                }

                // The world position is set after parenting; a camera at (4, 2, -10) puts the
                // effect at (4, 2, 0).
                Vector3 pos = cameraTran.position;
                pos.z = 0.0f;
                if (ins != null) {
                    ins.position = pos; 
                }
                else {
                    if (Global.DEBUG) {
        			    Debug.LogWarning(string.Format("can't spawn ActorEffect:{0}", name));
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Spawns a screen effect parented to the active camera and places it at the camera's x and y
    /// with z set to 0. With isFollowDir it takes the effect node's rotation, so a directional
    /// effect matches the actor; otherwise it uses identity. The same main-player range check as
    /// PlayActorEffect runs first.
    /// </summary>
    public void PlayScreenEffectByDir(string name, bool isFollowDir) {
        EffectManager em = Singleton<EffectManager>.Instance;
        ActorResourceManager arm = Singleton<ActorResourceManager>.Instance;

        ActorBasicState mainPlayer = Singleton<LevelManager>.Instance.MainPlayer;
        if (mainPlayer != null) {
            Transform playerTransform = mainPlayer.CachedTransform;
            Transform actorTransform = _attackState.Actor.CachedTransform;
            if (Mathf.Abs(playerTransform.position.x - actorTransform.position.x) 
                > em.MaxFullScreenEffectRange) {
                return;
            }
        }

        Transform cameraTran = Singleton<GameSceneManager>.Instance.ActiveCameraTransfom;
        arm.CurAttack = _attackState;

        Transform ins = null;
        if (isFollowDir) {
            ins = arm.Spawn(name, Vector3.zero, _effectTransform.rotation, cameraTran, true);
        }
        else {
            ins = arm.Spawn(name, Vector3.zero, Quaternion.identity, cameraTran, true);
        }

        if (ins == null) {
            return;
        }

        arm.CurAttack = null;
        Vector3 pos = cameraTran.position;
        pos.z = 0.0f;
        ins.position = pos;
    }

    /// <summary>
    /// Passes only the node position to the resource manager's Spawn overload, with no rotation.
    /// </summary>
    public void PlayActorEffectKeepOrientation(string name) {
        ActorResourceManager arm = Singleton<ActorResourceManager>.Instance;
        arm.CurAttack = _attackState;
        arm.Spawn(name, _effectTransform.position, true);
        arm.CurAttack = null;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Returns the node rotation, mirrored by LEFTWARD only when an orienter exists and reports
    /// that the actor faces left.
    /// </summary>
    private Quaternion GetEffectRotation() {
        if (_actorOrienter == null || _actorOrienter.IsFacingRight) {
            return _effectTransform.rotation;
        }
        return LEFTWARD * _effectTransform.rotation;
    }

    /// <summary>
    /// While frozen, the renderer uses the froze material from EffectManager; when the freeze ends
    /// it goes back to the material captured in Awake.
    /// </summary>
    private void HandleOnFroze(bool isFroze) {
        if (isFroze) {
            _renderer.material = Singleton<EffectManager>.Instance.GetFrozeMaterial();
        }
        else {
            _renderer.material = _defaultMaterial;
        }
    }

    /// <summary>
    /// Reads the AttackBlock that hurt this actor and, in this order, slows time, shakes the
    /// camera, spawns the hit or defend effect and plays a hit sound.
    /// </summary>
    private void HandleOnHurt() {
        AttackBlock attackBlock = _attackState.AttackBlock;
        bool isEnableSlowTime = (attackBlock.timeScale != 1.0f); // If time scale is 1.0, don't need to slow time.
        if (isEnableSlowTime) {
            Singleton<EffectManager>.Instance.SlowTime(attackBlock.timeScale, attackBlock.timeScaleLerpTime,
                                                      attackBlock.timeScaleDelay,
                                                      true, true);
        }

        // A shakeTime of 0, which is the AttackBlock default, means no camera shake; the 2D
        // amplitude is given z = 0.
        if (attackBlock.shakeTime != 0) {
            Singleton<GameSceneManager>.Instance.ShakeCamera(
                    new Vector3(attackBlock.shakeAmplitude.x,
                                attackBlock.shakeAmplitude.y), 
                                attackBlock.shakeTime, 
                                attackBlock.shakeFrequency);
        }

        // play hit effect
        bool isDefending = _attackState.Actor.IsDefending;
        // isEnableSlowTime is passed on so the hit effect is spawned with the resource manager's
        // IsIgnoreTimeScale turned on.
        PlayOnHurtEffect(isDefending, isEnableSlowTime, attackBlock);

        // play hit sound
        if (attackBlock.hitSound != string.Empty) {
            // An explicit hitSound takes priority. Otherwise a sound is looked up by weapon type,
            // hit strength and armor material, using the defend armor material while defending. If
            // hitSound is empty and the weapon type is None, no sound plays.
            MasterAudio.PlaySoundAndForget("BattleFx", 1.0f, null, 0.0f, attackBlock.hitSound);
        } else if (attackBlock.weaponType != WeaponType.None) {
            HitSoundConfigs hsc = Singleton<ConfigManager>.Instance.HitSoundConfig;
            string soundName = hsc.GetHitSound(attackBlock.weaponType, attackBlock.hitStrengthType,
                                               isDefending
                                               ? _attackState.armorMaterialDefend : _attackState.armorMaterial);
            MasterAudio.PlaySoundAndForget("BattleFx", 1.0f, null, 0.0f, soundName);
        }
    }

    /// <summary>
    /// When defending, the EffectManager's defend effect spawns at the node and is mirrored on x
    /// for a left-facing actor. Otherwise the block's hitEffect spawns near HurtPosition with a
    /// random offset and a random z rotation.
    /// </summary>
    private void PlayOnHurtEffect(bool isDefending, bool isEnableSlowTime, AttackBlock attackBlock) {
        ActorResourceManager arm = Singleton<ActorResourceManager>.Instance;
        EffectManager em = Singleton<EffectManager>.Instance;

        // Set only for the spawns below and reset to false at the end, so spawns elsewhere use the
        // normal time scale.
        arm.IsIgnoreTimeScale = isEnableSlowTime;
        if (isDefending) {
            Transform defendInstance = arm.Spawn(em.DefendOnHurtEffect, _effectTransform.position, Quaternion.identity);
            if (defendInstance != null && _actorOrienter != null) {
                Vector3 scale = defendInstance.localScale;
                // Taking Abs first makes the result independent of the current sign: a scale.x of
                // -2 becomes 2 when facing right and -2 when facing left.
                scale.x = Mathf.Abs(scale.x) * (_actorOrienter.IsFacingRight ? 1 : -1);
                defendInstance.localScale = scale;
            }
        } else {
            // hitEffectRandomDirection packs three values: x and y are the minimum and maximum
            // angle in degrees, and z is the radius of the random offset. For example, z = 0.5
            // moves the effect up to 0.5 units from HurtPosition, while the default zero vector
            // gives no offset and an angle of 0.
            Vector2 randomPosition2D = UnityEngine.Random.insideUnitCircle;
            Vector3 randomPosition = _attackState.HurtPosition +
                                     new Vector3(randomPosition2D.x, randomPosition2D.y, 0) *
                                     attackBlock.hitEffectRandomDirection.z;
            Vector3 rotationRange = attackBlock.hitEffectRandomDirection;
            float randomAngle = UnityEngine.Random.Range(rotationRange.x, rotationRange.y);
            // Wraps the angle into the range 0 to 360; for example, -30 becomes 330.
            randomAngle = Mathf.Repeat(randomAngle, 360.0f);
            Quaternion rotation = Quaternion.Euler(0, 0, randomAngle);
            if (_actorOrienter != null && !_actorOrienter.IsFacingRight) {
                rotation = LEFTWARD * rotation;
            }

            arm.Spawn(attackBlock.hitEffect, randomPosition, rotation);
        }
        arm.IsIgnoreTimeScale = false;
    }

    /// <summary>
    /// Soul-press stage 0 means no effect. Any other stage maps through SoulPressMgr to a config
    /// whose Texture is used as the attach-effect id.
    /// </summary>
    private void OnUpdateActorEffect(int soulPressStage, ActorEffectUpdateMode mode,
                                     string sortingLayerName, int sortingOrder) {
        if (soulPressStage == 0) {
            return;
        }

        int id = SoulPressMgr.GetSoulPressId(soulPressStage, 0);
        SoulSuppressConfig config = SoulPressMgr.GetSoulSuppressConfig(id);
        if (config != null) {
            UpdateBuffEffect(config.Texture, mode, sortingLayerName, sortingOrder);
        }
    }

    /// <summary>
    /// Add and Remove updates both carry the buff's FxId. Any other update type leaves fxId at 0
    /// and is ignored, and so is a buff whose FxId is 0.
    /// </summary>
    private void OnBuffChanged(Buff buff, BuffUpdateType updateType) {
        int fxId = 0;
        ActorEffectUpdateMode updateMode = ActorEffectUpdateMode.Add;
        if (updateType == BuffUpdateType.Add) {
            fxId = buff.FxId;
            updateMode = ActorEffectUpdateMode.Add;
        }
        else if (updateType == BuffUpdateType.Remove) {
            fxId = buff.FxId;
            updateMode = ActorEffectUpdateMode.Remove;
        }

        if (fxId != 0) {
            UpdateBuffEffect(fxId, updateMode);
        }
    }

    /// <summary>
    /// Reference-counted attach. The first Add for a config id spawns the prefab at the actor's
    /// attach point under the attach point's base transform, scales it, records it with usedCount 1
    /// and sets its sprite's sorting layer and order; later Adds only raise the count. Remove
    /// lowers the count and despawns at 0, and a Remove for an id with no entry does nothing. If
    /// the spawn returns null nothing is recorded, so a later Add tries again.
    /// </summary>
    private void PlayBuffEffect(ActorAttachEffectConfig.Config config, ActorEffectUpdateMode mode,
                                string sortingLayerName = "EffectFront",
                                int sortingOrder = 0) {
        ActorResourceManager arm = Singleton<ActorResourceManager>.Instance;
        ActorBasicState actor = _attackState.Actor;
        int attachFxIndex = FindAttachFxIndex(config.id);
        if (mode == ActorEffectUpdateMode.Add) {
            if (attachFxIndex == -1) { // add new and store it.
                ActorAttachPoint ap = _attackState.Actor.AttachPoint;
                Vector3 point = ap.GetAttachPoint(config.attachPoint);
                Transform instance = arm.Spawn(config.fxPrefab, point, Quaternion.identity, ap.BaseTransform);
                if (instance != null) {
                    // Specific attach points use SpecificScalingSize and all others use ActorSize,
                    // applied on every axis; for example, 1.5 gives a scale of (1.5, 1.5, 1.5).
                    float scaleValue = (config.attachPoint == AttachPointType.Specific)
                                        ? ap.SpecificScalingSize : ap.ActorSize;
                    instance.localScale = scaleValue * Vector3.one; // update scaling size.

                    AttachFxInstance attachFx = new AttachFxInstance(config.id, instance);
                    attachFx.usedCount++;
                    _attachEffects.Add(attachFx);

                    SpriteRenderer rd = instance.GetComponent<SpriteRenderer>();
                    if (rd != null) {
                        // Registers the sprite with the actor through UpdateRenderer(true); the
                        // Remove branch calls it with false before it despawns.
                        actor.UpdateRenderer(rd, true);
                        rd.sortingLayerName = sortingLayerName;
                        rd.sortingOrder = sortingOrder;
                    }
                }
            }
            else {
                AttachFxInstance attachFx = _attachEffects[attachFxIndex];
                attachFx.usedCount++;
                _attachEffects[attachFxIndex] = attachFx; // can't directlly change struct's value.
            }
        }
        else if (mode == ActorEffectUpdateMode.Remove) {
            if (attachFxIndex != -1) {
                AttachFxInstance attachFx = _attachEffects[attachFxIndex];
                // The struct is a copy, so it is written back before the count is checked. A count
                // of 2 becomes 1 and the effect stays; a count of 1 becomes 0 and the effect is
                // despawned.
                int newUsedCount = --attachFx.usedCount;
                _attachEffects[attachFxIndex] = attachFx;
                if (newUsedCount == 0) {
                    Transform attachFxTrans = _attachEffects[attachFxIndex].transform;
                    SpriteRenderer rd = attachFxTrans.GetComponent<SpriteRenderer>();
                    if (rd != null) {
                        actor.UpdateRenderer(rd, false);
                    }
                    arm.Despawn(attachFxTrans);
                    // RemoveAt shifts later entries, which does no harm because each call looks up
                    // its index again.
                    _attachEffects.RemoveAt(attachFxIndex);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the attach-effect config by id and routes it. Screen effects play once on Add and
    /// ignore Remove; all other effects go to the reference-counted PlayBuffEffect. An id of 0 or a
    /// config with an empty prefab does nothing.
    /// </summary>
    private void UpdateBuffEffect(int fxId, ActorEffectUpdateMode mode,
                                  string sortingLayerName = "EffectFront",
                                  int sortingOrder = 0) {
        if (fxId == 0) {
            return;
        }

        ActorAttachEffectConfig config_mgr = SceneSingleton<ActorAttachEffectConfig>.Instance;
        ActorAttachEffectConfig.Config config = config_mgr.GetConfig(fxId);
        string full_screen_prefab = config.fxPrefab;
        if (full_screen_prefab == string.Empty) {
            return;
        }
        if (config.isScreen) { // screen effect
            if (mode == ActorEffectUpdateMode.Add) {
                PlayActorEffect(full_screen_prefab, ActorEffectType.Screen);
            }
        }
        else { // attach effect
            PlayBuffEffect(config, mode, sortingLayerName, sortingOrder);
        }
    }

    /// <summary>
    /// Linear search by config id; returns -1 when the id is absent.
    /// </summary>
    private int FindAttachFxIndex(int id) {
        for (int i = 0; i < _attachEffects.Count; ++i) {
            if (_attachEffects[i].id == id) {
                return i;
            }
        }
        return -1;
    }
    #endregion

    #region Child Type
    /// <summary>
    /// A value type, so an entry read from _attachEffects is a copy and must be stored back after
    /// it is changed.
    /// </summary>
    public struct AttachFxInstance {
        public int id;
        public Transform transform;
        public int usedCount;

        public AttachFxInstance(int id, Transform transform) {
            this.id = id;
            this.transform = transform;
            this.usedCount = 0;
        }
    }
    #endregion
}
