// Stand-in of the NGUI UI library (not NGUI): UICamera, UIEventListener and UIEventTrigger; nothing is raycast, so NGUI's messages (OnPress, OnClick...) come only from SendMessage or Notify.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public LayerMask eventReceiverMask = -1;

	/// <summary>World position and hit of the last touch, set by whoever sends the event.</summary>
	public static Vector3 lastWorldPosition;
	public static RaycastHit lastHit;

	/// <summary>Sends an event (OnPress, OnClick...) to an active object, as the camera does to what it hits.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	/// <summary>The object's listener, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnClick() { Execute(onClick); }

	void OnPress(bool pressed) { Execute(pressed ? onPress : onRelease); }

	void Execute(List<EventDelegate> list)
	{
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}
}
