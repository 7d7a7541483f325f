// Stand-in of PlayMaker's FsmEvent and FsmEventTarget (not the library): named events that move an FSM along its transitions.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        static readonly Dictionary<string, FsmEvent> s_Events = new Dictionary<string, FsmEvent>();

        public FsmEvent(string name) { Name = name; }

        public string Name { get; }

        /// <summary>Sent by a state once all its actions have finished.</summary>
        public static FsmEvent Finished { get; } = GetFsmEvent("FINISHED");

        public static FsmEvent GetFsmEvent(string name)
        {
            FsmEvent e;
            if (!s_Events.TryGetValue(name, out e)) s_Events[name] = e = new FsmEvent(name);
            return e;
        }

        public override string ToString() { return Name; }
    }

    /// <summary>Where Fsm.Event sends: the sending FSM itself (also when the target is null), or every FSM on a GameObject.</summary>
    public class FsmEventTarget
    {
        public enum EventTarget { Self, GameObject }

        public EventTarget target;
        public FsmOwnerDefault gameObject;
    }
}
