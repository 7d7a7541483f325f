/*
 * Spins its transform each frame by XSpeed, YSpeed and ZSpeed degrees per second.
 */
using UnityEngine;

public class RotateXYZ : MonoBehaviour {
	public float XSpeed;
	public float YSpeed;
	public float ZSpeed;


	void Update () {
        this.transform.Rotate(new Vector3(XSpeed, YSpeed, ZSpeed) * Time.deltaTime);
	}
}
