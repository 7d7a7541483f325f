/*
 * Relays a command type and an untyped parameter from a caller to subscribers through
 * PlayerCommandEvent, and relays completion back through PlayerCommandFinishEvent.
 */
using UnityEngine;

public class PlayerCommand : MonoBehaviour
{
    ActorBasicStateLite _actorBasicStateLite;
    object _parameter;

    void Awake()
    {
        _actorBasicStateLite = GetComponent<ActorBasicStateLite>();

        if (_actorBasicStateLite == null && Global.DEBUG)
        {
            Debug.LogError("SafeModel not bind ActorBasicStateLite script");
        }
    }

    public ActorBasicStateLite ActorBasicStateLite
    {
        get { return _actorBasicStateLite; }
    }

    public object Parameter
    {
        get { return _parameter; }
    }

    public event Callback<PlayerCommandType> PlayerCommandEvent;
    public event Callback<PlayerCommandType> PlayerCommandFinishEvent;

    public void DoCommand(PlayerCommandType controlType, object param)
    {
        // The parameter is stored before the event is raised, so handlers read it through
        // Parameter. It is overwritten even when no handler is subscribed.
        _parameter = param;

        if (PlayerCommandEvent != null)
        {
            PlayerCommandEvent(controlType);
        }
    }

    public void OnCommandFinished(PlayerCommandType controlType)
    {
        if (PlayerCommandFinishEvent != null)
        {
            PlayerCommandFinishEvent(controlType);
        }
    }
}
