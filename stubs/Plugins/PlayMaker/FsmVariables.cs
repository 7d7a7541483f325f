// Stand-in of PlayMaker's variables (not the library): named values an FSM's actions share; a field left unset reads as None.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name { get; set; }
        /// <summary>True for an action field that names no variable and holds no value.</summary>
        public bool IsNone { get; set; }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    public class FsmString : NamedVariable
    {
        public string Value { get; set; } = string.Empty;
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    /// <summary>A GameObject field that means the FSM's owner unless told otherwise.</summary>
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption;
        public FsmGameObject GameObject = new FsmGameObject();
    }

    /// <summary>The variables an FSM owns; actions hold the same instances, so a change is seen by all.</summary>
    public class FsmVariables
    {
        readonly List<NamedVariable> _variables = new List<NamedVariable>();

        public T Add<T>(T variable) where T : NamedVariable { _variables.Add(variable); return variable; }

        public FsmFloat[] FloatVariables { get { return Of<FsmFloat>().ToArray(); } }

        public FsmBool FindFsmBool(string name) { return Of<FsmBool>().Find(v => v.Name == name); }

        public FsmFloat FindFsmFloat(string name) { return Of<FsmFloat>().Find(v => v.Name == name); }

        List<T> Of<T>() where T : NamedVariable
        {
            List<T> list = new List<T>();
            foreach (NamedVariable v in _variables) if (v is T t) list.Add(t);
            return list;
        }
    }
}
