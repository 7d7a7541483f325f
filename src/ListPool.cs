using System;
using System.Collections.Generic;

/// <summary>
/// List object pool
/// </summary>
public static class ListPool<T>
{        
    /// <summary>
    /// Object pool to avoid allocations.
    /// </summary>
    static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, l => l.Clear());

    /// <summary>
    /// Get a new list
    /// </summary>
    public static List<T> Get()
    {
        // The list may be a reused one. It is empty because the pool clears lists on release.
        return s_ListPool.Get();
    }

    /// <summary>
    /// Release the list back into the pool
    /// </summary>
    public static void Release(List<T> toRelease)
    {
        // The pool clears the list here, so the caller must stop using it after this call.
        s_ListPool.Release(toRelease);
    }
}
