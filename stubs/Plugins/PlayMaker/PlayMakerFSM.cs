// Stand-in of PlayMaker's PlayMakerFSM component, FsmTime and ActionHelpers (not the library): steps its Fsm through the player loop.
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Starts its Fsm on Start, runs the active state every Update (FixedUpdate and LateUpdate when the Fsm
/// asks for them), exits the state when disabled and starts again from the start state when enabled.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    readonly Fsm _fsm = new Fsm();

    public Fsm Fsm { get { return _fsm; } }
    public string FsmName { get { return _fsm.Name; } set { _fsm.Name = value; } }
    public FsmVariables FsmVariables { get { return _fsm.Variables; } }
    public string ActiveStateName { get { return _fsm.ActiveStateName; } }

    void Start()
    {
        _fsm.Init(this);
        if (!_fsm.Started) _fsm.Start();
    }

    void OnEnable()
    {
        if (_fsm.Initialized && !_fsm.Started) _fsm.Start();
    }

    void OnDisable()
    {
        if (_fsm.Started) _fsm.Stop();
    }

    void Update() { _fsm.Update(); }

    void FixedUpdate() { if (_fsm.HandleFixedUpdate) _fsm.FixedUpdate(); }

    void LateUpdate() { if (_fsm.HandleLateUpdate) _fsm.LateUpdate(); }
}

namespace HutongGames.PlayMaker
{
    public static class FsmTime
    {
        public static float RealtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
    }

    public static class ActionHelpers
    {
        /// <summary>The FSM of that name on the GameObject; with no name, its first FSM.</summary>
        public static PlayMakerFSM GetGameObjectFsm(GameObject go, string fsmName)
        {
            if (go == null) return null;
            foreach (PlayMakerFSM fsm in go.GetComponents<PlayMakerFSM>())
                if (string.IsNullOrEmpty(fsmName) || fsm.FsmName == fsmName) return fsm;
            return null;
        }
    }
}
