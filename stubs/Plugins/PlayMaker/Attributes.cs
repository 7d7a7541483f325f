// Stand-in of PlayMaker's action attributes and hint enums (not the library): editor metadata the actions carry; nothing reads it at run time.
using System;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory { GameObject, Logic, StateMachine, Transform }

    public enum UIHint { None, Variable, FsmBool, FsmFloat, FsmInt, FsmName, FsmString }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
        public string Category { get; }
    }

    /// <summary>Lives here so that the actions' namespace finds it before UnityEngine's.</summary>
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { Text = text; }
        public string Text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { Hint = hint; }
        public UIHint Hint { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string text) { Text = text; }
        public string Text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type0) { Type0 = type0; }
        public Type Type0 { get; }
    }
}
