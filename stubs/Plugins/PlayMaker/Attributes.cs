// Stand-in of PlayMaker's action attributes and hint enums (not the library): editor metadata the actions carry; nothing reads it at run time.
using System;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory { GameObject, Logic, StateMachine, Transform }

    public enum UIHint { Variable, FsmBool, FsmFloat, FsmInt, FsmName, FsmString }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
        public ActionCategoryAttribute(ActionCategory category) { }
    }

    /// <summary>Lives here so that the actions' namespace finds it before UnityEngine's.</summary>
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type0) { }
    }
}
