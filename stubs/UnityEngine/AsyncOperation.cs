// Stand-in of the Unity engine (not the engine): AsyncOperation (a load that finishes in a later frame; a coroutine can yield it).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Marks the operation done (progress 1).</summary>
        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            progress = 1f;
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
