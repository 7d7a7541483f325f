/*
 * Exposes one instance per MonoBehaviour subtype. Awake registers it and OnDestroy clears it.
 * Instance searches the scene only when none is registered and the level loader exists and isn't
 * loading asynchronously, so it may return null.
 */
using UnityEngine;

public abstract class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static object _lock = new object();
    static T _instance;

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    LevelLoader levelLoader = Singleton<LevelLoader>.Instance;
                    if(levelLoader != null && !levelLoader.IsAsyncLoadingLevel)
                        _instance = (T)FindObjectOfType(typeof(T));
                }

                return _instance;
            }
        }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        _instance = null;
    }
}
