// Stand-in of PlayMaker's FsmStateAction and ComponentAction<T> (not the library): the base of the actions a state runs.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; set; }
        public FsmState State { get; set; }
        public GameObject Owner { get; set; }
        public bool Enabled { get; set; } = true;
        /// <summary>Set by Finish; a finished action gets no more updates until its state is entered again.</summary>
        public bool Finished { get; set; }

        /// <summary>Called when the action is added to a state (defaults of its fields).</summary>
        public virtual void Reset() { }
        public virtual void OnPreprocess() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnExit() { }

        public void Finish() { Finished = true; }

        public void Log(string text) { Debug.Log(Prefix() + text); }

        public void LogWarning(string text) { Debug.LogWarning(Prefix() + text); }

        string Prefix()
        {
            return (Fsm != null ? Fsm.Name : "") + " : " + (State != null ? State.Name : "") + " : " + GetType().Name + " : ";
        }
    }

    /// <summary>An action working on one component of a GameObject, looked up once per GameObject.</summary>
    public abstract class ComponentAction<T> : FsmStateAction where T : Component
    {
        GameObject _cachedGameObject;
        T _component;

        protected Rigidbody2D rigidbody2d { get { return _component as Rigidbody2D; } }

        protected bool UpdateCache(GameObject go)
        {
            if (go == null) return false;
            if (_component == null || _cachedGameObject != go)
            {
                _component = go.GetComponent<T>();
                _cachedGameObject = go;
                if (_component == null) LogWarning("Missing component: " + typeof(T).FullName + " on: " + go.name);
            }
            return _component != null;
        }
    }
}
