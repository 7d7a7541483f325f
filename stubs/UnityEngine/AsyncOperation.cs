// Stand-in of the Unity engine (not the engine): AsyncOperation (a load that finishes in a later frame; a coroutine can yield it).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        internal float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }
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
            m_Progress = 1f;
            Action<AsyncOperation> handler = m_Completed;
            m_Completed = null;
            if (handler != null)
                try { handler(this); } catch (Exception e) { Debug.LogException(e); }
        }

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
