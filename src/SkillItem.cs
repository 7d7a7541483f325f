/*
 * One skill row of SkillCoolDownPanel, with a name label, a cooldown readout split into whole
 * seconds and a fractional part, and a state label. Init binds a SkillInstance, subscribes to its
 * SkillStateChangedEvent and applies the current state at once. Each state change recolors the
 * labels and sets the state text, and while the skill is cooling the panel's Tick rewrites the
 * remaining time. UnInit hides the row and unsubscribes.
 */
using UnityEngine;

public class SkillItem : MonoBehaviour
{
    #region Member Variables

    public UILabel skillName;
    public UILabel cdTimeSecond;
    public UILabel cdTimeMillisecond;
    public UILabel skillState;

    public Color colorBlue = new Color(0.01f, 0.68f, 0.85f);
    public Color colorRed = new Color(0.95f, 0.04f, 0.04f);
    public Color colorWhite = new Color(0.72f, 0.72f, 0.72f);
    public Color colorGray = new Color(0.6f, 0.6f, 0.6f);

    /// <summary>
    /// Taken from the skillName label in Awake, so that label must carry a UIPlayTween for
    /// OnReadyToUse.
    /// </summary>
    private UIPlayTween _coolingTween;

    private SkillInstance _skill;
    private string _name;

    #endregion

    #region properties

    /// <summary>
    /// Reads through the bound skill, so it is only usable after Init.
    /// </summary>
    public int Id
    {
        get { return _skill.Id; }
    }

    public string Name
    {
        get { return _name; }
    }

    #endregion

    #region Mono Methods

    void Awake()
    {
        _coolingTween = skillName.GetComponent<UIPlayTween>();
    }

    #endregion

    #region Public Methods

    public void Init(SkillInstance skill)
    {
        // Activating first undoes the hide done by UnInit, so a row is visible only while it holds
        // a skill.
        gameObject.SetActive(true);

        _skill = skill;
        _skill.SkillStateChangedEvent += OnSkillStateChanged;

        SkillConfig skillCfg = Singleton<ConfigManager>.Instance.Skill.GetConfigById(_skill.Id);
        _name = LanUtil.GetLanStr(skillCfg.Name);

        skillName.text = _name;

        OnSkillStateChanged(_skill.SkillState);
    }

    public void UnInit()
    {
        gameObject.SetActive(false);

        if (_skill != null)
        {
            _skill.SkillStateChangedEvent -= OnSkillStateChanged;
            _skill = null;
        }
    }

    /// <summary>
    /// Valid only between Init and UnInit because it reads _skill; outside cooling it does nothing.
    /// </summary>
    public void Tick()
    {
        if ((_skill.SkillState & SkillState.Cooling) == 0)
        {
            return;
        }

        UpdateCD();
    }

    #endregion

    #region Private Methods

    private void OnSkillStateChanged(SkillState state)
    {
        // Cooling is checked before NotEnoughMp, so a skill with both flags shows as cooling.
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

    private void OnCooling()
    {
        skillName.gradientBottom = colorGray;
        skillName.gradientTop = colorGray;

        // Shows the full cooldown CD when cooling starts, and later ticks replace it with the
        // remaining time. For cd 2.5 the seconds are 2 and the milliseconds are 2500 % 1000 = 500,
        // shown as "2" and ".500 s".
        float cd = _skill.CD;
        int second = (int)Mathf.Floor(cd);
        int millisecond = (int)(cd * 1000) % 1000;

        cdTimeSecond.text = second.ToString();
        cdTimeMillisecond.text = "." + millisecond.ToString() + " s";

        skillState.text = LanUtil.GetLanStr(52);
        skillState.gradientBottom = colorRed;
    }

    private void OnReadyToUse()
    {
        skillName.gradientBottom = colorWhite;
        skillName.gradientTop = Color.white;

        cdTimeSecond.text = string.Empty;
        cdTimeMillisecond.text = string.Empty;

        skillState.text = LanUtil.GetLanStr(49);
        skillState.gradientBottom = colorBlue;

        // The cooling tween plays only when the skill becomes ready, including an Init while ready.
        _coolingTween.Play(true);
    }

    private void OnMPNotEnough()
    {
        skillName.gradientBottom = colorGray;
        skillName.gradientTop = colorGray;

        cdTimeSecond.text = string.Empty;
        cdTimeMillisecond.text = string.Empty;

        skillState.text = LanUtil.GetLanStr(50);
        skillState.gradientBottom = colorRed;
    }

    private void UpdateCD()
    {
        float cd = _skill.CDLeft;
        int second = (int)Mathf.Floor(cd);
        int millisecond = (int)(cd * 1000) % 1000;

        cdTimeSecond.text = second.ToString();

        // Builds the fractional text in the shared Global.defaultStringBuilder, cleared first,
        // instead of concatenating strings on every tick.
        var stringBuilder = Global.defaultStringBuilder;
        stringBuilder.Clear();
        cdTimeMillisecond.text = stringBuilder.Append('.').AppendNumber(millisecond).Append(" s").ToString();
    }

    #endregion
}
