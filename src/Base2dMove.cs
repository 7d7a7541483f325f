/*
 * Base for move components. It sets _isUpdating true before the subclass OnEnabled hook runs, and
 * false only after OnDisabled returns, so the hook still sees true.
 */
using UnityEngine;

/// <summary>
/// Base script for for all moves
/// </summary>
public abstract class Base2dMove : MonoBehaviour
{
    public bool clearVelocityWhenDisable = true;

    protected bool _isUpdating;

    protected virtual void OnEnabled()
    {
    }

    protected virtual void OnDisabled()
    {
    }

    private void OnEnable()
    {
        _isUpdating = true;
        OnEnabled();
    }

    private void OnDisable()
    {
        OnDisabled();
        _isUpdating = false;
    }

    public virtual void SetParent(Transform parent)
    {
    }
}
