// Stand-in of the NGUI UI library (not NGUI): UIRect and UIWidget, widgets that keep size, colour, depth and pivot; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	protected bool mChanged = true;
	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public abstract float alpha { get; set; }

	/// <summary>Alpha times the alpha of the panels above it.</summary>
	public virtual float finalAlpha
	{
		get
		{
			Transform p = cachedTransform.parent;
			UIPanel panel = p != null ? NGUITools.FindInParents<UIPanel>(p.gameObject) : null;
			return panel != null ? alpha * panel.finalAlpha : alpha;
		}
	}

	protected virtual void OnInit() { }
	protected virtual void OnUpdate() { }

	protected virtual void OnEnable() { OnInit(); }
	protected virtual void Update() { OnUpdate(); }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
	protected Material mMat;

	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }
	public override float alpha { get { return mColor.a; } set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } } }
	public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } } }

	public int width
	{
		get { return mWidth; }
		set { value = Mathf.Max(value, minWidth); if (mWidth != value) { mWidth = value; MarkAsChanged(); } }
	}

	public int height
	{
		get { return mHeight; }
		set { value = Mathf.Max(value, minHeight); if (mHeight != value) { mHeight = value; MarkAsChanged(); } }
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }
	public virtual Vector4 border { get { return Vector4.zero; } set { } }
	public virtual Material material { get { return mMat; } set { mMat = value; MarkAsChanged(); } }
	public virtual Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } set { } }

	/// <summary>0..1 position of the pivot inside the rectangle, (0,0) bottom-left.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int i = (int)mPivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	public virtual Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public Vector3[] localCorners
	{
		get
		{
			Vector2 o = pivotOffset;
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public Vector3 localCenter { get { Vector3[] c = localCorners; return Vector3.Lerp(c[0], c[2], 0.5f); } }

	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 o = pivotOffset;
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector4(Mathf.Lerp(x0, x1, mDrawRegion.x), Mathf.Lerp(y0, y1, mDrawRegion.y),
				Mathf.Lerp(x0, x1, mDrawRegion.z), Mathf.Lerp(y0, y1, mDrawRegion.w));
		}
	}

	public virtual void MarkAsChanged() { mChanged = true; }

	/// <summary>Rounds the position to whole pixels and the size to even numbers.</summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		t.localScale = Vector3.one;
	}

	/// <summary>Nothing is drawn, so there is no draw call to leave; the widget is flagged for a rebuild.</summary>
	public void RemoveFromPanel() { mChanged = true; }

	/// <summary>Geometry hook of subclasses; the stand-in draws nothing and never asks for geometry.</summary>
	public virtual void OnFill(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols) { }

	protected override void OnUpdate() { }
}
