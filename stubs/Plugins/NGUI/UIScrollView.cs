// Stand-in of the NGUI UI library (not NGUI): UIScrollView, SpringPanel and UICenterOnChild; scrolling moves the panel's transform and clip offset over the widget bounds of the content, as NGUI does.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	UIPanel mPanel;
	bool mIgnoreCallbacks;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	public virtual bool shouldMoveVertically { get { Vector3 min, max; GetBounds(out min, out max); return canMoveVertically && Mathf.RoundToInt(max.y - min.y - panel.baseClipRegion.w) > 0; } }

	void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars(true);
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f, false);
		mIgnoreCallbacks = false;
	}

	/// <summary>Content bounds in the panel's local space (a UIWrapContent counts all its entries).</summary>
	bool GetBounds(out Vector3 min, out Vector3 max)
	{
		bool any = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, out min, out max);
		foreach (UIWrapContent wc in GetComponentsInChildren<UIWrapContent>()) wc.ExtendBounds(transform, ref min, ref max);
		return any;
	}

	/// <summary>Moves the content; the clip offset moves the other way so the view window stays put.</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
		UpdateScrollbars(false);
	}

	/// <summary>Scrolls to the top-left of the content.</summary>
	public void ResetPosition() { SetDragAmount(0f, 0f, true); }

	/// <summary>Scrolls so the view shows the content at x (0 left .. 1 right) and y (0 top .. 1 bottom); a panel that doesn't clip or has no content stays.</summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector3 min, max;
		if (!GetBounds(out min, out max) || !panel.hasClipping) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = min.x + hx, right = max.x - hx, bottom = min.y + hy, top = max.y - hy;
		if (right < left) right = left;
		if (bottom > top) bottom = top;
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally) move.x = clip.x - Mathf.Lerp(left, right, x);
		if (canMoveVertically) move.y = clip.y - Mathf.Lerp(top, bottom, y);
		bool ignore = mIgnoreCallbacks;
		mIgnoreCallbacks = true;
		MoveRelative(move);
		mIgnoreCallbacks = ignore;
		if (updateScrollbars) UpdateScrollbars(true);
	}

	/// <summary>Sets the scroll bars' size and value from where the view stands over the content.</summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		Vector3 min, max;
		GetBounds(out min, out max);
		Vector4 clip = panel.finalClipRegion;
		bool ignore = mIgnoreCallbacks;
		mIgnoreCallbacks = true;
		SetBar(horizontalScrollBar, max.x - min.x, clip.z, clip.x - clip.z * 0.5f - min.x);
		SetBar(verticalScrollBar, max.y - min.y, clip.w, max.y - (clip.y + clip.w * 0.5f));
		mIgnoreCallbacks = ignore;
	}

	static void SetBar(UIProgressBar bar, float contentSize, float viewSize, float scrolled)
	{
		if (bar == null) return;
		float overflow = contentSize - viewSize;
		UIScrollBar sb = bar as UIScrollBar;
		if (sb != null) sb.barSize = contentSize > 0f ? Mathf.Clamp01(viewSize / contentSize) : 1f;
		bar.value = overflow > 0f ? Mathf.Clamp01(scrolled / overflow) : 0f;
	}

	/// <summary>Project addition: distance from each content edge to the same view edge (left, bottom, right, top), negative where content lies beyond the view.</summary>
	public Vector4 GetBoundsOffset(bool recalculateBounds)
	{
		Vector3 min, max;
		GetBounds(out min, out max);
		Vector4 clip = panel.finalClipRegion;
		return new Vector4(min.x - (clip.x - clip.z * 0.5f), min.y - (clip.y - clip.w * 0.5f),
			(clip.x + clip.z * 0.5f) - max.x, (clip.y + clip.w * 0.5f) - max.y);
	}

	/// <summary>Project addition: brings the target to the middle of the view, at once or with a spring.</summary>
	public void CenterOn(Transform target, bool immediately)
	{
		if (target == null) return;
		Vector3 move = OffsetToCenter(target, Vector3.zero);
		if (immediately) MoveRelative(move);
		else SpringPanel.Begin(gameObject, transform.localPosition + move, 8f);
	}

	/// <summary>How far the content has to move (in the parent's space) to bring the target, shifted by offset, to the view centre.</summary>
	internal Vector3 OffsetToCenter(Transform target, Vector3 offset)
	{
		Vector3 p = transform.InverseTransformPoint(target.position) + offset;
		Vector4 clip = panel.finalClipRegion;
		Vector3 move = new Vector3(clip.x - p.x, clip.y - p.y, 0f);
		if (!canMoveHorizontally) move.x = 0f;
		if (!canMoveVertically) move.y = 0f;
		return move;
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	UIScrollView mDrag;

	/// <summary>Springs the panel's position toward pos (its clip offset follows).</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		if (mPanel == null) { mPanel = GetComponent<UIPanel>(); mDrag = GetComponent<UIScrollView>(); }
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, NGUIMath.SpringLerp(strength, Time.unscaledDeltaTime));
		bool done = (target - after).sqrMagnitude < 0.01f;
		if (done) after = target;
		Vector3 offset = after - before;
		if (mDrag != null) mDrag.MoveRelative(offset);
		else
		{
			t.localPosition = after;
			if (mPanel != null) mPanel.clipOffset -= new Vector2(offset.x, offset.y);
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target) { CenterOn(target, false, true); }

	/// <summary>Project addition: centres the target, at once or with a spring; notify runs onCenter.</summary>
	public void CenterOn(Transform target, bool immediately, bool notify) { FocusOn(target, Vector3.zero, immediately, notify); }

	/// <summary>Project addition: centres the target shifted by offset; onFinished runs when the view stops.</summary>
	public void FocusOn(Transform target, Vector3 offset, bool immediately, bool notify = true)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || sv == null) return;
		mCenteredObject = target.gameObject;
		Vector3 move = sv.OffsetToCenter(target, offset);
		if (immediately)
		{
			sv.MoveRelative(move);
			SpringPanel sp = sv.GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
			if (onFinished != null) onFinished();
		}
		else SpringPanel.Begin(sv.gameObject, sv.transform.localPosition + move, springStrength).onFinished = onFinished;
		if (notify && onCenter != null) onCenter(mCenteredObject);
	}
}
