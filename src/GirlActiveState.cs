/*
 * Shows one girl's head with an active state and a check mark, as used for AssistSkillItem's
 * required-girl list.
 */
using UnityEngine;

public class GirlActiveState : MonoBehaviour
{
    public CharacterInfoController imgHead;
    public UISprite imgOk;

    private void Awake()
    {
        if (imgHead == null || imgOk == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GirlActiveState component not bind!");
            }
        }
    }

    public void SetHead(int girlId, bool isActive)
    {
        GirlConfig config = Singleton<ConfigManager>.Instance.GirlConfig.GetConfigById(girlId);
        if (config != null)
        {
            imgHead.IsEnabled = isActive;
            imgHead.SetCharacterManually(config.ResourceId);
        }

        // The check mark follows isActive even when no GirlConfig is found and the head is left
        // unchanged.
        imgOk.gameObject.SetActive(isActive);
    }
}
