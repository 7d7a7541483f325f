/*
 * Shows one skill in a slot. Active binds a SkillInstance, listens for its state changes and sets
 * its icon; Deactive hides the root and unhooks. Each state change picks one of three looks.
 * Cooling shows a countdown, a full mask and the invalid colours; too little MP shows the invalid
 * colours with no mask; ready restores the colours captured in Awake. Tick, called every frame by
 * the controller for active buttons, refreshes the countdown while cooling. A press raises
 * CastSkillEvent with the skill id and slot.
 */
using UnityEngine;

public class JoyStickSkillButton : MonoBehaviour
{
    public GameObject root;
    public UIButton button;
    public UISprite cdMask;
    public UISprite dir;
    public UILabel cdLabel;
    public Color invalidNormalColor = Color.white;
    public Color invalidPressedColor = new Color(183 / 255f, 163 / 255f, 123 / 255f);

    Color _normalColor;
    Color _pressedColor;

    SkillInstance _skill;
    public event Callback<int, int> CastSkillEvent;
    /// <summary>
    /// Reads _skill, so it is only valid between Active and Deactive.
    /// </summary>
    public int Id
    {
        get { return _skill.Id; }
    }

    void Awake()
    {
        if (root == null || button == null || cdMask == null || dir == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Components not bind properly!");
            }
        }

        // The button's own colours are captured before any state change overwrites them, so
        // OnReadyToUse can put them back.
        _normalColor = button.defaultColor;
        _pressedColor = button.pressed;
    }

    public void Active(SkillInstance skill)
    {
        root.SetActive(true);
        _skill = skill;
        _skill.SkillStateChangedEvent += OnSkillStateChanged;
        OnReadyToUse();
        // The root is hidden again when the battle hides skill buttons. The skill stays bound, so
        // its state changes still update the hidden widgets.
        if (Singleton<GameManager>.Instance.Battle.HideSkillButton)
        {
            root.SetActive(false);
        }

        ResourceConfig config = null;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.SkillIco, skill.Id, out config);
        if (res != null)
        {
            dir.atlas = config.IconAtlas;
            dir.spriteName = res.iconSprite;
        }
    }

    public void Deactive()
    {
        root.SetActive(false);
        if (_skill != null)
        {
            _skill.SkillStateChangedEvent -= OnSkillStateChanged;
            _skill = null;
        }
    }

    void OnSkillStateChanged(SkillState state)
    {
        // Cooling is tested first, so a state with both Cooling and NotEnoughMp shows the cooling
        // look.
        if ((state & SkillState.Cooling) != 0)
        {
            OnCooling();
        }
        else if ((state & SkillState.NotEnoughMp) != 0)
        {
            OnMPNotEnough();
        }
        else
        {
            OnReadyToUse();
        }
    }

    void OnCooling()
    {
        cdLabel.text = _skill.CDLeft.ToString("0.0");
        cdMask.fillAmount = 1;

        button.defaultColor = invalidNormalColor;
        button.hover = invalidNormalColor;
        button.pressed = invalidPressedColor;
        button.UpdateColor(false);

        dir.color = invalidNormalColor;
    }
    void OnMPNotEnough()
    {
        cdLabel.text = string.Empty;
        cdMask.fillAmount = 0;

        button.defaultColor = invalidNormalColor;
        button.hover = invalidNormalColor;
        button.pressed = invalidPressedColor;
        button.UpdateColor(false);

        dir.color = invalidNormalColor;
    }
    void OnReadyToUse()
    {
        cdLabel.text = string.Empty;
        cdMask.fillAmount = 0;

        button.defaultColor = _normalColor;
        button.hover = _normalColor;
        button.pressed = _pressedColor;
        button.UpdateColor(false);

        dir.color = _normalColor;
    }

    public void Tick()
    {
        // Outside cooldown the label and mask are left as the last state change set them.
        if ((_skill.SkillState & SkillState.Cooling) == 0)
        {
            return;
        }
        UpdateCD();
    }

    void OnPress(bool isPress)
    {
        // Only the press edge casts; the release does nothing.
        if (!isPress)
        {
            return;
        }

        if (CastSkillEvent != null)
        {
            CastSkillEvent(_skill.Id, _skill.Slot);
        }
    }

    void UpdateCD()
    {
        float time = this._skill.CDLeft;
        this.cdLabel.text = time.ToString("0.0");
        // The mask is the share of cooldown left. With 1.5 of 6 seconds left, the label reads
        // "1.5" and the fill is 0.25.
        this.cdMask.fillAmount = time / this._skill.CD;
    }
}
