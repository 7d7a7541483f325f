// Stand-in of the Unity engine (not the engine): ParticleSystem, play state only (no particles).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }

        /// <summary>Moves the system's clock by t and leaves it paused, as the engine's Simulate does.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
            isPlaying = false;
        }
    }
}
