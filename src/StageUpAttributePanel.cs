/*
 * Fills a before-and-after comparison of a character's stats after a stage-up or an exceed-growth
 * change. UpdateStageUpAttributes must be called first, because it records the character id and
 * change type that ShowSkill reads later. Previous values come from the caller's snapshot and
 * current values from the character's FinalAttributes. Previous stage or growth level is taken as
 * the current one minus one. ShowSkill then closes the panel, opening the skill preview first when
 * the new stage has one.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class StageUpAttributePanel : MonoBehaviour {

    public UILabel labPreStage;
    public UILabel labCurStage;

    public UILabel labPreHp;
    public UILabel labCurHp;

    public UILabel labPreMp;
    public UILabel labCurMp;

    public UILabel labPreAttack;
    public UILabel labCurAttack;

    public UILabel labPreDefense;
    public UILabel labCurDefense;

    public UILabel labPreStamina;
    public UILabel labCurStamina;

    public UILabel labPreCrit;
    public UILabel labCurCrit;

    public UILabel labPreGrowth;
    public UILabel labCurGrowth;

    private OpenClosePanel _openClose;
    private int _curCharId;
	void Awake () {
        if (labPreStage == null || labPreHp == null || labPreAttack == null || labPreDefense == null || labPreStamina == null || labPreCrit == null
            || labPreGrowth == null || labCurStage == null || labCurHp == null || labCurAttack == null || labCurDefense == null || labCurStamina == null
            || labCurCrit == null || labCurGrowth == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("StageUpAttributePanel bind error");
            return;
        }

        // Kept for ShowSkill, which closes the panel on every path.
        _openClose = GetComponent<OpenClosePanel>();

	}

    private CharacterChangedType _curChangeType;
    public void UpdateStageUpAttributes(int charId, CharacterChangedType type, CharacterAttributes preAttributes)
    {
        _curCharId = charId;
        _curChangeType = type;

        Character charInfo = GameManager.Instance.MainPlayer.GetCharacterById(charId);

        CharacterAttributes curAttributes = charInfo.FinalAttributes;
        // The builder is shared through Global, so each label clears it before AppendFormat.
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        // Any other change type leaves the stage and growth labels as they were.
        if (_curChangeType == CharacterChangedType.StageUp)
        {
            sb.Clear();
            // The previous stage is taken as the current stage minus one; at stage 5 the labels
            // show 4 and 5.
            labPreStage.text = sb.AppendFormat(LanUtil.GetLanStr(2404), charInfo.Stage - 1).ToString();

            sb.Clear();
            labCurStage.text = sb.AppendFormat(LanUtil.GetLanStr(2404), charInfo.Stage).ToString();
        }
        else if (_curChangeType == CharacterChangedType.ExceedGrowth)
        {
            ConfigManager cfgManager = ConfigManager.Instance;
            // Both names come from ExceedGrowthConfig entries for the previous and current growth
            // level, for example levels 2 and 3.
            ExceedGrowthConfig preExceedCfg = cfgManager.ExceedGrowthConfig.GetConfigById(charInfo.GrowthLevel - 1);
            labPreStage.text = LanUtil.GetLanStr(preExceedCfg.GrowthLevelName);

            ExceedGrowthConfig curExceedCfg = cfgManager.ExceedGrowthConfig.GetConfigById(charInfo.GrowthLevel);
            labCurStage.text = LanUtil.GetLanStr(curExceedCfg.GrowthLevelName);
        }
        
        sb.Clear();
        // Stats are rounded up with CeilToInt, so 120.2 hp shows as 121; crit is passed to the
        // format without rounding.
        labPreHp.text = sb.AppendFormat(LanUtil.GetLanStr(256), Mathf.CeilToInt(preAttributes.hp)).ToString();

        sb.Clear();
        labCurHp.text = sb.AppendFormat(LanUtil.GetLanStr(256), Mathf.CeilToInt(curAttributes.hp)).ToString();

        sb.Clear();
        labPreMp.text = sb.AppendFormat(LanUtil.GetLanStr(258), Mathf.CeilToInt(preAttributes.mp)).ToString();

        sb.Clear();
        labCurMp.text = sb.AppendFormat(LanUtil.GetLanStr(258), Mathf.CeilToInt(curAttributes.mp)).ToString();

        sb.Clear();
        labPreAttack.text = sb.AppendFormat(LanUtil.GetLanStr(250), Mathf.CeilToInt(preAttributes.atk)).ToString();

        sb.Clear();
        labCurAttack.text = sb.AppendFormat(LanUtil.GetLanStr(250), Mathf.CeilToInt(curAttributes.atk)).ToString();

        sb.Clear();
        labPreDefense.text = sb.AppendFormat(LanUtil.GetLanStr(252), Mathf.CeilToInt(preAttributes.def)).ToString();

        sb.Clear();
        labCurDefense.text = sb.AppendFormat(LanUtil.GetLanStr(252), Mathf.CeilToInt(curAttributes.def)).ToString();

        sb.Clear();
        labPreStamina.text = sb.AppendFormat(LanUtil.GetLanStr(260), Mathf.CeilToInt(preAttributes.sta)).ToString();

        sb.Clear();
        labCurStamina.text = sb.AppendFormat(LanUtil.GetLanStr(260), Mathf.CeilToInt(curAttributes.sta)).ToString();

        sb.Clear();
        labPreCrit.text = sb.AppendFormat(LanUtil.GetLanStr(254), preAttributes.crit).ToString();

        sb.Clear();
        labCurCrit.text = sb.AppendFormat(LanUtil.GetLanStr(254), curAttributes.crit).ToString();

        // On StageUp the growth ratio changes by stage with the growth level fixed; on
        // ExceedGrowth it changes by growth level with the stage fixed.
        if (_curChangeType == CharacterChangedType.StageUp)
        {
            sb.Clear();
            labPreGrowth.text = sb.AppendFormat(LanUtil.GetLanStr(2441), Character.GetGrowthRatio(charInfo.Stage - 1, charInfo.GrowthLevel)).ToString();

            sb.Clear();
            labCurGrowth.text = sb.AppendFormat(LanUtil.GetLanStr(2441), Character.GetGrowthRatio(charInfo.Stage, charInfo.GrowthLevel)).ToString();
        }
        else if (_curChangeType == CharacterChangedType.ExceedGrowth)
        {
            sb.Clear();
            labPreGrowth.text = sb.AppendFormat(LanUtil.GetLanStr(2441), Character.GetGrowthRatio(charInfo.Stage, charInfo.GrowthLevel - 1)).ToString();

            sb.Clear();
            labCurGrowth.text = sb.AppendFormat(LanUtil.GetLanStr(2441), Character.GetGrowthRatio(charInfo.Stage, charInfo.GrowthLevel)).ToString();
        }
        
    }

    public void ShowSkill()
    {
        // Closes the panel on every path; only a StageUp whose config has a nonzero first
        // PreviewSkill entry also opens the preview.
        if (_curChangeType != CharacterChangedType.StageUp)
        {
            _openClose.ClosePanel();
            return;
        }

        Character charInfo = GameManager.Instance.MainPlayer.GetCharacterById(_curCharId);
        // The rank-up config is looked up for the character's current stage, which is the stage
        // just reached.
        int cfgId = CharacterRankupConfig.GetConfigId(_curCharId, charInfo.Stage);
        CharacterRankupConfig rankupCfg = ConfigManager.Instance.CharacterStage.GetConfigById(cfgId);
        // A first entry of 0 skips the preview and just closes.
        if (rankupCfg.PreviewSkill[0] == 0)
        {
            _openClose.ClosePanel();
            return;
        }

        CharacterPreviewInfo info = new CharacterPreviewInfo();
        info.charId = _curCharId;
        info.stage = charInfo.Stage;
        info.skillId = rankupCfg.PreviewSkill;
        // The preview is opened before this panel closes.
        UIManager.Instance.OpenPanel(PanelType.SkillPreviewPanel, false, info);
        _openClose.ClosePanel();
    }
}
