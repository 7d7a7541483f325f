// Stand-in of PlayMaker's Fsm (not the library): a state machine of states, events and variables, stepped by its PlayMakerFSM.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        /// <summary>Transitions allowed in one step before the FSM is taken for an endless loop and stopped.</summary>
        const int MaxLoopCount = 1000;

        readonly List<FsmState> _states = new List<FsmState>();
        int _loopCount;

        public string Name { get; set; }
        public PlayMakerFSM Owner { get; private set; }
        public GameObject GameObject { get { return Owner != null ? Owner.gameObject : null; } }
        public FsmVariables Variables { get; } = new FsmVariables();
        /// <summary>The state entered on start; the first state added unless set.</summary>
        public string StartState { get; set; }
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName { get { return ActiveState != null ? ActiveState.Name : string.Empty; } }
        public FsmState PreviousActiveState { get; private set; }
        /// <summary>Actions get OnFixedUpdate only when this is set.</summary>
        public bool HandleFixedUpdate { get; set; }
        /// <summary>Actions get OnLateUpdate only when this is set.</summary>
        public bool HandleLateUpdate { get; set; }
        public bool Initialized { get; private set; }
        public bool Started { get; private set; }
        internal int SwitchCount { get; private set; }

        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            FsmState state = new FsmState(this, name, actions);
            _states.Add(state);
            if (StartState == null) StartState = name;
            return state;
        }

        public FsmState GetState(string name) { return _states.Find(s => s.Name == name); }

        /// <summary>Binds the actions to their states and owner, then runs their OnPreprocess and Awake once.</summary>
        public void Init(PlayMakerFSM owner)
        {
            if (Initialized) return;
            Initialized = true;
            Owner = owner;
            foreach (FsmState state in _states)
                foreach (FsmStateAction action in state.Actions) Bind(action, state);
            foreach (FsmState state in _states)
                foreach (FsmStateAction action in state.Actions) action.OnPreprocess();
            foreach (FsmState state in _states)
                foreach (FsmStateAction action in state.Actions) action.Awake();
        }

        void Bind(FsmStateAction action, FsmState state)
        {
            action.Fsm = this;
            action.State = state;
            action.Owner = GameObject;
            // A variable field left null names no variable: it reads as None, as a saved FSM gives it.
            foreach (FieldInfo f in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(action) != null) continue;
                if (typeof(NamedVariable).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                {
                    NamedVariable v = (NamedVariable)Activator.CreateInstance(f.FieldType);
                    v.IsNone = true;
                    f.SetValue(action, v);
                }
                else if (f.FieldType == typeof(FsmOwnerDefault))
                {
                    f.SetValue(action, new FsmOwnerDefault());
                }
            }
        }

        public void Start()
        {
            Started = true;
            _loopCount = 0;
            SwitchState(GetState(StartState));
        }

        /// <summary>Exits the active state and leaves the FSM idle until started again.</summary>
        public void Stop()
        {
            Started = false;
            FsmState state = ActiveState;
            ActiveState = null;
            SwitchCount++;
            if (state != null) state.Exit();
        }

        public void Update() { Step(0); }

        public void FixedUpdate() { Step(1); }

        public void LateUpdate() { Step(2); }

        void Step(int step)
        {
            _loopCount = 0;
            if (!Started || ActiveState == null) return;
            if (step == 0) ActiveState.Update(); else if (step == 1) ActiveState.FixedUpdate(); else ActiveState.LateUpdate();
        }

        /// <summary>Follows the active state's transition for the event, if it has one.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || !Started || ActiveState == null) return;
            string to = ActiveState.GetTransition(fsmEvent);
            if (to != null) SwitchState(GetState(to));
        }

        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
            {
                Event(fsmEvent);
                return;
            }
            GameObject go = GetOwnerDefaultTarget(eventTarget.gameObject);
            if (go == null) return;
            foreach (PlayMakerFSM fsm in go.GetComponents<PlayMakerFSM>()) fsm.Fsm.Event(fsmEvent);
        }

        public void GotoPreviousState()
        {
            if (PreviousActiveState != null) SwitchState(PreviousActiveState);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return GameObject;
            return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
        }

        void SwitchState(FsmState to)
        {
            if (to == null) return;
            if (++_loopCount > MaxLoopCount)
            {
                Debug.LogError("PlayMaker: loop count exceeded in FSM " + Name + " at state " + to.Name + "; the FSM stops.");
                Stop();
                return;
            }
            FsmState from = ActiveState;
            SwitchCount++;
            if (from != null)
            {
                from.Exit();
                PreviousActiveState = from;
            }
            ActiveState = to;
            to.Enter();
        }
    }
}
