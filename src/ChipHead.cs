/*
 * Shows a character's fragment-collection head icon. Awake gives the head sprite the greyscale
 * material from UIManager. UpdateHeadInfo sets the fill bar and the full-fragments marker from the
 * character's chip progress, then loads the head portrait into both the frame and the fill sprite.
 */
using UnityEngine;

public class ChipHead: MonoBehaviour
{
    /// <summary>
    /// 头像框
    /// </summary>
    public UISprite headSpr;
    /// <summary>
    /// 碎片进度
    /// </summary>
    public UISprite progress;
    /// <summary>
    /// 碎片已满标志
    /// </summary>
    public UISprite lockSpr;

    void Awake()
    {
        if (headSpr == null || progress == null || lockSpr == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("ChipHead bind error");
            }
        }
        headSpr.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
    }

    /// <summary>
    /// 更新信息
    /// </summary>
    /// <param name="selecCharacter">角色信息</param>
    public void UpdateHeadInfo(SelectCharacter selecCharacter)
    {
        // Chip progress is treated as a 0–1 fraction. At 1.0 or above the full marker appears; for
        // example, 0.6 leaves the bar 60% filled and the marker hidden.
        progress.fillAmount = selecCharacter.ChipProgress;
        lockSpr.gameObject.SetActive(selecCharacter.ChipProgress >= 1.0f);

        CharacterResourceConfig config;
        var resoruce = CharacterResourceConfig.GetResource(selecCharacter.HeadPotrait, 0, out config);
        // If no resource is found, both sprites keep whatever atlas and sprite they already had.
        if (resoruce != null)
        {
            headSpr.atlas = config.HeadPortraitAtlas;
            headSpr.spriteName = resoruce.headPortrait;
            progress.atlas = config.HeadPortraitAtlas;
            progress.spriteName = resoruce.headPortrait;
        }
    }
}
