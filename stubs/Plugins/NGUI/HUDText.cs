// Stand-in of NGUI's HUD Text add-on (not the add-on): HUDRoot, the root that HUD labels are put under, and UIFollowTarget, which keeps a UI object over a world object.
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake() { go = gameObject; }
	void OnDestroy() { if (go == gameObject) go = null; }
}

public class UIFollowTarget : MonoBehaviour
{
	/// <summary>The world object to stay over.</summary>
	public Transform Target;
	public Vector3 targetOffset;
	public Camera gameCamera;
	public Camera uiCamera;

	void LateUpdate() { UpdatePos(); }

	/// <summary>Moves this object to where the target (plus offset) appears through the game camera, in the UI camera's world.</summary>
	public void UpdatePos()
	{
		if (Target == null) return;
		if (gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(Target.gameObject.layer);
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		if (gameCamera == null || uiCamera == null) return;
		Vector3 vp = gameCamera.WorldToViewportPoint(Target.position + targetOffset);
		Transform t = transform;
		t.position = uiCamera.ViewportToWorldPoint(vp);
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), 0f);
	}
}
