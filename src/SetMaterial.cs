/*
 * Keeps a SpriteRenderer's extra palette or alpha texture in step with whatever texture its sprite
 * currently shows. Each LateUpdate compares the sprite texture's name with the last one seen; on a
 * change, ActorTextures.GetPCIndex maps the name to an index, and the texture at that index in the
 * list ActorResourceManager returns for prefabName is applied. Both the sprite's own texture and
 * the chosen texture go through a MaterialPropertyBlock, so the shared materials' texture slots
 * are left alone. The last name and index are cached, and OnEnable clears both so the texture is
 * applied again.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class SetMaterial : MonoBehaviour
{
    public enum TextureType
    {
        Palette,
        Alpha,
    }

    // 인스펙터에서 수정한 textureName. check 용.
    public string prefabName = string.Empty;

    public TextureType textureType;
    public float textureId = -1;
    public bool isUpdateTextureSize;

    /// <summary>
    /// Index of the texture last applied successfully; -1 means none, so the next SetYS_TextureId
    /// call is not skipped as a repeat.
    /// </summary>
    private int i32_ys_textureId = -1;

    private string _textureName;
    private string _curtextureName = string.Empty;

    public const string MAIN_TEXTURE = "_MainTex";
    public const string PALETTE_TEXTURE = "_PaletteTex";
    public const string ALPHA_TEXTURE = "_AlphaTex";
    public const string TEXTURE_SIZE_PROPERTY = "_TextureSize";

    private Texture2D[] _textureList;

    private SpriteRenderer _renderer;
    private MaterialPropertyBlock _propertyBlock;

    /// <summary>
    /// Fetches the texture list lazily, skips a repeat of the current id and any id outside the
    /// list, and records the id only when SetTexture succeeds, so a failed apply is tried again on
    /// the next call. With a four-texture list, ids 0 to 3 are applied and -1 or 4 are ignored.
    /// </summary>
    public void SetYS_TextureId(int textureid)
    {
        if (_textureList == null)
        {
            UpdateTextureList();
        }

        if (i32_ys_textureId == textureid)
        { return; }
        if (_textureList == null) { return; }

        if (textureid < 0 || textureid >= _textureList.Length)
        { return; }

        if (SetTexture(_textureList[textureid]))
        { i32_ys_textureId = textureid; }
    }

    private void Awake()
    {
        _propertyBlock = new MaterialPropertyBlock();
        _renderer = GetComponent<SpriteRenderer>();
        // Decided once here, so changing textureType after Awake does not change which shader
        // property receives the texture.
        _textureName = textureType == TextureType.Palette ? PALETTE_TEXTURE : ALPHA_TEXTURE;
        if (prefabName == string.Empty)
        {
            prefabName = name;
        }

        UpdateTextureList();
    }

    private void UpdateTextureList()
    {
        ActorTextures actorTextures = null;

        if (actorTextures == null)
        {
            actorTextures = ActorResourceManager.Instance
                .GetActorTextures(prefabName);
        }

        if (actorTextures == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can't GetActorTextures :{0}"
                    + ", prefab:{1}", prefabName, gameObject.name));
            }
            return;
        }

        bool isPaletteTexture = textureType == TextureType.Palette;
        _textureList = isPaletteTexture ?
            actorTextures.paletteColorTextureList :
            actorTextures.alphaTextureList;

        // Reassigns each shared material's shader to what Shader.Find returns for the same name;
        // because these materials are shared, every renderer using them sees the change.
        var mats = _renderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            var mat = mats[i];

            if (mat == null)
                continue;
            var shadername = mat.shader.name;
            var shader = Shader.Find(shadername);
            if (shader != null)
            { mat.shader = shader; }
        }
    }

    private void OnEnable()
    {
        // 초기화하여 LateUpdate에서 재 갱신한다.
        i32_ys_textureId = -1;
        _curtextureName = string.Empty;
    }

    private bool SetTexture(Texture texture)
    {
        if (_propertyBlock == null)
        {
            Debug.LogWarningFormat("_propertyBlock is null :{0}", prefabName);
            return false;
        }
        var renderSprite = _renderer.sprite;
        if (renderSprite == null)
        {
            Debug.LogWarningFormat("_renderer.sprite is null:{0}", prefabName);
            return false;
        }

        // 원본 mainTexture 설정.
        var mainTexture = renderSprite.texture;

        if (mainTexture == null)
        {
            Debug.LogWarning("mainTexture is null :" + prefabName + " ");
            return false;
        }

        // _MainTex is written before the new texture is checked; on a null texture the method
        // returns before SetPropertyBlock, so the renderer keeps the block it already had.
        _propertyBlock.SetTexture(MAIN_TEXTURE, mainTexture);

        // 새로운 텍스처 설정.
        if (texture == null)
        {
            Debug.LogWarning("texture is null :"
                + prefabName + "-----" + " ");
            return false;
        }
        _propertyBlock.SetTexture(_textureName, texture);

        if (isUpdateTextureSize)
        {
            var texelSize = mainTexture.texelSize;
            // Packs width, height and texel size into one vector, so a 512x256 texture gives (512,
            // 256, 1/512, 1/256).
            _propertyBlock.SetVector(TEXTURE_SIZE_PROPERTY,
                new Vector4(mainTexture.width, mainTexture.height,
                            texelSize.x, texelSize.y));
        }

        _renderer.SetPropertyBlock(_propertyBlock);
        return true;
    }

    private void LateUpdate()
    {
        UpdateTexture();
    }

    private void UpdateTexture()
    {
        var renderSprite = _renderer.sprite;

        if (renderSprite == null)
        { return; }
        if (renderSprite.texture == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("renderSprite.texture is null :{0}"
                + ", prefab:{1}", prefabName, gameObject.name));
            }
            return;
        }

        if (_textureList == null)
        {
            UpdateTextureList();
            if (_textureList == null)
            { return; }
        }

        if (renderSprite.texture.name == _curtextureName)
        { return; }

        // Recorded before the index lookup, so a name whose index is rejected is not retried until
        // the sprite texture changes or the component is enabled again.
        _curtextureName = renderSprite.texture.name;

        var index = ActorTextures.GetPCIndex(_curtextureName);

        SetYS_TextureId(index);
    }
}
