using System;
using System.Collections.Generic;

/// <summary>
/// Reuses objects of type T. Get hands out a released object, or a new one when none is free;
/// Release puts it back. The optional actions run on the object as it is handed out and as it is
/// put back (e.g. l => l.Clear()).
/// </summary>
public class ObjectPool<T> where T : new()
{
    private readonly Stack<T> _stack = new Stack<T>();
    private readonly Action<T> _actionOnGet;
    private readonly Action<T> _actionOnRelease;

    public ObjectPool(Action<T> actionOnGet, Action<T> actionOnRelease)
    {
        _actionOnGet = actionOnGet;
        _actionOnRelease = actionOnRelease;
    }

    public T Get()
    {
        T element = _stack.Count == 0 ? new T() : _stack.Pop();
        if (_actionOnGet != null)
        {
            _actionOnGet(element);
        }
        return element;
    }

    public void Release(T element)
    {
        if (_actionOnRelease != null)
        {
            _actionOnRelease(element);
        }
        _stack.Push(element);
    }
}
