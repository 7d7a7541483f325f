// Stand-in of the NGUI UI library (not NGUI): NGUITools, NGUIMath, RealTime and BetterList<T>, the helpers scripts call.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static Color ApplyPMA(Color c)
	{
		if (c.a != 1f) { c.r *= c.a; c.g *= c.a; c.b *= c.a; }
		return c;
	}

	/// <summary>A new empty child at the parent's origin, on its layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject();
		if (parent != null) AttachChild(parent, go);
		return go;
	}

	/// <summary>A copy of the prefab as the parent's child, at the parent's origin, on its layer.</summary>
	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null) AttachChild(parent, go);
		return go;
	}

	/// <summary>Project addition: parents the child with an identity local transform and the parent's layer.</summary>
	public static void AttachChild(GameObject parent, GameObject child)
	{
		Transform t = child.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		child.layer = parent.layer;
	}

	/// <summary>A widget of type T on a new child, drawn above the parent's other widgets unless a depth is given.</summary>
	public static T AddWidget<T>(this GameObject go, int depth = int.MaxValue) where T : UIWidget
	{
		if (depth == int.MaxValue)
		{
			depth = 0;
			foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth + 1);
		}
		GameObject child = AddChild(go);
		child.name = typeof(T).Name;
		T widget = child.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}

	/// <summary>The first camera that draws the layer.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera cam = Camera.main;
		if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		foreach (Camera c in Object.FindObjectsOfType<Camera>())
			if (c != null && c.enabled && (c.cullingMask & mask) != 0) return c;
		return null;
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIMath
{
	/// <summary>Wraps the index into 0..max-1 (negative values count from the end).</summary>
	public static int RepeatIndex(int val, int max)
	{
		if (max < 1) return 0;
		while (val < 0) val += max;
		while (val >= max) val -= max;
		return val;
	}

	/// <summary>Pixel rectangle to 0..1 texture coordinates (y measured from the bottom).</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		Rect r = rect;
		if (width != 0f && height != 0f)
		{
			r.xMin = rect.xMin / width;
			r.xMax = rect.xMax / width;
			r.yMin = 1f - rect.yMax / height;
			r.yMax = 1f - rect.yMin / height;
		}
		return r;
	}

	/// <summary>Framerate-independent spring step from 0 toward 1.</summary>
	internal static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float d = 0f;
		for (int i = 0; i < ms; ++i) d = Mathf.Lerp(d, 1f, strength * 0.001f);
		return d;
	}

	/// <summary>Min and max corners of the active widgets under root, in the space of relativeTo; false when there are none.</summary>
	internal static bool CalculateRelativeWidgetBounds(Transform relativeTo, Transform root, out Vector3 min, out Vector3 max)
	{
		min = new Vector3(float.MaxValue, float.MaxValue, 0f);
		max = new Vector3(float.MinValue, float.MinValue, 0f);
		bool any = false;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			Transform wt = w.cachedTransform;
			foreach (Vector3 c in w.localCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(wt.TransformPoint(c));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			any = true;
		}
		if (!any) { min = max = Vector3.zero; }
		return any;
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}

/// <summary>NGUI's growable list with a public size and a sort by comparison delegate.</summary>
public class BetterList<T>
{
	public delegate int CompareFunc(T left, T right);

	public T[] buffer;
	public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[32];
		else if (size == buffer.Length) System.Array.Resize(ref buffer, size << 1);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		--size;
		buffer[index] = default(T);
		for (int b = index; b < size; ++b) buffer[b] = buffer[b + 1];
		buffer[size] = default(T);
	}

	public bool Remove(T item)
	{
		if (buffer == null) return false;
		var comp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
			if (comp.Equals(buffer[i], item)) { RemoveAt(i); return true; }
		return false;
	}

	/// <summary>Stable insertion sort, as NGUI's sort keeps equal items in order.</summary>
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0) { buffer[j + 1] = buffer[j]; --j; }
			buffer[j + 1] = item;
		}
	}
}
