// Stand-in of PlayMaker's PlayMakerFSM component, FsmTemplate, FsmTime and ActionHelpers (not the library): steps its Fsm through the
// player loop; a prefab's FSM (its saved states, actions with their fields, transitions and variables) is built from the component's
// `fsm` data, or from the FsmTemplate asset its `fsmTemplate` names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Starts its Fsm on Start, runs the active state every Update (FixedUpdate and LateUpdate when the Fsm
/// asks for them), exits the state when disabled and starts again from the start state when enabled.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    /// <summary>An FSM as a prefab saves it: its name, start state, states and variables ("Bool isDying").</summary>
    [Serializable]
    public class FsmData
    {
        public string name;
        public string startState;
        public string[] variables;
        public StateData[] states;
    }

    /// <summary>A state: its actions in order and its transitions ("EVENT State").</summary>
    [Serializable]
    public class StateData
    {
        public string name;
        public ActionData[] actions;
        public string[] transitions;
    }

    /// <summary>An action: its class (in HutongGames.PlayMaker.Actions unless named in full) and its fields ("name=value"; a
    /// variable field's "$name" is the FSM's variable of that name, an event field's value the event's name).</summary>
    [Serializable]
    public class ActionData
    {
        public string type;
        public string[] fields;
    }

    readonly Fsm _fsm = new Fsm();
    [SerializeField] FsmData fsm;
    /// <summary>A shared FSM asset ("@Name"): when set, this component runs its own copy of the template's FSM instead of `fsm`.</summary>
    [SerializeField] FsmTemplate fsmTemplate;
    bool _built;

    public Fsm Fsm { get { Build(); return _fsm; } }
    public string FsmName { get { Build(); return _fsm.Name; } set { Build(); _fsm.Name = value; } }
    public FsmVariables FsmVariables { get { Build(); return _fsm.Variables; } }
    public string ActiveStateName { get { return _fsm.ActiveStateName; } }

    /// <summary>Builds the saved FSM, once, when first asked for (the other scripts' Awake may look it up by name first).</summary>
    void Build()
    {
        if (_built) return;
        _built = true;
        FsmData fsm = fsmTemplate != null ? fsmTemplate.fsm : this.fsm;
        if (fsm == null || fsm.states == null || fsm.states.Length == 0) return;
        _fsm.Name = fsm.name;
        Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();
        foreach (string v in fsm.variables ?? new string[0])
        {
            string[] typeName = v.Split(' ');
            NamedVariable variable = (NamedVariable)Activator.CreateInstance(typeof(Fsm).Assembly.GetType("HutongGames.PlayMaker.Fsm" + typeName[0]));
            variable.Name = typeName[1];
            variables[variable.Name] = _fsm.Variables.Add(variable);
        }
        foreach (StateData state in fsm.states)
        {
            List<FsmStateAction> actions = new List<FsmStateAction>();
            foreach (ActionData data in state.actions ?? new ActionData[0])
            {
                Type type = typeof(Fsm).Assembly.GetType(data.type.Contains(".") ? data.type : "HutongGames.PlayMaker.Actions." + data.type);
                FsmStateAction action = (FsmStateAction)Activator.CreateInstance(type);
                action.Reset();
                foreach (string field in data.fields ?? new string[0])
                {
                    int eq = field.IndexOf('=');
                    FieldInfo f = type.GetField(field.Substring(0, eq));
                    f.SetValue(action, FieldValue(f.FieldType, field.Substring(eq + 1), variables));
                }
                actions.Add(action);
            }
            FsmState fsmState = _fsm.AddState(state.name, actions.ToArray());
            foreach (string t in state.transitions ?? new string[0])
            {
                string[] eventTo = t.Split(' ');
                fsmState.AddTransition(eventTo[0], eventTo[1]);
            }
        }
        if (!string.IsNullOrEmpty(fsm.startState)) _fsm.StartState = fsm.startState;
    }

    static object FieldValue(Type type, string value, Dictionary<string, NamedVariable> variables)
    {
        if (typeof(NamedVariable).IsAssignableFrom(type))
        {
            if (value.StartsWith("$")) return variables[value.Substring(1)];
            NamedVariable literal = (NamedVariable)Activator.CreateInstance(type);
            PropertyInfo p = type.GetProperty("Value");
            p.SetValue(literal, FieldValue(p.PropertyType, value, variables));
            return literal;
        }
        if (type == typeof(FsmEvent)) return FsmEvent.GetFsmEvent(value);
        if (type.IsEnum) return Enum.Parse(type, value);
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    void Start()
    {
        Build();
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

/// <summary>An FSM saved as an asset of its own (src/Resources/NAME.asset, JSON), which PlayMakerFSMs share by reference.</summary>
public class FsmTemplate : ScriptableObject
{
    public PlayMakerFSM.FsmData fsm;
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
