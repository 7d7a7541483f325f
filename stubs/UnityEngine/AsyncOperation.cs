// Stand-in of the Unity engine (not the engine): AsyncOperation (a load that finishes in a later frame; a coroutine can yield it).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        Action<AsyncOperation> m_Completed;

        /// <summary>Setting it true (inside the engine) completes the operation.</summary>
        public bool isDone { get { return m_IsDone; } internal set { if (value) Complete(); } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        /// <summary>Marks the operation done (progress 1) and fires completed.</summary>
        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            progress = 1f;
            Action<AsyncOperation> handler = m_Completed;
            m_Completed = null;
            if (handler != null)
                try { handler(this); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static AsyncOperation Done() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }

        /// <summary>Completes at the start of the next frame, or later once ready() says so; onDone runs just before.</summary>
        internal void CompleteLater(Func<bool> ready = null, Action onDone = null)
        {
            PlayerLoop.s_Tickers.Add(() =>
            {
                if (ready != null && !ready()) return false;
                onDone?.Invoke();
                Complete();
                return true;
            });
        }
    }
}
