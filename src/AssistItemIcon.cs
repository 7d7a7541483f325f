/*
 * Drives one assist skill slot. UpdateSkill shows or hides the icon, resolves the assist config to
 * a skill id and sets the sprite. A click then raises CastSkillEvent with that id until
 * OnCastSkill locks the slot.
 */
using UnityEngine;

public class AssistItemIcon : MonoBehaviour
{
    public UISprite skillIcon;
    private UIButton _skillButton;
    private bool _canCastSkill;
    /// <summary>
    /// -1 means there is no castable skill, and OnClick raises nothing while it holds that value.
    /// </summary>
    private int _skillId = -1;
    public event Callback<int> CastSkillEvent;

    private void Awake()
    {
        if (skillIcon == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AssistItemIcon is null");
            }
            return;
        }
        // May stay null, in which case UpdateSkill writes the sprite straight to skillIcon instead
        // of the button.
        _skillButton = skillIcon.gameObject.GetComponent<UIButton>();
    }

    public void UpdateSkill(int assistSkillId)
    {
        if (assistSkillId == -1)
        {
            skillIcon.gameObject.SetActive(false);
            _canCastSkill = false;
            return;
        }
        skillIcon.gameObject.SetActive(true);
        _canCastSkill = true;
        AssistSkillConfig assistSkillConfig = Singleton<ConfigManager>.Instance.AssistSkill.GetConfigById(assistSkillId);
        // A missing config leaves the icon visible and _canCastSkill true, but with _skillId at -1
        // a click raises nothing.
        _skillId = assistSkillConfig != null ? assistSkillConfig.SkillId : -1;
        if (assistSkillConfig == null)
        {
            return;
        }

        ResourceConfig resConfig;
        ResourceConfig.Resource iconRes = ResourceConfig.GetResource(ResourceConfig.ResourceType.AssistSkill, assistSkillConfig.Id, out resConfig);
        if (iconRes != null)
        {
            skillIcon.atlas = resConfig.IconAtlas;
            if (_skillButton != null)
            {
                _skillButton.normalSprite = iconRes.iconSprite;
                // Re-enables the button that OnCastSkill disabled.
                _skillButton.isEnabled = true;
            }
            else
            {
                skillIcon.spriteName = iconRes.iconSprite;
            }
        }
    }

    public void OnCastSkill()
    {
        if (_skillButton != null)
        {
            // The slot stays locked until the next UpdateSkill call re-enables it.
            _skillButton.isEnabled = false;
        }
        _canCastSkill = false;
    }

    private void OnClick()
    {
        if (!_canCastSkill)
        {
            return;
        }
        if (_skillId != -1 && CastSkillEvent != null)
        {
            CastSkillEvent(_skillId);
        }
    }

    public int SkillId
    {
        get
        {
            return _skillId;
        }
    }
}
