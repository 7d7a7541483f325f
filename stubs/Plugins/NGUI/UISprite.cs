// Stand-in of the NGUI UI library (not NGUI): UIBasicSprite, UISprite, UITexture, UIAtlas and UISpriteData; sprites keep atlas, sprite name, fill and material, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); } }
	}
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	Material mCustomMaterial;

	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } } }
	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } } }

	/// <summary>Project addition: a material used instead of the atlas's (e.g. a grey or masked look).</summary>
	public Material CustomMaterial { get { return mCustomMaterial; } set { mCustomMaterial = value; MarkAsChanged(); } }

	public override Material material
	{
		get { return mCustomMaterial != null ? mCustomMaterial : mAtlas != null ? mAtlas.spriteMaterial : null; }
		set { }
	}

	/// <summary>Sizes the widget to the sprite (with padding), as NGUI does for simple sprites.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sp == null) return;
		float ps = mAtlas.pixelSize;
		width = Mathf.RoundToInt(ps * (sp.width + sp.paddingLeft + sp.paddingRight));
		height = Mathf.RoundToInt(ps * (sp.height + sp.paddingTop + sp.paddingBottom));
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	Material mCustomMaterial;

	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : base.mainTexture; }
		set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
	}

	/// <summary>Project addition: the material the texture is drawn with.</summary>
	public Material CustomMaterial { get { return mCustomMaterial; } set { mCustomMaterial = value; MarkAsChanged(); } }
	public override Material material { get { return mCustomMaterial != null ? mCustomMaterial : mMat; } set { mMat = value; MarkAsChanged(); } }

	/// <summary>Project addition: UV offset of the texture.</summary>
	public Vector2 Offset { get; set; }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		width = tex.width;
		height = tex.height;
	}
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] float mPixelSize = 1f;
	[SerializeField] bool mPMA;

	public Material spriteMaterial { get { return material; } set { material = value; } }
	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }
	public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }
	public bool premultipliedAlpha { get { return mPMA; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < mSprites.Count; i++)
			if (mSprites[i] != null && mSprites[i].name == name) return mSprites[i];
		return null;
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;

	public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
}
