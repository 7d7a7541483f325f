/*
 * Swaps a collider's game object between the Actor and Ghost layers while it is inside this
 * trigger. Entering moves an object from Actor to Ghost, and leaving moves it from Ghost back to
 * Actor. Objects on any other layer are left as they are.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2DTrigger))]
public class BattlePortal : MonoBehaviour 
{
    private Collider2DTrigger _trigger;

    void Start()
    {
        _trigger = GetComponent<Collider2DTrigger>();
        EventDelegate.Add(_trigger.onTriggerEnter, OnEnter);
        EventDelegate.Add(_trigger.onTriggerExit, OnExit);
    }


    private void OnEnter()
    {
        var collider = _trigger.TriggeredCollider;
        var go = collider.gameObject;

        if (LayerMask.NameToLayer("Actor") == go.layer)
        {
            go.layer = LayerMask.NameToLayer("Ghost");
        }
    }

    private void OnExit()
    {
        var collider = _trigger.TriggeredCollider;
        var go = collider.gameObject;

        if (LayerMask.NameToLayer("Ghost") == go.layer)
        {
            go.layer = LayerMask.NameToLayer("Actor");
        }
    }
}
