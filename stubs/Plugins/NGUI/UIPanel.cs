// Stand-in of the NGUI UI library (not NGUI): UIPanel (alpha, depth, clip region and offset) and UIRoot.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRange;
	[SerializeField] Vector2 mClipOffset;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>Clip rectangle in the panel's local space: centre (x, y) and size (z, w); a zero size clips nothing.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	/// <summary>The clip region moved by the clip offset.</summary>
	public Vector4 finalClipRegion { get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); } }

	public bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	/// <summary>Whether a world position falls inside the clip region (always, for a panel that doesn't clip).</summary>
	public bool IsVisible(Vector3 worldPos)
	{
		if (mAlpha < 0.001f) return false;
		if (!hasClipping) return true;
		Vector3 p = cachedTransform.InverseTransformPoint(worldPos);
		Vector4 c = finalClipRegion;
		return Mathf.Abs(p.x - c.x) <= c.z * 0.5f && Mathf.Abs(p.y - c.y) <= c.w * 0.5f;
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int activeHeight { get { return manualHeight; } }
}
