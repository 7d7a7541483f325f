// Stand-in of the Unity engine (not the engine): MonoBehaviour (script lifecycle, coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_EnableCalled, m_Started;

        /// <summary>Awake once (the object is active), then OnEnable if enabled; Start is queued for the next frame.</summary>
        internal void Wake()
        {
            if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
            if (!m_Awoken) { m_Awoken = true; Messages.Call(this, "Awake"); }
            if (m_Enabled && !m_EnableCalled && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                m_EnableCalled = true;
                Messages.Call(this, "OnEnable");
            }
        }

        /// <summary>OnDisable if OnEnable ran; coroutines stop when the object is deactivated.</summary>
        internal void Sleep(bool deactivated)
        {
            if (m_EnableCalled) { m_EnableCalled = false; Messages.Call(this, "OnDisable"); }
            if (deactivated) StopAllCoroutines();
        }

        internal override void OnEnabledChanged()
        {
            if (m_GameObject == null || !m_Awoken || m_Destroyed) return;
            if (m_Enabled) Wake(); else Sleep(false);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine is logged here and gives null, unlike Unity, which throws a
            // NullReferenceException.
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null."); return null; }
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        public void StopCoroutine(IEnumerator routine) { Coroutine.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Finish(); }
        public void StopAllCoroutines() { Coroutine.Stop(this, null); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this); }
    }
}
