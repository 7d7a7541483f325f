/*
 * Widens the perspective camera's field of view on screens proportionally taller than 1920x1080,
 * so a 16:9 layout stays in view. On 16:9 or wider screens the view is left unchanged.
 */
using UnityEngine;

public class CameraPerfect : MonoBehaviour {

	void Awake () {
		int resolutionWidth = 1920;//@后面的数
		int resolutionHeight = 1080;//@前面的数

		int defuatHeight;
		if(System.Convert.ToSingle (Screen.height) / Screen.width > System.Convert.ToSingle (resolutionHeight) / resolutionWidth)
		{
			// For example, on a 1920x1440 screen 1440/1920 exceeds 1080/1920, so the height
			// becomes 1440 and the field of view scales by 1440/1080, about 1.33.
			defuatHeight = Mathf.RoundToInt (System.Convert.ToSingle (resolutionWidth) / Screen.width * Screen.height);
		}else
		{
			defuatHeight = resolutionHeight;
		}

		Camera camera = GetComponent<Camera> ();
		float result = System.Convert.ToSingle (defuatHeight) / resolutionHeight;
		camera.fieldOfView = camera.fieldOfView*result;
	}
}
