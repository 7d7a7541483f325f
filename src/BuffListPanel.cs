/*
 * The row is rebuilt in full on every buff change rather than patched per buff. Items past the
 * current buff count are cleared rather than destroyed, so they can be reused. Update ticks every
 * item each frame, including cleared ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buff icons of one actor in a row, itemSpacing apart: SetActor follows that actor's buff
/// changes (null clears the row). Items are copies of the template, made as more buffs show.
/// </summary>
public class BuffListPanel : MonoBehaviour
{
    public BuffItem template;
    public float itemSpacing = 50f;

    readonly List<BuffItem> _items = new List<BuffItem>();
    ActorAttackState _actor;

    public void SetActor(ActorAttackState actor)
    {
        if (_actor != null)
        {
            _actor.OnBuffChangedEvent -= OnBuffChanged;
        }
        _actor = actor;
        if (_actor != null)
        {
            _actor.OnBuffChangedEvent += OnBuffChanged;
        }
        Refresh();
    }

    /// <summary>
    /// Unsubscribes so the actor's event no longer holds this destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        if (_actor != null)
        {
            _actor.OnBuffChangedEvent -= OnBuffChanged;
        }
    }

    void OnBuffChanged(Buff buff, BuffUpdateType type)
    {
        Refresh();
    }

    void Refresh()
    {
        List<Buff> buffs = _actor != null ? _actor.BuffList : null;
        int count = buffs != null ? buffs.Count : 0;
        for (int i = 0; i < count; i++)
        {
            BuffItem item = GetItem(i);
            item.Init(buffs[i], i);
            // Example: with itemSpacing 50, the third buff (i = 2) sits at x = 100.
            item.CachedTransform.localPosition = new Vector3(i * itemSpacing, 0f, 0f);
        }
        for (int i = count; i < _items.Count; i++)
        {
            _items[i].Clear();
        }
    }

    BuffItem GetItem(int index)
    {
        // The template itself becomes item 0, so the first buff is shown on it and copies start at
        // index 1.
        if (_items.Count == 0 && template != null)
        {
            _items.Add(template);
        }
        while (_items.Count <= index)
        {
            BuffItem item = Instantiate(template, template.transform.parent);
            item.transform.localScale = template.transform.localScale;
            _items.Add(item);
        }
        return _items[index];
    }

    void Update()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].Tick();
        }
    }
}
