// Stand-in of the NGUI UI library (not NGUI): UICamera, UIEventListener and UIEventTrigger; nothing is raycast, the host or a test sends NGUI's messages (OnPress, OnClick...) through UICamera.Notify.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public LayerMask eventReceiverMask = -1;

	/// <summary>World position and hit of the last touch, set by whoever sends the event.</summary>
	public static Vector3 lastWorldPosition;
	public static RaycastHit lastHit;

	/// <summary>Sends an NGUI event message (e.g. "OnClick" with no argument, "OnPress" with a bool) to the object's scripts; as NGUI's raycast, it skips an object whose collider is off.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider2D c2 = go.GetComponent<Collider2D>();
		if (c2 != null && !c2.enabled) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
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

	void OnClick()
	{
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
