using UnityEngine;

/// <summary>
/// A full-screen shade with a clear hole: Alpha is the shade's opacity, SetMask places the hole
/// (centre in screen pixels, size).
/// </summary>
public class UITextureAlphaClip : MonoBehaviour
{
    public UITexture texture;

    public Vector2 MaskCenter { get; private set; }
    public Vector2 MaskSize { get; private set; }

    public float Alpha
    {
        get { return Texture().alpha; }
        set { Texture().alpha = value; }
    }

    public void SetMask(Vector2 center, Vector2 size)
    {
        MaskCenter = center;
        MaskSize = size;
    }

    UITexture Texture()
    {
        if (texture == null)
        {
            texture = GetComponent<UITexture>();
        }
        return texture;
    }
}
