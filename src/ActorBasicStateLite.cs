/*
 * Moves an actor's sprites into a camp-specific sorting layer and order range, and keeps buff
 * effects attached to the actor with a use count per effect id. Awake collects every child
 * SpriteRenderer once and subscribes to the sibling ActorController's effect-update event.
 * InitRendererSortingLayer shifts the sprites and records the offset it used, and
 * ResetRendererSortingLayer on disable subtracts that offset again. Each effect-update event first
 * despawns every attached effect and then, for BuffAndRemove, spawns the requested one.
 */
using System.Collections.Generic;
using UnityEngine;


public class ActorBasicStateLite : MonoBehaviour
{
    #region Private fields

    /// <summary>
    /// Sibling component whose attach points and sizes place and scale spawned buff effects.
    /// </summary>
    private ActorAttachPoint _attachPoint;
    private ActorController _actorController;

    private int _sortingOrder;

    /// <summary>
    /// Amount added to matching renderers' sortingOrder by InitRendererSortingLayer; zero means no
    /// shift is currently applied.
    /// </summary>
    private int _sortingOrderOffset;

    /// <summary>
    /// Filled once in Awake, so renderers added to the hierarchy later are never re-sorted.
    /// </summary>
    private List<SpriteRenderer> _rendererList = new List<SpriteRenderer>();

    /// <summary>
    /// Spawned buff effects, at most one entry per fx id, each with its use count.
    /// </summary>
    private List<AttachFxInstance> _attachEffects = new List<AttachFxInstance>();
    #endregion

    #region Public properties
    private string _sortingLayerName = "EffectFront";
    /// <summary>
    /// Updated only through OnBaseStateChanged; this component never changes it itself.
    /// </summary>
    private ActorBaseState _curState = ActorBaseState.Idle;

    public void OnBaseStateChanged(ActorBaseState state)
    {
        _curState = state;
    }

    public ActorBaseState CurState
    {
        get { return _curState; }
    }
    public string SortingLayerName
    {
        get { return _sortingLayerName; }
    }

    public int SortingOrder
    {
        get { return _sortingOrder; }
    }
    #endregion

    #region Unity event
    void Awake()
    {
        // Requires an ActorController on the same GameObject, because the subscription below
        // dereferences it without a null check.
        GetComponentsInChildren(_rendererList);
        _attachPoint = GetComponent<ActorAttachPoint>();
        _actorController = GetComponent<ActorController>();
        _actorController.OnActorEffectUpdateEvent += OnActorEffectUpdate;
    }

    void OnDestroy()
    {
        if (_actorController != null)
        {
            _actorController.OnActorEffectUpdateEvent -= OnActorEffectUpdate;
        }
    }
    void OnDisable()
    {
        ResetRendererSortingLayer();
    }
    #endregion
    
    private void ResetRendererSortingLayer()
    {
        // Nothing to undo when no offset was applied, so repeated disables are harmless.
        if (_sortingOrderOffset == 0)
        {
            return;
        }

        for (int i = 0; i < _rendererList.Count; ++i)
        {
            var item = _rendererList[i];
            string rendererSortingLayerName = item.sortingLayerName;
            // Only renderers currently on the Player or Enemy layer have the offset subtracted.
            if (rendererSortingLayerName == "Player" || rendererSortingLayerName == "Enemy")
            {
                item.sortingOrder -= _sortingOrderOffset;
            }
        }

        // Cleared so a second call does not subtract the offset twice.
        _sortingOrderOffset = 0;
    }

    /// <summary>
    /// Example: with an offset of 100 returned by the level manager and matching sprites at orders
    /// 0, 3 and 5, the sprites become 100, 103 and 105, SortingOrder becomes 105 and the camp is
    /// then advanced by 5 more. Negative sprite orders never raise the maximum above its starting
    /// 0.
    /// </summary>
    public void InitRendererSortingLayer(Camp camp)
    {

        LevelManager levelManager = Singleton<LevelManager>.Instance;

        string newSortingLayerName = LevelManager.GetSortingLayerByCamp(camp);

        // sortingOrder 也都需要重新计算
        _sortingOrderOffset = levelManager.AdvanceSortingOrder(camp, 1);
        // Tracks the largest original order, so the reserved range covers the actor's tallest
        // sprite stack.
        int maxSortingOrder = 0;

        for (int i = 0; i < _rendererList.Count; ++i)
        {
            // 只修改 Player, Enemy 在同一 SortingLayer 里的 Sprite
            var item = _rendererList[i];
            string rendererSortingLayerName = item.sortingLayerName;
            if (rendererSortingLayerName == "Player" || rendererSortingLayerName == "Enemy")
            {
                item.sortingLayerName = newSortingLayerName;
                int spriteSortingOrder = item.sortingOrder;
                // Sprites keep their relative order inside the actor and are all lifted by the
                // same offset.
                item.sortingOrder = spriteSortingOrder + _sortingOrderOffset;

                if (maxSortingOrder < spriteSortingOrder)
                {
                    maxSortingOrder = spriteSortingOrder;
                }
            }
        }

        // Top order used by this actor, which other code can read to draw above it.
        _sortingOrder = maxSortingOrder + _sortingOrderOffset;
        _sortingLayerName = newSortingLayerName;

        // Reserves the remaining orders, so the next actor of this camp starts above this one.
        levelManager.AdvanceSortingOrder(camp, maxSortingOrder);
    }

    #region Public Methods

    private void OnActorEffectUpdate(int fxId, ActorEffectUpdateMode mode, string sortingLayerName, int sortingOrder)
    {
        // Clears every attached effect first, so the list is empty before any spawn below.
        ForceDespawn();
        if (ActorEffectUpdateMode.BuffAndRemove == mode)
        {
            UpdateBuffEffect(fxId, mode, sortingLayerName, sortingOrder);
        }
    }

    private void UpdateBuffEffect(int fxId, ActorEffectUpdateMode mode, string sortingLayerName = "EffectFront", int sortingOrder = 0)
    {
        ActorAttachEffectConfig actorAttachEffectConfig = SceneSingleton<ActorAttachEffectConfig>.Instance;

        // 根据 sortingOrder 绘制 buff 特效
        ActorAttachEffectConfig.Config attEffConfig = actorAttachEffectConfig.GetConfig(fxId);
        string fxName = attEffConfig.fxPrefab;
        // A config with an empty prefab name shows no effect at all.
        if (fxName == string.Empty)
        {
            return;
        }

        ActorResourceManager actorResManager = Singleton<ActorResourceManager>.Instance;
        if (ActorEffectUpdateMode.BuffAndRemove == mode)
        {
            int index = FindAttachFxIndex(fxId);
            // No live instance for this id yet, so one is spawned at the configured attach point,
            // parented to the actor's base transform.
            if (index == -1)
            {
                ActorAttachPoint characterAttPoint = _attachPoint;
                Transform effectTransform = actorResManager.Spawn(fxName, characterAttPoint.GetAttachPoint(attEffConfig.attachPoint), Quaternion.identity, characterAttPoint.BaseTransform, true);

                if (effectTransform != null)
                {
                    // Specific attach points use their own scale, while all others scale with the
                    // actor's size.
                    float scaleSize = attEffConfig.attachPoint == AttachPointType.Specific ? characterAttPoint.SpecificScalingSize : characterAttPoint.ActorSize;
                    effectTransform.localScale = scaleSize * Vector3.one;

                    AttachFxInstance attEff = new AttachFxInstance(fxId, effectTransform);
                    attEff.usedCount++;
                    _attachEffects.Add(attEff);
                    // Only a SpriteRenderer on the effect root gets the requested layer and order.
                    SpriteRenderer renderer = effectTransform.GetComponent<SpriteRenderer>();
                    if (renderer != null)
                    {
                        renderer.sortingLayerName = sortingLayerName;
                        renderer.sortingOrder = sortingOrder;
                    }
                }
            }
            else
            {
                // Same effect requested again: only its count rises, and no second instance is
                // spawned. The element is read, changed and stored back, which keeps the change if
                // AttachFxInstance is a value type.
                AttachFxInstance attEff = _attachEffects[index];

                attEff.usedCount++;
                _attachEffects[index] = attEff;
            }
        }
        else if (mode == ActorEffectUpdateMode.Remove)
        {
            int index = FindAttachFxIndex(fxId);
            if (index != -1)
            {
                AttachFxInstance attEff = _attachEffects[index];
                // Pre-decrement, so newUsedCount is the count after removal. Example: 2 becomes 1
                // and the effect stays; 1 becomes 0 and it is despawned.
                int newUsedCount = --attEff.usedCount;
                _attachEffects[index] = attEff;

                if (newUsedCount == 0)
                {
                    actorResManager.Despawn(_attachEffects[index].transform);
                    _attachEffects.RemoveAt(index);
                }
            }
        }
    }

    /// <summary>
    /// Despawns regardless of use counts and empties the list.
    /// </summary>
    private void ForceDespawn()
    {
        ActorResourceManager actorResManager = Singleton<ActorResourceManager>.Instance;
        for (int i = 0; i < _attachEffects.Count; i++)
        {
            actorResManager.Despawn(_attachEffects[i].transform);
        }

        _attachEffects.Clear();
    }

    /// <summary>
    /// Linear search by fx id, returning -1 when absent.
    /// </summary>
    private int FindAttachFxIndex(int id)
    {
        for (int i = 0; i < _attachEffects.Count; i++)
        {
            if (_attachEffects[i].id == id)
            {
                return i;
            }
        }

        return -1;
    }
    #endregion
}
