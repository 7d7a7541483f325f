// Stand-in of the Unity engine (not the engine): the player loop (script messages in Unity's order, coroutines, Invoke, destroys).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        /// <summary>While Reset tears everything down: what an OnDestroy makes then (a singleton asked for) is born destroyed,
        /// as Unity cleans up what a closing scene leaves behind.</summary>
        internal static bool s_TearingDown;
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        /// <summary>The animators, bodies and 2D colliders made (templates' left out), for Animate and Physics2D.</summary>
        internal static readonly List<Animator> s_Animators = new List<Animator>();
        internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Func<bool>> s_Tickers = new List<Func<bool>>();
        internal static readonly List<Action> s_EndOfFrame = new List<Action>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Object> s_PendingDestroys = new List<Object>();
        internal static Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrameClock;
        internal static bool s_InFixedUpdate, s_InFrame;

        sealed class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; public bool cancelled; }

        /// <summary>One frame: tickers (loads), Start, FixedUpdate (then the 2D physics step), Update, coroutines, Invoke, the
        /// animators, LateUpdate, end of frame, destroys.</summary>
        internal static void RunFrame()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            float real = EngineHost.FrameStep > 0f ? EngineHost.FrameStep : (Time.frameCount == 0 ? 0f : (float)(now - s_LastFrameClock));
            s_LastFrameClock = now;
            Time.NextFrame(real);
            s_InFrame = true;
            try
            {
                foreach (Func<bool> tick in s_Tickers.ToArray())
                {
                    bool done;
                    try { done = tick(); } catch (Exception e) { Debug.LogException(e); done = true; }
                    if (done) s_Tickers.Remove(tick);
                }
                RunStarts();
                s_InFixedUpdate = true;
                try { Send("FixedUpdate"); Resume(Phase.Fixed); Physics2D.Simulate(); } finally { s_InFixedUpdate = false; }
                Send("Update");
                Resume(Phase.Update);
                RunInvokes();
                Animate();
                Send("LateUpdate");
                Resume(Phase.EndOfFrame);
                FlushDestroys();
                while (s_EndOfFrame.Count > 0)
                {
                    Action a = s_EndOfFrame[0];
                    s_EndOfFrame.RemoveAt(0);
                    a();
                    FlushDestroys();
                }
            }
            finally { s_InFrame = false; }
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(i => i.cancelled);
            s_Animators.RemoveAll(a => a.m_Destroyed);
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            s_Colliders.RemoveAll(c => c.m_Destroyed);
        }

        /// <summary>A new component joins the animators', bodies' or colliders' list.</summary>
        internal static void Register(Component c)
        {
            if (c is Animator a) s_Animators.Add(a);
            else if (c is Rigidbody2D b) s_Bodies.Add(b);
            else if (c is Collider2D col) s_Colliders.Add(col);
        }

        /// <summary>Each active, enabled animator's update of this frame (deltaTime, unscaled for UnscaledTime).</summary>
        static void Animate()
        {
            foreach (Animator a in s_Animators.ToArray())
                if (!a.m_Destroyed && a.m_Enabled && a.m_GameObject.activeInHierarchy)
                    a.Step(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    MethodInfo m = Messages.Find(mb.GetType(), "Start", null);
                    if (m == null) continue;
                    object r = Messages.Invoke(mb, m, null);
                    if (r is System.Collections.IEnumerator routine && !mb.m_Destroyed) mb.StartCoroutine(routine);
                }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_EnableCalled && mb.m_Enabled && !mb.m_Destroyed) Messages.Call(mb, message);
        }

        static void Resume(Phase phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (!Object.Alive(co.m_Owner)) { co.Finish(); continue; }
                if (co.Ready(phase)) co.Advance();
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (Messages.Find(owner.GetType(), method, null) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            foreach (Invocation i in s_Invokes) if (i.owner == owner) i.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.cancelled || i.due > Time.time) continue;
                if (!Object.Alive(i.owner)) { i.cancelled = true; continue; }
                if (i.repeat > 0f) i.due += i.repeat; else i.cancelled = true;
                Messages.Call(i.owner, i.method);
            }
        }

        /// <summary>OnEnable/Awake or OnDisable down the hierarchy under go, for the objects whose activity changed.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) { if (active) mb.Wake(); else mb.Sleep(true); }
                else if (c is Animator a && active) a.Rebind();
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) ActivationChanged(child.m_GameObject, active);
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            s_PendingDestroys.Add(obj);
        }

        static void FlushDestroys()
        {
            while (s_PendingDestroys.Count > 0)
            {
                Object o = s_PendingDestroys[0];
                s_PendingDestroys.RemoveAt(0);
                DestroyNow(o);
            }
        }

        /// <summary>Destroys now: OnDisable then OnDestroy on every script concerned, then the objects count as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                go.transform.Attach(null);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) mb.Sleep(true);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    g.m_Destroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    mb.Sleep(true);
                    if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                }
                comp.m_GameObject?.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        /// <summary>An asset's objects leave the loop's lists: they never wake nor are found, and an asset lives only while
        /// something holds it (Resources.UnloadUnusedAssets).</summary>
        internal static void ForgetAsset(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
            {
                s_GameObjects.Remove(go);
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
                    else if (c is Animator a) s_Animators.Remove(a);
                    else if (c is Rigidbody2D b) s_Bodies.Remove(b);
                    else if (c is Collider2D col) s_Colliders.Remove(col);
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children) Collect(child.m_GameObject, tree);
        }

        internal static List<Object> FindAll(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
                if (firstOnly && found.Count > 0) break;
            }
            return found;
        }

        /// <summary>Destroys every object and forgets all scheduled work (EngineHost.Reset).</summary>
        internal static void Reset()
        {
            s_TearingDown = true;
            try { foreach (GameObject go in s_GameObjects.ToArray()) if (go.transform.m_Parent == null) DestroyNow(go); }
            finally { s_TearingDown = false; }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Animators.Clear();
            s_Bodies.Clear();
            s_Colliders.Clear();
            Physics2D.Reset();
            s_Coroutines.Clear();
            s_Tickers.Clear();
            s_EndOfFrame.Clear();
            s_Invokes.Clear();
            s_PendingDestroys.Clear();
            s_Clock = Stopwatch.StartNew();
            s_LastFrameClock = 0;
            Time.Reset();
        }
    }
}
