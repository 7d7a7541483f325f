/*
 * Builds the quad geometry for a sprite taken from an atlas, appending matching entries to vertex,
 * UV and color lists, with an optional left-to-right blend between two tint colors. Setting the
 * atlas or sprite name clears the cached sprite data and raises change flags. GetAtlasSprite later
 * resolves the name against the atlas, adopting the atlas's first sprite when no name is set.
 * OnFill turns the sprite's pixel rectangle into outer and inner texture-coordinate rectangles,
 * then hands off by layout type to a simple, nine-slice, tiled, partially filled or per-region
 * fill routine. drawingDimensions supplies the local rectangle those routines cover, and the
 * sliced, advanced and filled routines stage corners in two static scratch arrays shared by every
 * instance.
 */
using System;
using UnityEngine;

/// <summary>
/// Lets Unity run this component's callbacks in the editor as well as in play mode, so the geometry
/// updates while editing.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI Gradient Sprite")]
public class UIGradientSprite : UIWidget
{
	/// <summary>
	/// Layout chosen in OnFill: Simple draws one stretched quad, Sliced a nine-cell grid, Tiled
	/// repeats the inner region, Filled draws a fraction set by fillAmount, and Advanced picks
	/// stretched, tiled or hidden per border region.
	/// </summary>
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced
	}

	/// <summary>
	/// Per-region mode read by AdvancedFill: Sliced stretches the region, Tiled repeats it, and
	/// Invisible emits nothing for it. SlicedFill reads centerType only to decide whether the
	/// middle cell is drawn.
	/// </summary>
	public enum AdvancedType
	{
		Invisible,
		Sliced,
		Tiled
	}

	/// <summary>
	/// How FilledFill trims the sprite: Horizontal and Vertical shrink the rectangle along one
	/// axis, Radial90 sweeps one quad around a corner, Radial180 sweeps two side-by-side halves,
	/// and Radial360 sweeps four quadrants.
	/// </summary>
	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360
	}

	/// <summary>
	/// Scratch corners shared by every instance. Sliced and Advanced treat the four entries as grid
	/// lines (outer min, inner min, inner max, outer max on each axis); Filled treats them as quad
	/// corners in bottom-left, top-left, top-right, bottom-right order that RadialCut edits in
	/// place.
	/// </summary>
	[NonSerialized]
	private static Vector2[] mTempPos = new Vector2[4];

	/// <summary>
	/// Texture coordinates parallel to mTempPos; each routine writes all the entries it reads, with
	/// the same index meaning, before reading them.
	/// </summary>
	[NonSerialized]
	private static Vector2[] mTempUVs = new Vector2[4];

	/// <summary>
	/// When true, OnFill maps only the relativeUV fraction of the sprite rectangle into the outer
	/// UVs. Example: relativeUV (0.5, 0, 0.5, 1) on a sprite at x 10 with width 40 gives an outer
	/// rectangle starting at x 30 and 20 pixels wide.
	/// </summary>
	public bool hasRelativeUV;

	/// <summary>
	/// Fractions of the sprite rectangle, read only when hasRelativeUV is set; the inner UV
	/// rectangle ignores it.
	/// </summary>
	public Rect relativeUV = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// Serialized atlas; change it through the atlas property so the widget leaves its panel and
	/// drops the cached sprite first.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private UIAtlas mAtlas;

	/// <summary>
	/// Cached sprite record for mSpriteName. Setters and OnUpdate null it; GetAtlasSprite and
	/// OnFill look it up again from the atlas.
	/// </summary>
	protected UISpriteData mSprite;

	/// <summary>
	/// Sprite rectangle inset by its borders, converted to texture coordinates in OnFill; it gives
	/// the inner grid lines for sliced layouts and the tile region for tiled ones.
	/// </summary>
	protected Rect mInnerUV = default(Rect);

	/// <summary>
	/// Whole sprite rectangle, or its relativeUV part, in texture coordinates; set by OnFill and
	/// used as the outer UV bounds by the fill routines.
	/// </summary>
	protected Rect mOuterUV = default(Rect);

	/// <summary>
	/// Name looked up in the atlas; it is rewritten to the first sprite's name when it is empty and
	/// a fallback sprite is adopted.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private string mSpriteName;

	/// <summary>
	/// Defaults to Simple, the first enum value.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private UIGradientSprite.Type mType;

	[HideInInspector]
	[SerializeField]
	private UIGradientSprite.FillDirection mFillDirection = UIGradientSprite.FillDirection.Radial360;

	/// <summary>
	/// Kept within 0..1 by the fillAmount setter; the Range attribute only limits the inspector
	/// slider.
	/// </summary>
	[Range(0f, 1f)]
	[HideInInspector]
	[SerializeField]
	private float mFillAmount = 1f;

	[HideInInspector]
	[SerializeField]
	private bool mInvert;

	/// <summary>
	/// Boolean center flag that OnInit turns into centerType; once converted it is reset to true so
	/// the conversion does not repeat.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private bool mFillCenter = true;

	/// <summary>
	/// Middle cell mode for Sliced and Advanced layouts. The four edge fields below are read only
	/// by AdvancedFill, which skips an edge unless it is Tiled or Sliced.
	/// </summary>
	public UIGradientSprite.AdvancedType centerType = UIGradientSprite.AdvancedType.Sliced;

	public UIGradientSprite.AdvancedType leftType = UIGradientSprite.AdvancedType.Sliced;

	public UIGradientSprite.AdvancedType rightType = UIGradientSprite.AdvancedType.Sliced;

	public UIGradientSprite.AdvancedType bottomType = UIGradientSprite.AdvancedType.Sliced;

	public UIGradientSprite.AdvancedType topType = UIGradientSprite.AdvancedType.Sliced;

	/// <summary>
	/// Selects the gradient variants of the Simple, Tiled and Filled routines; SlicedFill and
	/// AdvancedFill do not read it.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private bool mApplyGradient;

	/// <summary>
	/// Multiplied into the base color on the left-hand vertices when the gradient is on.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private Color mGradientLeft = Color.white;

	/// <summary>
	/// Right-hand tint; with the defaults the right edge comes out at about 70% of the base color's
	/// red, green and blue, with alpha unchanged.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private Color mGradientRight = new Color(0.7f, 0.7f, 0.7f);

	/// <summary>
	/// False means mSprite may be stale: GetAtlasSprite discards the cache and OnUpdate clears it
	/// before the next fill. SetAtlasSprite and OnUpdate set it back to true.
	/// </summary>
	private bool mSpriteSet;

	public virtual UIGradientSprite.Type type
	{
		get
		{
			return this.mType;
		}
		set
		{
			// Compares first so assigning the current layout does not trigger a rebuild.
			if (this.mType != value)
			{
				this.mType = value;
				this.MarkAsChanged();
			}
		}
	}

	public override Material material
	{
		get
		{
			// No atlas means no material; otherwise the atlas's sprite material is used.
			return (!(this.mAtlas != null)) ? null : this.mAtlas.spriteMaterial;
		}
	}

	public UIAtlas atlas
	{
		get
		{
			return this.mAtlas;
		}
		set
		{
			if (this.mAtlas != value)
			{
				// Leaves the current panel before the atlas, and so the material, changes, then
				// clears the cached sprite so nothing from the old atlas is reused.
				this.RemoveFromPanel();
				this.mAtlas = value;
				this.mSpriteSet = false;
				this.mSprite = null;
				// With no name set, the atlas's first sprite is adopted so the widget has
				// something to draw; SetAtlasSprite already copies its name.
				if (string.IsNullOrEmpty(this.mSpriteName) && this.mAtlas != null && this.mAtlas.spriteList.Count > 0)
				{
					this.SetAtlasSprite(this.mAtlas.spriteList[0]);
					this.mSpriteName = this.mSprite.name;
				}
				if (!string.IsNullOrEmpty(this.mSpriteName))
				{
					string newName = this.mSpriteName;
					// Blanking the stored name first makes the spriteName setter see a change, so
					// it clears the cache and sets the changed flag instead of returning early on
					// an equal name.
					this.mSpriteName = string.Empty;
					this.spriteName = newName;
					this.MarkAsChanged();
				}
			}
		}
	}

	public string spriteName
	{
		get
		{
			return this.mSpriteName;
		}
		set
		{
			// An empty value clears the name only if one is set, and a repeated name is ignored.
			// The name is not checked against the atlas here; GetAtlasSprite resolves it later.
			if (string.IsNullOrEmpty(value))
			{
				if (!string.IsNullOrEmpty(this.mSpriteName))
				{
					this.mSpriteName = string.Empty;
					this.mSprite = null;
					this.mChanged = true;
					this.mSpriteSet = false;
				}
			}
			else if (this.mSpriteName != value)
			{
				this.mSpriteName = value;
				this.mSprite = null;
				this.mChanged = true;
				this.mSpriteSet = false;
			}
		}
	}

	public bool isValid
	{
		get
		{
			// Resolving can have side effects: with an empty name GetAtlasSprite adopts the
			// atlas's first sprite and stores its name.
			return this.GetAtlasSprite() != null;
		}
	}

	[Obsolete("Use 'centerType' instead")]
	public bool fillCenter
	{
		get
		{
			// True for any center mode except Invisible.
			return this.centerType != UIGradientSprite.AdvancedType.Invisible;
		}
		set
		{
			// Acts only when visibility flips: false maps to Invisible, while true turns Invisible
			// into Sliced and leaves a Tiled center as it is.
			if (value != (this.centerType != UIGradientSprite.AdvancedType.Invisible))
			{
				this.centerType = ((!value) ? UIGradientSprite.AdvancedType.Invisible : UIGradientSprite.AdvancedType.Sliced);
				this.MarkAsChanged();
			}
		}
	}

	public UIGradientSprite.FillDirection fillDirection
	{
		get
		{
			return this.mFillDirection;
		}
		set
		{
			if (this.mFillDirection != value)
			{
				this.mFillDirection = value;
				// Sets the changed flag directly rather than calling MarkAsChanged.
				this.mChanged = true;
			}
		}
	}

	public float fillAmount
	{
		get
		{
			return this.mFillAmount;
		}
		set
		{
			// Clamping happens before the comparison, so assigning 1.5 while the value is already
			// 1 changes nothing.
			float clamped = Mathf.Clamp01(value);
			if (this.mFillAmount != clamped)
			{
				this.mFillAmount = clamped;
				this.mChanged = true;
			}
		}
	}

	public bool invert
	{
		get
		{
			return this.mInvert;
		}
		set
		{
			if (this.mInvert != value)
			{
				// Invert makes Filled crops keep the opposite end and reverses the direction of
				// the radial sweeps.
				this.mInvert = value;
				this.mChanged = true;
			}
		}
	}

	public override Vector4 border
	{
		get
		{
			// Only Sliced and Advanced layouts report the sprite's borders, packed left, bottom,
			// right, top into x, y, z, w; a missing sprite gives a zero border and other layouts
			// use the base widget's border.
			if (this.type == UIGradientSprite.Type.Sliced || this.type == UIGradientSprite.Type.Advanced)
			{
				UISpriteData atlasSprite = this.GetAtlasSprite();
				if (atlasSprite == null)
				{
					return Vector2.zero;
				}
				return new Vector4((float)atlasSprite.borderLeft, (float)atlasSprite.borderBottom, (float)atlasSprite.borderRight, (float)atlasSprite.borderTop);
			}
			else
			{
				return base.border;
			}
		}
	}

	public override int minWidth
	{
		get
		{
			if (this.type == UIGradientSprite.Type.Sliced || this.type == UIGradientSprite.Type.Advanced)
			{
				// Horizontal minimum: left plus right border scaled by the atlas pixel size and
				// rounded, plus unscaled left and right padding, then raised to the next even
				// number. Example: borders 5 and 6 at pixel size 1 with no padding give 11,
				// reported as 12 unless the base minimum is larger.
				Vector4 scaledBorder = this.border;
				if (this.atlas != null)
				{
					scaledBorder *= this.atlas.pixelSize;
				}
				int i = Mathf.RoundToInt(scaledBorder.x + scaledBorder.z);
				UISpriteData atlasSprite = this.GetAtlasSprite();
				if (atlasSprite != null)
				{
					i += atlasSprite.paddingLeft + atlasSprite.paddingRight;
				}
				return Mathf.Max(base.minWidth, ((i & 1) != 1) ? i : (i + 1));
			}
			else
			{
				return base.minWidth;
			}
		}
	}

	public override int minHeight
	{
		get
		{
			if (this.type == UIGradientSprite.Type.Sliced || this.type == UIGradientSprite.Type.Advanced)
			{
				// Same as minWidth but from the bottom and top borders and padding; an odd sum
				// such as 7 is raised to 8.
				Vector4 scaledBorder = this.border;
				if (this.atlas != null)
				{
					scaledBorder *= this.atlas.pixelSize;
				}
				int i = Mathf.RoundToInt(scaledBorder.y + scaledBorder.w);
				UISpriteData atlasSprite = this.GetAtlasSprite();
				if (atlasSprite != null)
				{
					i += atlasSprite.paddingTop + atlasSprite.paddingBottom;
				}
				return Mathf.Max(base.minHeight, ((i & 1) != 1) ? i : (i + 1));
			}
			else
			{
				return base.minHeight;
			}
		}
	}

	public bool applyGradient
	{
		get
		{
			return this.mApplyGradient;
		}
		set
		{
			// MarkAsChanged fires only when the flag actually flips.
			if (this.mApplyGradient != value)
			{
				this.mApplyGradient = value;
				this.MarkAsChanged();
			}
		}
	}

	public Color gradientLeft
	{
		get
		{
			return this.mGradientLeft;
		}
		set
		{
			if (this.mGradientLeft != value)
			{
				this.mGradientLeft = value;
				// Tint changes matter only while the gradient is on, so no rebuild is requested
				// otherwise.
				if (this.mApplyGradient)
				{
					this.MarkAsChanged();
				}
			}
		}
	}

	public Color gradientRight
	{
		get
		{
			return this.mGradientRight;
		}
		set
		{
			if (this.mGradientRight != value)
			{
				this.mGradientRight = value;
				// Same rule as gradientLeft: the rebuild is requested only while the gradient is
				// applied.
				if (this.mApplyGradient)
				{
					this.MarkAsChanged();
				}
			}
		}
	}

	public UISpriteData GetAtlasSprite()
	{
		// A cleared set flag means the cache cannot be relied on, so it is dropped before any
		// lookup.
		if (!this.mSpriteSet)
		{
			this.mSprite = null;
		}
		if (this.mSprite == null && this.mAtlas != null)
		{
			// A name that the atlas does not contain returns null at once, without falling back to
			// the first sprite.
			if (!string.IsNullOrEmpty(this.mSpriteName))
			{
				UISpriteData sprite = this.mAtlas.GetSprite(this.mSpriteName);
				if (sprite == null)
				{
					return null;
				}
				this.SetAtlasSprite(sprite);
			}
			// Reached with an empty name: the first sprite in the list is adopted and its name
			// stored. An empty sprite list leaves the result null.
			if (this.mSprite == null && this.mAtlas.spriteList.Count > 0)
			{
				UISpriteData sp = this.mAtlas.spriteList[0];
				if (sp == null)
				{
					return null;
				}
				this.SetAtlasSprite(sp);
				if (this.mSprite == null)
				{
					Debug.LogError(this.mAtlas.name + " seems to have a null sprite!");
					return null;
				}
				this.mSpriteName = this.mSprite.name;
			}
		}
		// With no atlas this returns whatever is cached, which is null after the drop above.
		return this.mSprite;
	}

	/// <summary>
	/// Records a resolved sprite and flags both the change and the cache as set. Passing null keeps
	/// the name of the previously cached sprite, or empty if there was none, and then clears the
	/// cache.
	/// </summary>
	protected void SetAtlasSprite(UISpriteData sp)
	{
		this.mChanged = true;
		this.mSpriteSet = true;
		if (sp != null)
		{
			this.mSprite = sp;
			this.mSpriteName = this.mSprite.name;
		}
		else
		{
			this.mSpriteName = ((this.mSprite == null) ? string.Empty : this.mSprite.name);
			this.mSprite = sp;
		}
	}

	public override void MakePixelPerfect()
	{
		// Nothing happens unless a sprite resolves.
		if (!this.isValid)
		{
			return;
		}
		base.MakePixelPerfect();
		UIGradientSprite.Type type = this.type;
		// Only Simple and Filled layouts are resized to the sprite; other layouts keep the size
		// the base call produced.
		if (type == UIGradientSprite.Type.Simple || type == UIGradientSprite.Type.Filled)
		{
			Texture mainTexture = this.mainTexture;
			UISpriteData atlasSprite = this.GetAtlasSprite();
			if (mainTexture != null && atlasSprite != null)
			{
				// Size is sprite size plus padding, times pixel size, rounded and bumped to even.
				// Example: width 25 with padding 2 and 2 at pixel size 1 gives 29, set as 30.
				int newWidth = Mathf.RoundToInt(this.atlas.pixelSize * (float)(atlasSprite.width + atlasSprite.paddingLeft + atlasSprite.paddingRight));
				int newHeight = Mathf.RoundToInt(this.atlas.pixelSize * (float)(atlasSprite.height + atlasSprite.paddingTop + atlasSprite.paddingBottom));
				if ((newWidth & 1) == 1)
				{
					newWidth++;
				}
				if ((newHeight & 1) == 1)
				{
					newHeight++;
				}
				this.width = newWidth;
				this.height = newHeight;
			}
		}
	}

	protected override void OnInit()
	{
		// Converts the boolean center flag into an Invisible center before base initialization
		// runs.
		if (!this.mFillCenter)
		{
			this.mFillCenter = true;
			this.centerType = UIGradientSprite.AdvancedType.Invisible;
		}
		base.OnInit();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// After a change, or while no sprite is marked set, the cache is dropped and marked set,
		// so the next fill looks the sprite up by name again; mChanged stays true.
		if (this.mChanged || !this.mSpriteSet)
		{
			this.mSpriteSet = true;
			this.mSprite = null;
			this.mChanged = true;
		}
	}

	public override void OnFill(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		// The UV rectangles are refreshed only when the widget has a main texture.
		Texture mainTexture = this.mainTexture;
		if (mainTexture != null)
		{
			// Looked up directly by name rather than through GetAtlasSprite, so there is no
			// first-sprite fallback; if the name is not found the method returns without adding
			// geometry.
			if (this.mSprite == null)
			{
				this.mSprite = this.atlas.GetSprite(this.spriteName);
			}
			if (this.mSprite == null)
			{
				return;
			}
			// Both rectangles start in atlas pixels. Example: a 32 by 32 sprite at (0, 0) with
			// every border 4 gives an outer rectangle (0, 0, 32, 32) and an inner one (4, 4, 24,
			// 24).
			if (this.hasRelativeUV)
			{
				this.mOuterUV.Set((float)this.mSprite.x + (float)this.mSprite.width * this.relativeUV.xMin, (float)this.mSprite.y + (float)this.mSprite.height * this.relativeUV.yMin, (float)this.mSprite.width * this.relativeUV.width, (float)this.mSprite.height * this.relativeUV.height);
			}
			else
			{
				this.mOuterUV.Set((float)this.mSprite.x, (float)this.mSprite.y, (float)this.mSprite.width, (float)this.mSprite.height);
			}
			// The inner rectangle starts borderLeft and borderTop in from the sprite origin and is
			// shorter by both borders on each axis.
			this.mInnerUV.Set((float)(this.mSprite.x + this.mSprite.borderLeft), (float)(this.mSprite.y + this.mSprite.borderTop), (float)(this.mSprite.width - this.mSprite.borderLeft - this.mSprite.borderRight), (float)(this.mSprite.height - this.mSprite.borderBottom - this.mSprite.borderTop));
			// Pixel rectangles become texture coordinates using the texture's width and height,
			// which is the form the fill routines put into the UV list.
			this.mOuterUV = NGUIMath.ConvertToTexCoords(this.mOuterUV, mainTexture.width, mainTexture.height);
			this.mInnerUV = NGUIMath.ConvertToTexCoords(this.mInnerUV, mainTexture.width, mainTexture.height);
		}
		// Each routine appends the same number of entries to all three lists, four per quad, so
		// index k in each list describes the same vertex.
		switch (this.type)
		{
		case UIGradientSprite.Type.Simple:
			this.SimpleFill(verts, uvs, cols);
			break;
		case UIGradientSprite.Type.Sliced:
			this.SlicedFill(verts, uvs, cols);
			break;
		case UIGradientSprite.Type.Filled:
			this.FilledFill(verts, uvs, cols);
			break;
		case UIGradientSprite.Type.Tiled:
			this.TiledFill(verts, uvs, cols);
			break;
		case UIGradientSprite.Type.Advanced:
			this.AdvancedFill(verts, uvs, cols);
			break;
		}
	}

	public override Vector4 drawingDimensions
	{
		get
		{
			// Starts from the widget's full rectangle placed around the pivot: width 100 with
			// pivot x 0.5 gives left -50 and right 50.
			Vector2 offset = this.pivotOffset;
			float left = -offset.x * (float)this.mWidth;
			float bottom = -offset.y * (float)this.mHeight;
			float right = left + (float)this.mWidth;
			float top = bottom + (float)this.mHeight;
			// Padding shrinks the drawn area. GetAtlasSprite has just cached the sprite, which the
			// lines below read through mSprite.
			if (this.GetAtlasSprite() != null)
			{
				int padLeft = this.mSprite.paddingLeft;
				int padBottom = this.mSprite.paddingBottom;
				int padRight = this.mSprite.paddingRight;
				int padTop = this.mSprite.paddingTop;
				int totalWidth = this.mSprite.width + padLeft + padRight;
				int totalHeight = this.mSprite.height + padBottom + padTop;
				// Simple and Filled scale the sprite's padding to the widget size, and an odd
				// total adds one pixel to the right or top padding. Example: sprite width 40 with
				// padding 5 and 5 is 50 in total; at widget width 100 the scale is 2, so left
				// moves in by 10 and right by 10.
				if (totalWidth > 0 && totalHeight > 0 && (this.mType == UIGradientSprite.Type.Simple || this.mType == UIGradientSprite.Type.Filled))
				{
					if ((totalWidth & 1) != 0)
					{
						padRight++;
					}
					if ((totalHeight & 1) != 0)
					{
						padTop++;
					}
					float scaleX = 1f / (float)totalWidth * (float)this.mWidth;
					float scaleY = 1f / (float)totalHeight * (float)this.mHeight;
					left += (float)padLeft * scaleX;
					right -= (float)padRight * scaleX;
					bottom += (float)padBottom * scaleY;
					top -= (float)padTop * scaleY;
				}
				else
				{
					// Other layouts subtract the padding unscaled, in widget units.
					left += (float)padLeft;
					right -= (float)padRight;
					bottom += (float)padBottom;
					top -= (float)padTop;
				}
			}
			// Border is zero outside Sliced and Advanced. mDrawRegion then picks a sub-rectangle,
			// each edge interpolated over a range shortened by the border width so shrinking keeps
			// room for the border strips. Example: left -50, right 50, borders 10 and 10, region x
			// 0.5 gives x = Lerp(-50, 30, 0.5) = -10.
			Vector4 borderPx = this.border * this.atlas.pixelSize;
			float borderWidth = borderPx.x + borderPx.z;
			float borderHeight = borderPx.y + borderPx.w;
			float x = Mathf.Lerp(left, right - borderWidth, this.mDrawRegion.x);
			float y = Mathf.Lerp(bottom, top - borderHeight, this.mDrawRegion.y);
			float z = Mathf.Lerp(left + borderWidth, right, this.mDrawRegion.z);
			float w = Mathf.Lerp(bottom + borderHeight, top, this.mDrawRegion.w);
			return new Vector4(x, y, z, w);
		}
	}

	/// <summary>
	/// Simple layout, with or without the two-color blend.
	/// </summary>
	protected void SimpleFill(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		if (this.mApplyGradient)
		{
			this.GradientSimpleFillImpl(verts, uvs, cols);
		}
		else
		{
			this.SimpleFillImpl(verts, uvs, cols);
		}
	}

	/// <summary>
	/// One quad: vertices go bottom-left, top-left, top-right, bottom-right with UVs in the same
	/// order, all in one color whose alpha is finalAlpha and which is premultiplied when the atlas
	/// uses premultiplied alpha.
	/// </summary>
	private void SimpleFillImpl(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		Vector2 uvMin = new Vector2(this.mOuterUV.xMin, this.mOuterUV.yMin);
		Vector2 uvMax = new Vector2(this.mOuterUV.xMax, this.mOuterUV.yMax);
		Vector4 dims = this.drawingDimensions;
		verts.Add(new Vector3(dims.x, dims.y));
		verts.Add(new Vector3(dims.x, dims.w));
		verts.Add(new Vector3(dims.z, dims.w));
		verts.Add(new Vector3(dims.z, dims.y));
		uvs.Add(uvMin);
		uvs.Add(new Vector2(uvMin.x, uvMax.y));
		uvs.Add(uvMax);
		uvs.Add(new Vector2(uvMax.x, uvMin.y));
		Color color = this.color;
		color.a = this.finalAlpha;
		Color32 item = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
		cols.Add(item);
		cols.Add(item);
		cols.Add(item);
		cols.Add(item);
	}

	/// <summary>
	/// Same quad as SimpleFillImpl; the two left vertices take the base color times gradientLeft
	/// and the two right ones the base color times gradientRight, so the blend runs across the full
	/// width.
	/// </summary>
	private void GradientSimpleFillImpl(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		Vector2 uvMin = new Vector2(this.mOuterUV.xMin, this.mOuterUV.yMin);
		Vector2 uvMax = new Vector2(this.mOuterUV.xMax, this.mOuterUV.yMax);
		Vector4 dims = this.drawingDimensions;
		verts.Add(new Vector3(dims.x, dims.y));
		verts.Add(new Vector3(dims.x, dims.w));
		verts.Add(new Vector3(dims.z, dims.w));
		verts.Add(new Vector3(dims.z, dims.y));
		uvs.Add(uvMin);
		uvs.Add(new Vector2(uvMin.x, uvMax.y));
		uvs.Add(uvMax);
		uvs.Add(new Vector2(uvMax.x, uvMin.y));
		Color color = this.color;
		color.a = this.finalAlpha;
		Color32 baseColor = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
		// Color32 times Color converts to Color, multiplies channel by channel and converts back,
		// so white with the default right tint becomes about 70% gray.
		Color32 leftColor = baseColor * this.mGradientLeft;
		Color32 rightColor = baseColor * this.mGradientRight;
		cols.Add(leftColor);
		cols.Add(leftColor);
		cols.Add(rightColor);
		cols.Add(rightColor);
	}

	protected void SlicedFill(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		// A sprite without borders is drawn as Simple, and that path does apply the gradient
		// setting.
		if (!this.mSprite.hasBorder)
		{
			this.SimpleFill(verts, uvs, cols);
			return;
		}
		// Grid lines: 0 and 3 are the drawing rectangle's edges, and 1 and 2 sit a scaled border
		// inside them. Example: x from -50 to 50 with borders 10 gives columns -50, -40, 40, 50.
		Vector4 dims = this.drawingDimensions;
		Vector4 borderPx = this.border * this.atlas.pixelSize;
		UIGradientSprite.mTempPos[0].x = dims.x;
		UIGradientSprite.mTempPos[0].y = dims.y;
		UIGradientSprite.mTempPos[3].x = dims.z;
		UIGradientSprite.mTempPos[3].y = dims.w;
		UIGradientSprite.mTempPos[1].x = UIGradientSprite.mTempPos[0].x + borderPx.x;
		UIGradientSprite.mTempPos[1].y = UIGradientSprite.mTempPos[0].y + borderPx.y;
		UIGradientSprite.mTempPos[2].x = UIGradientSprite.mTempPos[3].x - borderPx.z;
		UIGradientSprite.mTempPos[2].y = UIGradientSprite.mTempPos[3].y - borderPx.w;
		// UV grid lines pair outer and inner texture coordinates under the same indices as the
		// position lines.
		UIGradientSprite.mTempUVs[0] = new Vector2(this.mOuterUV.xMin, this.mOuterUV.yMin);
		UIGradientSprite.mTempUVs[1] = new Vector2(this.mInnerUV.xMin, this.mInnerUV.yMin);
		UIGradientSprite.mTempUVs[2] = new Vector2(this.mInnerUV.xMax, this.mInnerUV.yMax);
		UIGradientSprite.mTempUVs[3] = new Vector2(this.mOuterUV.xMax, this.mOuterUV.yMax);
		Color color = this.color;
		color.a = this.finalAlpha;
		Color32 col = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
		// Cell (i, j) spans columns i..i+1 and rows j..j+1, producing up to nine quads; the middle
		// cell is skipped only when centerType is Invisible, and a Tiled center is still stretched
		// here.
		for (int i = 0; i < 3; i++)
		{
			int nextX = i + 1;
			for (int j = 0; j < 3; j++)
			{
				if (this.centerType != UIGradientSprite.AdvancedType.Invisible || i != 1 || j != 1)
				{
					int nextY = j + 1;
					verts.Add(new Vector3(UIGradientSprite.mTempPos[i].x, UIGradientSprite.mTempPos[j].y));
					verts.Add(new Vector3(UIGradientSprite.mTempPos[i].x, UIGradientSprite.mTempPos[nextY].y));
					verts.Add(new Vector3(UIGradientSprite.mTempPos[nextX].x, UIGradientSprite.mTempPos[nextY].y));
					verts.Add(new Vector3(UIGradientSprite.mTempPos[nextX].x, UIGradientSprite.mTempPos[j].y));
					uvs.Add(new Vector2(UIGradientSprite.mTempUVs[i].x, UIGradientSprite.mTempUVs[j].y));
					uvs.Add(new Vector2(UIGradientSprite.mTempUVs[i].x, UIGradientSprite.mTempUVs[nextY].y));
					uvs.Add(new Vector2(UIGradientSprite.mTempUVs[nextX].x, UIGradientSprite.mTempUVs[nextY].y));
					uvs.Add(new Vector2(UIGradientSprite.mTempUVs[nextX].x, UIGradientSprite.mTempUVs[j].y));
					cols.Add(col);
					cols.Add(col);
					cols.Add(col);
					cols.Add(col);
				}
			}
		}
	}

	/// <summary>
	/// Tiled layout, with or without the two-color blend.
	/// </summary>
	protected void TiledFill(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		if (this.mApplyGradient)
		{
			this.GradientTiledFillImpl(verts, uvs, cols);
		}
		else
		{
			this.TiledFillImpl(verts, uvs, cols);
		}
	}

	private void GradientTiledFillImpl(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		// Without a main texture on the material there is no tile size, so nothing is drawn.
		Texture mainTexture = this.material.mainTexture;
		if (mainTexture == null)
		{
			return;
		}
		Vector4 dims = this.drawingDimensions;
		// Tile size is the inner UV rectangle converted back to texels and scaled by the atlas
		// pixel size; a 24 by 24 inner region at pixel size 1 gives 24-unit tiles.
		Vector2 tileSize = new Vector2(this.mInnerUV.width * (float)mainTexture.width, this.mInnerUV.height * (float)mainTexture.height);
		tileSize *= this.atlas.pixelSize;
		Color color = this.color;
		color.a = this.finalAlpha;
		Color32 col = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
		float x = dims.x;
		float y = dims.y;
		float xMin = this.mInnerUV.xMin;
		float yMin = this.mInnerUV.yMin;
		Color32 leftColor = col * this.mGradientLeft;
		Color32 rightColor = col * this.mGradientRight;
		col = rightColor;
		// Rows are laid bottom to top and each row left to right. A tile that overruns the top or
		// right edge is clipped and its UV max interpolated by the fraction kept, so the texture
		// is cropped rather than squashed.
		while (y < dims.w)
		{
			x = dims.x;
			// col is reset each row because the clipped last tile of the previous row overwrote
			// it.
			col = rightColor;
			float y2 = y + tileSize.y;
			float yMax = this.mInnerUV.yMax;
			if (y2 > dims.w)
			{
				yMax = Mathf.Lerp(this.mInnerUV.yMin, this.mInnerUV.yMax, (dims.w - y) / tileSize.y);
				y2 = dims.w;
			}
			while (x < dims.z)
			{
				float x2 = x + tileSize.x;
				float xMax = this.mInnerUV.xMax;
				if (x2 > dims.z)
				{
					float t = (dims.z - x) / tileSize.x;
					xMax = Mathf.Lerp(this.mInnerUV.xMin, this.mInnerUV.xMax, t);
					x2 = dims.z;
					// Each full tile blends from gradientLeft to gradientRight on its own; the
					// clipped last tile ends at the matching fraction. Example: 30-unit tiles over
					// 0..100 start at 0, 30, 60 and 90, the last 10 wide, so t is 1/3 and its
					// right color sits a third of the way toward gradientRight.
					col = Color32.Lerp(leftColor, rightColor, t);
				}
				verts.Add(new Vector3(x, y));
				verts.Add(new Vector3(x, y2));
				verts.Add(new Vector3(x2, y2));
				verts.Add(new Vector3(x2, y));
				uvs.Add(new Vector2(xMin, yMin));
				uvs.Add(new Vector2(xMin, yMax));
				uvs.Add(new Vector2(xMax, yMax));
				uvs.Add(new Vector2(xMax, yMin));
				cols.Add(leftColor);
				cols.Add(leftColor);
				cols.Add(col);
				cols.Add(col);
				x += tileSize.x;
			}
			y += tileSize.y;
		}
	}

	/// <summary>
	/// Same tiling as the gradient variant, but every vertex gets the single base color.
	/// </summary>
	private void TiledFillImpl(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		Texture mainTexture = this.material.mainTexture;
		if (mainTexture == null)
		{
			return;
		}
		Vector4 dims = this.drawingDimensions;
		Vector2 tileSize = new Vector2(this.mInnerUV.width * (float)mainTexture.width, this.mInnerUV.height * (float)mainTexture.height);
		tileSize *= this.atlas.pixelSize;
		Color color = this.color;
		color.a = this.finalAlpha;
		Color32 item = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
		float x = dims.x;
		float y = dims.y;
		float xMin = this.mInnerUV.xMin;
		float yMin = this.mInnerUV.yMin;
		while (y < dims.w)
		{
			x = dims.x;
			float y2 = y + tileSize.y;
			float yMax = this.mInnerUV.yMax;
			if (y2 > dims.w)
			{
				yMax = Mathf.Lerp(this.mInnerUV.yMin, this.mInnerUV.yMax, (dims.w - y) / tileSize.y);
				y2 = dims.w;
			}
			while (x < dims.z)
			{
				float x2 = x + tileSize.x;
				float xMax = this.mInnerUV.xMax;
				if (x2 > dims.z)
				{
					xMax = Mathf.Lerp(this.mInnerUV.xMin, this.mInnerUV.xMax, (dims.z - x) / tileSize.x);
					x2 = dims.z;
				}
				verts.Add(new Vector3(x, y));
				verts.Add(new Vector3(x, y2));
				verts.Add(new Vector3(x2, y2));
				verts.Add(new Vector3(x2, y));
				uvs.Add(new Vector2(xMin, yMin));
				uvs.Add(new Vector2(xMin, yMax));
				uvs.Add(new Vector2(xMax, yMax));
				uvs.Add(new Vector2(xMax, yMin));
				cols.Add(item);
				cols.Add(item);
				cols.Add(item);
				cols.Add(item);
				x += tileSize.x;
			}
			y += tileSize.y;
		}
	}

	protected void FilledFill(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		// Fills below 0.001 add no geometry at all.
		if (this.mFillAmount < 0.001f)
		{
			return;
		}
		if (this.mApplyGradient)
		{
			this.GradientFilledFill(verts, uvs, cols);
		}
		else
		{
			this.FilledFillImpl(verts, uvs, cols);
		}
	}

	/// <summary>
	/// Gradient version of FilledFillImpl. startT and endT mark where the visible part begins and
	/// ends along the left-to-right blend, so a horizontal crop keeps the colors those pixels had
	/// in the full sprite.
	/// </summary>
	private void GradientFilledFill(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		Color color = this.color;
		color.a = this.finalAlpha;
		Color32 col = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
		Color32 leftColor = col * this.mGradientLeft;
		Color32 rightColor = col * this.mGradientRight;
		float startT = 0f;
		float endT = 1f;
		Vector4 dims = this.drawingDimensions;
		float xMin = this.mOuterUV.xMin;
		float yMin = this.mOuterUV.yMin;
		float xMax = this.mOuterUV.xMax;
		float yMax = this.mOuterUV.yMax;
		if (this.mFillDirection == UIGradientSprite.FillDirection.Horizontal || this.mFillDirection == UIGradientSprite.FillDirection.Vertical)
		{
			if (this.mFillDirection == UIGradientSprite.FillDirection.Horizontal)
			{
				// Rectangle and UVs shrink together by the fill amount, and invert anchors the
				// kept part on the right. Example: x 0..100 at fill 0.25 keeps 0..25 with endT
				// 0.25; inverted it keeps 75..100 with startT 0.75.
				float uvWidth = (xMax - xMin) * this.mFillAmount;
				if (this.mInvert)
				{
					dims.x = dims.z - (dims.z - dims.x) * this.mFillAmount;
					xMin = xMax - uvWidth;
					startT = 1f - this.mFillAmount;
				}
				else
				{
					dims.z = dims.x + (dims.z - dims.x) * this.mFillAmount;
					xMax = xMin + uvWidth;
					endT = this.mFillAmount;
				}
			}
			else if (this.mFillDirection == UIGradientSprite.FillDirection.Vertical)
			{
				// Vertical crops work the same way on y, with invert anchoring at the top; startT
				// and endT stay 0 and 1 so the blend spans the full width.
				float uvHeight = (yMax - yMin) * this.mFillAmount;
				if (this.mInvert)
				{
					dims.y = dims.w - (dims.w - dims.y) * this.mFillAmount;
					yMin = yMax - uvHeight;
				}
				else
				{
					dims.w = dims.y + (dims.w - dims.y) * this.mFillAmount;
					yMax = yMin + uvHeight;
				}
			}
		}
		// Corners start as the possibly cropped full quad; radial modes overwrite them per piece.
		UIGradientSprite.mTempPos[0] = new Vector2(dims.x, dims.y);
		UIGradientSprite.mTempPos[1] = new Vector2(dims.x, dims.w);
		UIGradientSprite.mTempPos[2] = new Vector2(dims.z, dims.w);
		UIGradientSprite.mTempPos[3] = new Vector2(dims.z, dims.y);
		UIGradientSprite.mTempUVs[0] = new Vector2(xMin, yMin);
		UIGradientSprite.mTempUVs[1] = new Vector2(xMin, yMax);
		UIGradientSprite.mTempUVs[2] = new Vector2(xMax, yMax);
		UIGradientSprite.mTempUVs[3] = new Vector2(xMax, yMin);
		// A fill of exactly 1 skips all radial cutting and falls through to the single full quad
		// at the end.
		if (this.mFillAmount < 1f)
		{
			// Radial90 sweeps the whole quad around corner 0, the bottom-left; RadialCut returns
			// false for an empty sweep and then nothing is added.
			if (this.mFillDirection == UIGradientSprite.FillDirection.Radial90)
			{
				if (UIGradientSprite.RadialCut(UIGradientSprite.mTempPos, UIGradientSprite.mTempUVs, this.mFillAmount, this.mInvert, 0))
				{
					for (int i = 0; i < 4; i++)
					{
						verts.Add(UIGradientSprite.mTempPos[i]);
						uvs.Add(UIGradientSprite.mTempUVs[i]);
						cols.Add(col);
					}
				}
				return;
			}
			if (this.mFillDirection == UIGradientSprite.FillDirection.Radial180)
			{
				// Radial180 splits the rectangle into left and right halves, rebuilding the
				// scratch corners and UVs for each half from fractions of the full rectangle.
				for (int j = 0; j < 2; j++)
				{
					float xMax2;
					float xMin2;
					if (j == 0)
					{
						xMin2 = 0f;
						xMax2 = 0.5f;
					}
					else
					{
						xMin2 = 0.5f;
						xMax2 = 1f;
					}
					float yMinT = 0f;
					float yMaxT = 1f;
					UIGradientSprite.mTempPos[0].x = Mathf.Lerp(dims.x, dims.z, xMin2);
					UIGradientSprite.mTempPos[1].x = UIGradientSprite.mTempPos[0].x;
					UIGradientSprite.mTempPos[2].x = Mathf.Lerp(dims.x, dims.z, xMax2);
					UIGradientSprite.mTempPos[3].x = UIGradientSprite.mTempPos[2].x;
					UIGradientSprite.mTempPos[0].y = Mathf.Lerp(dims.y, dims.w, yMinT);
					UIGradientSprite.mTempPos[1].y = Mathf.Lerp(dims.y, dims.w, yMaxT);
					UIGradientSprite.mTempPos[2].y = UIGradientSprite.mTempPos[1].y;
					UIGradientSprite.mTempPos[3].y = UIGradientSprite.mTempPos[0].y;
					UIGradientSprite.mTempUVs[0].x = Mathf.Lerp(xMin, xMax, xMin2);
					UIGradientSprite.mTempUVs[1].x = UIGradientSprite.mTempUVs[0].x;
					UIGradientSprite.mTempUVs[2].x = Mathf.Lerp(xMin, xMax, xMax2);
					UIGradientSprite.mTempUVs[3].x = UIGradientSprite.mTempUVs[2].x;
					UIGradientSprite.mTempUVs[0].y = Mathf.Lerp(yMin, yMax, yMinT);
					UIGradientSprite.mTempUVs[1].y = Mathf.Lerp(yMin, yMax, yMaxT);
					UIGradientSprite.mTempUVs[2].y = UIGradientSprite.mTempUVs[1].y;
					UIGradientSprite.mTempUVs[3].y = UIGradientSprite.mTempUVs[0].y;
					// Each half takes two times the fill minus its index, clamped. Example: fill
					// 0.75 not inverted gives 1.5, clamped to 1, for the left half and 0.5 for the
					// right; with invert the two values swap.
					float fill = (!this.mInvert) ? (this.fillAmount * 2f - (float)j) : (this.mFillAmount * 2f - (float)(1 - j));
					if (UIGradientSprite.RadialCut(UIGradientSprite.mTempPos, UIGradientSprite.mTempUVs, Mathf.Clamp01(fill), !this.mInvert, NGUIMath.RepeatIndex(j + 3, 4)))
					{
						for (int k = 0; k < 4; k++)
						{
							verts.Add(UIGradientSprite.mTempPos[k]);
							uvs.Add(UIGradientSprite.mTempUVs[k]);
							cols.Add(col);
						}
					}
				}
				return;
			}
			if (this.mFillDirection == UIGradientSprite.FillDirection.Radial360)
			{
				// Radial360 uses four quadrants: index 0 bottom-left, 1 top-left, 2 top-right, 3
				// bottom-right, from the x and y fractions chosen below.
				for (int l = 0; l < 4; l++)
				{
					float xMax3;
					float xMin3;
					if (l < 2)
					{
						xMin3 = 0f;
						xMax3 = 0.5f;
					}
					else
					{
						xMin3 = 0.5f;
						xMax3 = 1f;
					}
					float yMax2;
					float yMin2;
					if (l == 0 || l == 3)
					{
						yMin2 = 0f;
						yMax2 = 0.5f;
					}
					else
					{
						yMin2 = 0.5f;
						yMax2 = 1f;
					}
					UIGradientSprite.mTempPos[0].x = Mathf.Lerp(dims.x, dims.z, xMin3);
					UIGradientSprite.mTempPos[1].x = UIGradientSprite.mTempPos[0].x;
					UIGradientSprite.mTempPos[2].x = Mathf.Lerp(dims.x, dims.z, xMax3);
					UIGradientSprite.mTempPos[3].x = UIGradientSprite.mTempPos[2].x;
					UIGradientSprite.mTempPos[0].y = Mathf.Lerp(dims.y, dims.w, yMin2);
					UIGradientSprite.mTempPos[1].y = Mathf.Lerp(dims.y, dims.w, yMax2);
					UIGradientSprite.mTempPos[2].y = UIGradientSprite.mTempPos[1].y;
					UIGradientSprite.mTempPos[3].y = UIGradientSprite.mTempPos[0].y;
					UIGradientSprite.mTempUVs[0].x = Mathf.Lerp(xMin, xMax, xMin3);
					UIGradientSprite.mTempUVs[1].x = UIGradientSprite.mTempUVs[0].x;
					UIGradientSprite.mTempUVs[2].x = Mathf.Lerp(xMin, xMax, xMax3);
					UIGradientSprite.mTempUVs[3].x = UIGradientSprite.mTempUVs[2].x;
					UIGradientSprite.mTempUVs[0].y = Mathf.Lerp(yMin, yMax, yMin2);
					UIGradientSprite.mTempUVs[1].y = Mathf.Lerp(yMin, yMax, yMax2);
					UIGradientSprite.mTempUVs[2].y = UIGradientSprite.mTempUVs[1].y;
					UIGradientSprite.mTempUVs[3].y = UIGradientSprite.mTempUVs[0].y;
					// Each quadrant gets four times the fill minus a whole-number offset, clamped
					// to 0..1; quadrants whose share clamps to 0 are dropped by RadialCut.
					float fill2 = (!this.mInvert) ? (this.mFillAmount * 4f - (float)(3 - NGUIMath.RepeatIndex(l + 2, 4))) : (this.mFillAmount * 4f - (float)NGUIMath.RepeatIndex(l + 2, 4));
					if (UIGradientSprite.RadialCut(UIGradientSprite.mTempPos, UIGradientSprite.mTempUVs, Mathf.Clamp01(fill2), this.mInvert, NGUIMath.RepeatIndex(l + 2, 4)))
					{
						for (int m = 0; m < 4; m++)
						{
							verts.Add(UIGradientSprite.mTempPos[m]);
							uvs.Add(UIGradientSprite.mTempUVs[m]);
							cols.Add(col);
						}
					}
				}
				return;
			}
		}
		// Full or linearly cropped quad: left vertices take the blend at startT and right vertices
		// the blend at endT.
		Color32 startColor = Color32.Lerp(leftColor, rightColor, startT);
		Color32 endColor = Color32.Lerp(leftColor, rightColor, endT);
		verts.Add(UIGradientSprite.mTempPos[0]);
		verts.Add(UIGradientSprite.mTempPos[1]);
		verts.Add(UIGradientSprite.mTempPos[2]);
		verts.Add(UIGradientSprite.mTempPos[3]);
		uvs.Add(UIGradientSprite.mTempUVs[0]);
		uvs.Add(UIGradientSprite.mTempUVs[1]);
		uvs.Add(UIGradientSprite.mTempUVs[2]);
		uvs.Add(UIGradientSprite.mTempUVs[3]);
		cols.Add(startColor);
		cols.Add(startColor);
		cols.Add(endColor);
		cols.Add(endColor);
	}

	/// <summary>
	/// Same cropping and radial sweep as GradientFilledFill, but every vertex uses the single base
	/// color.
	/// </summary>
	private void FilledFillImpl(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		Color color = this.color;
		color.a = this.finalAlpha;
		Color32 item = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
		Vector4 dims = this.drawingDimensions;
		float xMin = this.mOuterUV.xMin;
		float yMin = this.mOuterUV.yMin;
		float xMax = this.mOuterUV.xMax;
		float yMax = this.mOuterUV.yMax;
		if (this.mFillDirection == UIGradientSprite.FillDirection.Horizontal || this.mFillDirection == UIGradientSprite.FillDirection.Vertical)
		{
			if (this.mFillDirection == UIGradientSprite.FillDirection.Horizontal)
			{
				float uvWidth = (xMax - xMin) * this.mFillAmount;
				if (this.mInvert)
				{
					dims.x = dims.z - (dims.z - dims.x) * this.mFillAmount;
					xMin = xMax - uvWidth;
				}
				else
				{
					dims.z = dims.x + (dims.z - dims.x) * this.mFillAmount;
					xMax = xMin + uvWidth;
				}
			}
			else if (this.mFillDirection == UIGradientSprite.FillDirection.Vertical)
			{
				float uvHeight = (yMax - yMin) * this.mFillAmount;
				if (this.mInvert)
				{
					dims.y = dims.w - (dims.w - dims.y) * this.mFillAmount;
					yMin = yMax - uvHeight;
				}
				else
				{
					dims.w = dims.y + (dims.w - dims.y) * this.mFillAmount;
					yMax = yMin + uvHeight;
				}
			}
		}
		UIGradientSprite.mTempPos[0] = new Vector2(dims.x, dims.y);
		UIGradientSprite.mTempPos[1] = new Vector2(dims.x, dims.w);
		UIGradientSprite.mTempPos[2] = new Vector2(dims.z, dims.w);
		UIGradientSprite.mTempPos[3] = new Vector2(dims.z, dims.y);
		UIGradientSprite.mTempUVs[0] = new Vector2(xMin, yMin);
		UIGradientSprite.mTempUVs[1] = new Vector2(xMin, yMax);
		UIGradientSprite.mTempUVs[2] = new Vector2(xMax, yMax);
		UIGradientSprite.mTempUVs[3] = new Vector2(xMax, yMin);
		if (this.mFillAmount < 1f)
		{
			if (this.mFillDirection == UIGradientSprite.FillDirection.Radial90)
			{
				if (UIGradientSprite.RadialCut(UIGradientSprite.mTempPos, UIGradientSprite.mTempUVs, this.mFillAmount, this.mInvert, 0))
				{
					for (int i = 0; i < 4; i++)
					{
						verts.Add(UIGradientSprite.mTempPos[i]);
						uvs.Add(UIGradientSprite.mTempUVs[i]);
						cols.Add(item);
					}
				}
				return;
			}
			if (this.mFillDirection == UIGradientSprite.FillDirection.Radial180)
			{
				for (int j = 0; j < 2; j++)
				{
					float xMax2;
					float xMin2;
					if (j == 0)
					{
						xMin2 = 0f;
						xMax2 = 0.5f;
					}
					else
					{
						xMin2 = 0.5f;
						xMax2 = 1f;
					}
					float yMinT = 0f;
					float yMaxT = 1f;
					UIGradientSprite.mTempPos[0].x = Mathf.Lerp(dims.x, dims.z, xMin2);
					UIGradientSprite.mTempPos[1].x = UIGradientSprite.mTempPos[0].x;
					UIGradientSprite.mTempPos[2].x = Mathf.Lerp(dims.x, dims.z, xMax2);
					UIGradientSprite.mTempPos[3].x = UIGradientSprite.mTempPos[2].x;
					UIGradientSprite.mTempPos[0].y = Mathf.Lerp(dims.y, dims.w, yMinT);
					UIGradientSprite.mTempPos[1].y = Mathf.Lerp(dims.y, dims.w, yMaxT);
					UIGradientSprite.mTempPos[2].y = UIGradientSprite.mTempPos[1].y;
					UIGradientSprite.mTempPos[3].y = UIGradientSprite.mTempPos[0].y;
					UIGradientSprite.mTempUVs[0].x = Mathf.Lerp(xMin, xMax, xMin2);
					UIGradientSprite.mTempUVs[1].x = UIGradientSprite.mTempUVs[0].x;
					UIGradientSprite.mTempUVs[2].x = Mathf.Lerp(xMin, xMax, xMax2);
					UIGradientSprite.mTempUVs[3].x = UIGradientSprite.mTempUVs[2].x;
					UIGradientSprite.mTempUVs[0].y = Mathf.Lerp(yMin, yMax, yMinT);
					UIGradientSprite.mTempUVs[1].y = Mathf.Lerp(yMin, yMax, yMaxT);
					UIGradientSprite.mTempUVs[2].y = UIGradientSprite.mTempUVs[1].y;
					UIGradientSprite.mTempUVs[3].y = UIGradientSprite.mTempUVs[0].y;
					float fill = (!this.mInvert) ? (this.fillAmount * 2f - (float)j) : (this.mFillAmount * 2f - (float)(1 - j));
					if (UIGradientSprite.RadialCut(UIGradientSprite.mTempPos, UIGradientSprite.mTempUVs, Mathf.Clamp01(fill), !this.mInvert, NGUIMath.RepeatIndex(j + 3, 4)))
					{
						for (int k = 0; k < 4; k++)
						{
							verts.Add(UIGradientSprite.mTempPos[k]);
							uvs.Add(UIGradientSprite.mTempUVs[k]);
							cols.Add(item);
						}
					}
				}
				return;
			}
			if (this.mFillDirection == UIGradientSprite.FillDirection.Radial360)
			{
				for (int l = 0; l < 4; l++)
				{
					float xMax3;
					float xMin3;
					if (l < 2)
					{
						xMin3 = 0f;
						xMax3 = 0.5f;
					}
					else
					{
						xMin3 = 0.5f;
						xMax3 = 1f;
					}
					float yMax2;
					float yMin2;
					if (l == 0 || l == 3)
					{
						yMin2 = 0f;
						yMax2 = 0.5f;
					}
					else
					{
						yMin2 = 0.5f;
						yMax2 = 1f;
					}
					UIGradientSprite.mTempPos[0].x = Mathf.Lerp(dims.x, dims.z, xMin3);
					UIGradientSprite.mTempPos[1].x = UIGradientSprite.mTempPos[0].x;
					UIGradientSprite.mTempPos[2].x = Mathf.Lerp(dims.x, dims.z, xMax3);
					UIGradientSprite.mTempPos[3].x = UIGradientSprite.mTempPos[2].x;
					UIGradientSprite.mTempPos[0].y = Mathf.Lerp(dims.y, dims.w, yMin2);
					UIGradientSprite.mTempPos[1].y = Mathf.Lerp(dims.y, dims.w, yMax2);
					UIGradientSprite.mTempPos[2].y = UIGradientSprite.mTempPos[1].y;
					UIGradientSprite.mTempPos[3].y = UIGradientSprite.mTempPos[0].y;
					UIGradientSprite.mTempUVs[0].x = Mathf.Lerp(xMin, xMax, xMin3);
					UIGradientSprite.mTempUVs[1].x = UIGradientSprite.mTempUVs[0].x;
					UIGradientSprite.mTempUVs[2].x = Mathf.Lerp(xMin, xMax, xMax3);
					UIGradientSprite.mTempUVs[3].x = UIGradientSprite.mTempUVs[2].x;
					UIGradientSprite.mTempUVs[0].y = Mathf.Lerp(yMin, yMax, yMin2);
					UIGradientSprite.mTempUVs[1].y = Mathf.Lerp(yMin, yMax, yMax2);
					UIGradientSprite.mTempUVs[2].y = UIGradientSprite.mTempUVs[1].y;
					UIGradientSprite.mTempUVs[3].y = UIGradientSprite.mTempUVs[0].y;
					float fill2 = (!this.mInvert) ? (this.mFillAmount * 4f - (float)(3 - NGUIMath.RepeatIndex(l + 2, 4))) : (this.mFillAmount * 4f - (float)NGUIMath.RepeatIndex(l + 2, 4));
					if (UIGradientSprite.RadialCut(UIGradientSprite.mTempPos, UIGradientSprite.mTempUVs, Mathf.Clamp01(fill2), this.mInvert, NGUIMath.RepeatIndex(l + 2, 4)))
					{
						for (int m = 0; m < 4; m++)
						{
							verts.Add(UIGradientSprite.mTempPos[m]);
							uvs.Add(UIGradientSprite.mTempUVs[m]);
							cols.Add(item);
						}
					}
				}
				return;
			}
		}
		// Reached when fill is 1 or the direction is Horizontal or Vertical: the prepared quad is
		// emitted as is.
		for (int n = 0; n < 4; n++)
		{
			verts.Add(UIGradientSprite.mTempPos[n]);
			uvs.Add(UIGradientSprite.mTempUVs[n]);
			cols.Add(item);
		}
	}

	/// <summary>
	/// Cuts the quad in xy and uv into a wedge swept from the given corner. Returns false when fill
	/// is under 0.001, telling callers to skip the quad; odd corners flip invert so mirrored
	/// corners sweep the same way round; a non-inverted fill above 0.999 leaves the quad whole.
	/// </summary>
	private static bool RadialCut(Vector2[] xy, Vector2[] uv, float fill, bool invert, int corner)
	{
		if (fill < 0.001f)
		{
			return false;
		}
		if ((corner & 1) == 1)
		{
			invert = !invert;
		}
		if (!invert && fill > 0.999f)
		{
			return true;
		}
		// Fill becomes an angle whose cosine and sine drive the cut, with invert measuring it from
		// the other side. Positions and UVs get identical cuts so the texture stays aligned with
		// the trimmed shape.
		float f = Mathf.Clamp01(fill);
		if (invert)
		{
			f = 1f - f;
		}
		f *= 1.57079637f;
		float cos = Mathf.Cos(f);
		float sin = Mathf.Sin(f);
		UIGradientSprite.RadialCut(xy, cos, sin, invert, corner);
		UIGradientSprite.RadialCut(uv, cos, sin, invert, corner);
		return true;
	}

	/// <summary>
	/// Moves corners of one quad in place. i0 is the pivot corner and i1..i3 follow it around the
	/// quad; cos and sin are rescaled so the larger becomes 1, and the smaller sets how far a
	/// vertex slides between i0 and i2. Example for corner 0, not inverted, cos 0.8 and sin 0.6 on
	/// a 0..100 square: sin becomes 0.75, corners 1 and 2 both move to (100, 75), leaving the
	/// triangle (0,0), (100,75), (100,0).
	/// </summary>
	private static void RadialCut(Vector2[] xy, float cos, float sin, bool invert, int corner)
	{
		int i0 = corner;
		int i1 = NGUIMath.RepeatIndex(corner + 1, 4);
		int i2 = NGUIMath.RepeatIndex(corner + 2, 4);
		int i3 = NGUIMath.RepeatIndex(corner + 3, 4);
		// Odd corners use mirrored rules, swapping which axis each branch edits.
		if ((corner & 1) == 1)
		{
			if (sin > cos)
			{
				cos /= sin;
				sin = 1f;
				if (invert)
				{
					xy[i1].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
					xy[i2].x = xy[i1].x;
				}
			}
			else if (cos > sin)
			{
				sin /= cos;
				cos = 1f;
				if (!invert)
				{
					xy[i2].y = Mathf.Lerp(xy[i0].y, xy[i2].y, sin);
					xy[i3].y = xy[i2].y;
				}
			}
			else
			{
				// Equal cosine and sine put the cut along the diagonal through the opposite
				// corner.
				cos = 1f;
				sin = 1f;
			}
			if (!invert)
			{
				xy[i3].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
			}
			else
			{
				xy[i1].y = Mathf.Lerp(xy[i0].y, xy[i2].y, sin);
			}
		}
		else
		{
			// Even corners: the larger of cosine and sine decides whether a vertical or a
			// horizontal edge gets the sliding vertex.
			if (cos > sin)
			{
				sin /= cos;
				cos = 1f;
				if (!invert)
				{
					xy[i1].y = Mathf.Lerp(xy[i0].y, xy[i2].y, sin);
					xy[i2].y = xy[i1].y;
				}
			}
			else if (sin > cos)
			{
				cos /= sin;
				sin = 1f;
				if (invert)
				{
					xy[i2].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
					xy[i3].x = xy[i2].x;
				}
			}
			else
			{
				cos = 1f;
				sin = 1f;
			}
			if (invert)
			{
				xy[i3].y = Mathf.Lerp(xy[i0].y, xy[i2].y, sin);
			}
			else
			{
				xy[i1].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
			}
		}
	}

	/// <summary>
	/// Nine-cell layout like SlicedFill, where each edge and the center can be stretched, tiled or
	/// hidden on its own, while the four corner cells are stretched. Without borders it falls back
	/// to SimpleFill.
	/// </summary>
	protected void AdvancedFill(BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		if (!this.mSprite.hasBorder)
		{
			this.SimpleFill(verts, uvs, cols);
			return;
		}
		// A missing main texture leaves no way to size tiles, so nothing is drawn.
		Texture mainTexture = this.material.mainTexture;
		if (mainTexture == null)
		{
			return;
		}
		Vector4 dims = this.drawingDimensions;
		Vector4 borderPx = this.border * this.atlas.pixelSize;
		Vector2 tileSize = new Vector2(this.mInnerUV.width * (float)mainTexture.width, this.mInnerUV.height * (float)mainTexture.height);
		tileSize *= this.atlas.pixelSize;
		// Tile size is at least 1 on each axis so every tiling loop below advances.
		if (tileSize.x < 1f)
		{
			tileSize.x = 1f;
		}
		if (tileSize.y < 1f)
		{
			tileSize.y = 1f;
		}
		// Same grid lines and UV lines as SlicedFill.
		UIGradientSprite.mTempPos[0].x = dims.x;
		UIGradientSprite.mTempPos[0].y = dims.y;
		UIGradientSprite.mTempPos[3].x = dims.z;
		UIGradientSprite.mTempPos[3].y = dims.w;
		UIGradientSprite.mTempPos[1].x = UIGradientSprite.mTempPos[0].x + borderPx.x;
		UIGradientSprite.mTempPos[1].y = UIGradientSprite.mTempPos[0].y + borderPx.y;
		UIGradientSprite.mTempPos[2].x = UIGradientSprite.mTempPos[3].x - borderPx.z;
		UIGradientSprite.mTempPos[2].y = UIGradientSprite.mTempPos[3].y - borderPx.w;
		UIGradientSprite.mTempUVs[0] = new Vector2(this.mOuterUV.xMin, this.mOuterUV.yMin);
		UIGradientSprite.mTempUVs[1] = new Vector2(this.mInnerUV.xMin, this.mInnerUV.yMin);
		UIGradientSprite.mTempUVs[2] = new Vector2(this.mInnerUV.xMax, this.mInnerUV.yMax);
		UIGradientSprite.mTempUVs[3] = new Vector2(this.mOuterUV.xMax, this.mOuterUV.yMax);
		Color color = this.color;
		color.a = this.finalAlpha;
		Color32 col = (!this.atlas.premultipliedAlpha) ? color : NGUITools.ApplyPMA(color);
		for (int i = 0; i < 3; i++)
		{
			int nextX = i + 1;
			for (int j = 0; j < 3; j++)
			{
				if (this.centerType != UIGradientSprite.AdvancedType.Invisible || i != 1 || j != 1)
				{
					int nextY = j + 1;
					// Middle cell: Tiled repeats the inner UV rectangle on both axes, clipping the
					// last row and column with interpolated UVs, while Sliced stretches it once.
					if (i == 1 && j == 1)
					{
						if (this.centerType == UIGradientSprite.AdvancedType.Tiled)
						{
							float x = UIGradientSprite.mTempPos[i].x;
							float x2 = UIGradientSprite.mTempPos[nextX].x;
							float y = UIGradientSprite.mTempPos[j].y;
							float y2 = UIGradientSprite.mTempPos[nextY].y;
							float x3 = UIGradientSprite.mTempUVs[i].x;
							float y3 = UIGradientSprite.mTempUVs[j].y;
							for (float tileY = y; tileY < y2; tileY += tileSize.y)
							{
								float tileX = x;
								float uvY = UIGradientSprite.mTempUVs[nextY].y;
								float tileY2 = tileY + tileSize.y;
								if (tileY2 > y2)
								{
									uvY = Mathf.Lerp(y3, uvY, (y2 - tileY) / tileSize.y);
									tileY2 = y2;
								}
								while (tileX < x2)
								{
									float tileX2 = tileX + tileSize.x;
									float uvX = UIGradientSprite.mTempUVs[nextX].x;
									if (tileX2 > x2)
									{
										uvX = Mathf.Lerp(x3, uvX, (x2 - tileX) / tileSize.x);
										tileX2 = x2;
									}
									this.FillBuffers(tileX, tileX2, tileY, tileY2, x3, uvX, y3, uvY, col, verts, uvs, cols);
									tileX += tileSize.x;
								}
							}
						}
						else if (this.centerType == UIGradientSprite.AdvancedType.Sliced)
						{
							this.FillBuffers(UIGradientSprite.mTempPos[i].x, UIGradientSprite.mTempPos[nextX].x, UIGradientSprite.mTempPos[j].y, UIGradientSprite.mTempPos[nextY].y, UIGradientSprite.mTempUVs[i].x, UIGradientSprite.mTempUVs[nextX].x, UIGradientSprite.mTempUVs[j].y, UIGradientSprite.mTempUVs[nextY].y, col, verts, uvs, cols);
						}
					}
					else if (i == 1)
					{
						// Bottom (j 0) and top (j 2) edges tile along x only, keeping their full
						// height.
						if ((j == 0 && this.bottomType == UIGradientSprite.AdvancedType.Tiled) || (j == 2 && this.topType == UIGradientSprite.AdvancedType.Tiled))
						{
							float x4 = UIGradientSprite.mTempPos[i].x;
							float x5 = UIGradientSprite.mTempPos[nextX].x;
							float y4 = UIGradientSprite.mTempPos[j].y;
							float y5 = UIGradientSprite.mTempPos[nextY].y;
							float x6 = UIGradientSprite.mTempUVs[i].x;
							float y6 = UIGradientSprite.mTempUVs[j].y;
							float y7 = UIGradientSprite.mTempUVs[nextY].y;
							for (float tileX = x4; tileX < x5; tileX += tileSize.x)
							{
								float tileX2 = tileX + tileSize.x;
								float uvX = UIGradientSprite.mTempUVs[nextX].x;
								if (tileX2 > x5)
								{
									uvX = Mathf.Lerp(x6, uvX, (x5 - tileX) / tileSize.x);
									tileX2 = x5;
								}
								this.FillBuffers(tileX, tileX2, y4, y5, x6, uvX, y6, y7, col, verts, uvs, cols);
							}
						}
						else if ((j == 0 && this.bottomType == UIGradientSprite.AdvancedType.Sliced) || (j == 2 && this.topType == UIGradientSprite.AdvancedType.Sliced))
						{
							this.FillBuffers(UIGradientSprite.mTempPos[i].x, UIGradientSprite.mTempPos[nextX].x, UIGradientSprite.mTempPos[j].y, UIGradientSprite.mTempPos[nextY].y, UIGradientSprite.mTempUVs[i].x, UIGradientSprite.mTempUVs[nextX].x, UIGradientSprite.mTempUVs[j].y, UIGradientSprite.mTempUVs[nextY].y, col, verts, uvs, cols);
						}
					}
					else if (j == 1)
					{
						// Left (i 0) and right (i 2) edges tile along y only, keeping their full
						// width.
						if ((i == 0 && this.leftType == UIGradientSprite.AdvancedType.Tiled) || (i == 2 && this.rightType == UIGradientSprite.AdvancedType.Tiled))
						{
							float x7 = UIGradientSprite.mTempPos[i].x;
							float x8 = UIGradientSprite.mTempPos[nextX].x;
							float y8 = UIGradientSprite.mTempPos[j].y;
							float y9 = UIGradientSprite.mTempPos[nextY].y;
							float x9 = UIGradientSprite.mTempUVs[i].x;
							float x10 = UIGradientSprite.mTempUVs[nextX].x;
							float y10 = UIGradientSprite.mTempUVs[j].y;
							for (float tileY = y8; tileY < y9; tileY += tileSize.y)
							{
								float uvY = UIGradientSprite.mTempUVs[nextY].y;
								float tileY2 = tileY + tileSize.y;
								if (tileY2 > y9)
								{
									uvY = Mathf.Lerp(y10, uvY, (y9 - tileY) / tileSize.y);
									tileY2 = y9;
								}
								this.FillBuffers(x7, x8, tileY, tileY2, x9, x10, y10, uvY, col, verts, uvs, cols);
							}
						}
						else if ((i == 0 && this.leftType == UIGradientSprite.AdvancedType.Sliced) || (i == 2 && this.rightType == UIGradientSprite.AdvancedType.Sliced))
						{
							this.FillBuffers(UIGradientSprite.mTempPos[i].x, UIGradientSprite.mTempPos[nextX].x, UIGradientSprite.mTempPos[j].y, UIGradientSprite.mTempPos[nextY].y, UIGradientSprite.mTempUVs[i].x, UIGradientSprite.mTempUVs[nextX].x, UIGradientSprite.mTempUVs[j].y, UIGradientSprite.mTempUVs[nextY].y, col, verts, uvs, cols);
						}
					}
					else
					{
						// Corner cells are stretched whatever the edge settings.
						this.FillBuffers(UIGradientSprite.mTempPos[i].x, UIGradientSprite.mTempPos[nextX].x, UIGradientSprite.mTempPos[j].y, UIGradientSprite.mTempPos[nextY].y, UIGradientSprite.mTempUVs[i].x, UIGradientSprite.mTempUVs[nextX].x, UIGradientSprite.mTempUVs[j].y, UIGradientSprite.mTempUVs[nextY].y, col, verts, uvs, cols);
					}
				}
			}
		}
	}

	/// <summary>
	/// Appends one axis-aligned quad in the bottom-left, top-left, top-right, bottom-right order
	/// used throughout, with matching UVs and one color; col arrives as Color and is converted back
	/// to Color32 when added.
	/// </summary>
	private void FillBuffers(float v0x, float v1x, float v0y, float v1y, float u0x, float u1x, float u0y, float u1y, Color col, BetterListEx<Vector3> verts, BetterListEx<Vector2> uvs, BetterListEx<Color32> cols)
	{
		verts.Add(new Vector3(v0x, v0y));
		verts.Add(new Vector3(v0x, v1y));
		verts.Add(new Vector3(v1x, v1y));
		verts.Add(new Vector3(v1x, v0y));
		uvs.Add(new Vector2(u0x, u0y));
		uvs.Add(new Vector2(u0x, u1y));
		uvs.Add(new Vector2(u1x, u1y));
		uvs.Add(new Vector2(u1x, u0y));
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
	}
}
