/*
 * Exposes public methods that take a single string or int and forward to MasterAudio, the attached
 * Rigidbody2D, or the GameSceneManager singleton's camera zoom and shake by config id.
 */
using UnityEngine;

[AddComponentMenu("Custom/Animation Event Listener")]
public class AnimationEventListener : MonoBehaviour
{
    public string audioGroup = "BattleFx";

	Rigidbody2D _rigidbody = null;

	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
	}

    public void PlaySoundFx(string sound)
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(audioGroup, 1f, 1f, 0f, sound);
    }

	public void ClearRigidBody2dVelocity()
	{
		// The Rigidbody2D is optional, so the velocity reset does nothing on objects without one.
		if (_rigidbody != null)
		{
			_rigidbody.velocity = Vector2.zero;
		}
	}

    public void StartCameraZooming(int configId)
    {
        GameSceneManager game = Singleton<GameSceneManager>.Instance;
        game.StartCameraZooming(configId);
    }

    public void StartCameraShaking(int configId)
    {
        GameSceneManager game = Singleton<GameSceneManager>.Instance;
        game.ShakeCamera(configId);
    }
}
