/*
 * Keeps a particle system animating while Time.timeScale is 0 by stepping it forward manually with
 * real elapsed time each frame.
 */
using UnityEngine;

public class UnpauseParticleSystem : MonoBehaviour {
    private float _timeAtLastFrame = 0f;
    private ParticleSystem _particleSystem;
    private float _deltaTime = 0f;

    public void Awake() {
        _timeAtLastFrame = Time.realtimeSinceStartup;
        _particleSystem = gameObject.GetComponent<ParticleSystem>();
    }

    public void Update() {
        // Real time is measured because scaled frame time stops while the game is paused.
        _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
        _timeAtLastFrame = Time.realtimeSinceStartup;

        if (Time.timeScale == 0) {
            // Simulate advances by the elapsed time without restarting and leaves the system
            // paused, so Play is called to keep it running.
            _particleSystem.Simulate(_deltaTime, false, false);
            _particleSystem.Play();
        }
    }
}
