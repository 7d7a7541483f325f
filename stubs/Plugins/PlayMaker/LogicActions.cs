// Stand-in of PlayMaker's own Logic actions (not the library): the two that the actors' saved FSMs use beside the game's
// actions (set an int variable, compare two); named and with fields as PlayMaker's.

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>Sets an int variable.</summary>
    public class SetIntValue : FsmStateAction
    {
        public FsmInt intVariable;
        public FsmInt intValue;
        public bool everyFrame;

        public override void Reset() { intVariable = null; intValue = null; everyFrame = false; }

        public override void OnEnter()
        {
            intVariable.Value = intValue.Value;
            if (!everyFrame) Finish();
        }

        public override void OnUpdate() { intVariable.Value = intValue.Value; }
    }

    /// <summary>Sends equal, lessThan or greaterThan as integer1 compares with integer2.</summary>
    public class IntCompare : FsmStateAction
    {
        public FsmInt integer1;
        public FsmInt integer2;
        public FsmEvent equal;
        public FsmEvent lessThan;
        public FsmEvent greaterThan;
        public bool everyFrame;

        public override void Reset() { integer1 = 0; integer2 = 0; equal = null; lessThan = null; greaterThan = null; everyFrame = false; }

        public override void OnEnter()
        {
            Compare();
            if (!everyFrame) Finish();
        }

        public override void OnUpdate() { Compare(); }

        void Compare()
        {
            if (integer1.Value == integer2.Value) Fsm.Event(equal);
            else if (integer1.Value < integer2.Value) Fsm.Event(lessThan);
            else Fsm.Event(greaterThan);
        }
    }
}
