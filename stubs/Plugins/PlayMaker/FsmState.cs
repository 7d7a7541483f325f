// Stand-in of PlayMaker's FsmState (not the library): a state's actions and transitions, entered, updated and exited by its Fsm.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        readonly Dictionary<string, string> _transitions = new Dictionary<string, string>();
        bool _finished;

        internal FsmState(Fsm fsm, string name, FsmStateAction[] actions)
        {
            Fsm = fsm;
            Name = name;
            Actions = actions;
        }

        public Fsm Fsm { get; }
        public string Name { get; set; }
        public FsmStateAction[] Actions { get; }
        /// <summary>Seconds (scaled) since the state was entered.</summary>
        public float StateTime { get; private set; }
        /// <summary>FsmTime.RealtimeSinceStartup when the state was entered.</summary>
        public float RealStartTime { get; private set; }

        /// <summary>On eventName the FSM goes to toState.</summary>
        public FsmState AddTransition(string eventName, string toState)
        {
            _transitions[eventName] = toState;
            return this;
        }

        internal string GetTransition(FsmEvent fsmEvent)
        {
            string to;
            return _transitions.TryGetValue(fsmEvent.Name, out to) ? to : null;
        }

        internal void Enter()
        {
            StateTime = 0f;
            RealStartTime = FsmTime.RealtimeSinceStartup;
            _finished = false;
            foreach (FsmStateAction a in Actions) a.Finished = false;
            int switches = Fsm.SwitchCount;
            foreach (FsmStateAction a in Actions)
            {
                if (!a.Enabled) continue;
                a.OnEnter();
                if (Fsm.SwitchCount != switches) return;
            }
            CheckFinished();
        }

        internal void Update()
        {
            StateTime += Time.deltaTime;
            Run(0);
        }

        internal void FixedUpdate() { Run(1); }

        internal void LateUpdate() { Run(2); }

        /// <summary>Calls OnUpdate (0), OnFixedUpdate (1) or OnLateUpdate (2) on each action still running; stops when one moves the FSM on.</summary>
        void Run(int step)
        {
            if (_finished) return;
            int switches = Fsm.SwitchCount;
            foreach (FsmStateAction a in Actions)
            {
                if (!a.Enabled || a.Finished) continue;
                if (step == 0) a.OnUpdate(); else if (step == 1) a.OnFixedUpdate(); else a.OnLateUpdate();
                if (Fsm.SwitchCount != switches) return;
            }
            CheckFinished();
        }

        internal void Exit()
        {
            foreach (FsmStateAction a in Actions) if (a.Enabled) a.OnExit();
        }

        void CheckFinished()
        {
            foreach (FsmStateAction a in Actions) if (a.Enabled && !a.Finished) return;
            _finished = true;
            Fsm.Event(FsmEvent.Finished);
        }
    }
}
