/*
 * Runs the delegates in go each time the auto-game manager raises GoEvent, unless this object is
 * inactive in the hierarchy. It subscribes on Awake and unsubscribes on destroy when the manager
 * still exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoGameTrigger : MonoBehaviour
{
    public List<EventDelegate> go;

    void Awake()
    {
        AutoGameManager agm = Singleton<AutoGameManager>.Instance;
        agm.GoEvent += OnAutoGame;
    }

    void OnDestroy()
    {
        AutoGameManager agm = Singleton<AutoGameManager>.Instance;

        if (agm != null)
        {
            agm.GoEvent -= OnAutoGame;
        }
    }

    void OnAutoGame()
    {
        if (!gameObject.activeInHierarchy)
            return;

        EventDelegate.Execute(go);
    }
}
