/*
 * Sets an orthographic main camera's size to Screen.height/200, giving 100 pixels per world unit.
 */
using UnityEngine;

public class FixCameraOrthographicSize : MonoBehaviour
{
	void Awake()
	{
		Camera camera = Camera.main;

		if (camera.orthographic) 
		{
			camera.orthographicSize = Screen.height / 200f;
		}
	}
}
