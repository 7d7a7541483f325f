/*
 * Sizes or places the camera so one world unit covers 100 screen pixels. An orthographic camera
 * gets a half-height of Screen.height/200; a perspective camera is moved along z.
 */
using UnityEngine;

public class MakePixelPerfect : MonoBehaviour
{
	public const int MAX_HEIGHT = 1080;

	public Camera targetCamera;

	void Awake()
	{
		if (targetCamera == null) 
		{
			targetCamera = Camera.main;
		}

		int curMaxHeight = Screen.height;
		if (targetCamera.orthographic) 
		{
			targetCamera.orthographicSize = curMaxHeight * 0.005f;
			if (Global.LOG) 
			{
				Debug.Log (string.Format ("Fixed camera orthographicSize {0} for pixel perfect.", targetCamera.orthographicSize));
			}
		}
		else 
		{
			Transform camTrans = targetCamera.transform;
			Vector3 pos = camTrans.position;
			// At distance d the half-height is d·tan(fov/2), so d = (height/200)/tan(fov/2); for
			// example, 1080 and 60° give z ≈ -9.35.
			pos.z = -(curMaxHeight * 0.005f) / Mathf.Tan(Mathf.Deg2Rad * targetCamera.fieldOfView * 0.5f);
			camTrans.position = pos;
			if (Global.LOG) 
			{
				Debug.Log (string.Format ("Fixed camera pos {0} for pixel perfect.", pos.z));
			}
		}
	}
}
