/*
 * Fills one row of the rank-up stage list: stage label, growth ratio, the stage's skill icons and
 * the arrow on the current stage. UpdateStageInfo records the character, the stage and whether its
 * skills may be previewed, and PreviewSkill reads these when a skill icon is clicked. A preview
 * opens SkillPreviewPanel only for stages up to one past the current stage, for skills whose
 * CanPreview is 1, and for stages not above MAX_BREACH_STAGE.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 角色突破界面——阶段信息
/// </summary>
public class StageItemInfo : MonoBehaviour
{
    public UILabel labStage;
    public UILabel labGrowth;
    public UIButton[] btnSkillIcons;
    public GameObject arrowNoticeObj;

    public const int MAX_BREACH_STAGE = 16;            // 最大突破次数

    public enum PreviewType
    {
        CanPreview = 1,
        CanNotPreview = 2,
    }

    private int _charId;
    private int _stage;
    private bool _isStageSkillShow;

    private void Awake()
    {
        // Every icon shares PreviewSkill; the clicked one is identified through UIButton.current.
        for (int index = 0, max = btnSkillIcons.Length; index < max; index++)
        {
            EventDelegate.Add(btnSkillIcons[index].onClick, PreviewSkill);
        }
    }

    /// <summary>
    /// 更新突破阶段信息
    /// </summary>
    /// <param name="charId"></param>
    /// <param name="stage"></param>
    /// <param name="curStage"></param>
    /// <param name="isMaxStage"></param>
    public void UpdateStageInfo(int charId, int stage, int curStage, bool isMaxStage, int growthLevel)
    {
        _charId = charId;
        _stage = stage;
        // Stages up to one past the current count as previewable: with curStage 3, stages 0 to 4
        // pass and stage 5 fails.
        _isStageSkillShow = curStage + 1 >= stage;
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        labStage.text = string.Format(LanUtil.GetLanStr(2404), stage);
        // The shared Global.defaultStringBuilder is cleared first so earlier contents don't end up
        // in this label.
        StringBuilder strBuilder = Global.defaultStringBuilder;
        strBuilder.Clear();
        float growthRatio = Character.GetGrowthRatio(stage, growthLevel);
        strBuilder.AppendFormat(LanUtil.GetLanStr(16), growthRatio);
        labGrowth.text = strBuilder.ToString();

        // 控制技能显示
        int id = CharacterRankupConfig.GetConfigId(charId, stage);
        CharacterRankupConfig curConfig = configManager.CharacterStage.GetConfigById(id);

        int skillLen = curConfig.SkillList.Length;
        int iconLen = btnSkillIcons.Length;
        // With fewer icons than skills only a warning is logged, and the skills past the icon
        // count are not shown.
        if (iconLen < skillLen)
        {
            if (Global.DEBUG) { Debug.LogWarning("Skill item count is less than skill count!"); }
        }

        SkillConfigs skillConfig = configManager.Skill;
        for (int index = 0; index < iconLen; index++)
        {
            UIButton icon = btnSkillIcons[index];
            // Icons past the stage's skill count get null and are hidden.
            SkillConfig curSkill = index < skillLen ? skillConfig.GetConfigById(curConfig.SkillList[index]) : null;
            if (curSkill != null)
            {
                icon.gameObject.SetActive(true);
                PreviewType canPreview = (curSkill.CanPreview == 1 && _isStageSkillShow) ? PreviewType.CanPreview : PreviewType.CanNotPreview;
                if (stage > MAX_BREACH_STAGE)
                {
                    canPreview = PreviewType.CanNotPreview;
                }

                ResourceConfig resConfig = null;
                ResourceConfig.Resource resCfg = ResourceConfig.GetResource(ResourceConfig.ResourceType.SkillIco, curSkill.SkillId, out resConfig);
                // When no icon resource is found, the button keeps whatever sprites it had before.
                if (resCfg != null)
                {
                    icon.normalSprite = resCfg.iconSprite;
                    icon.hoverSprite = resCfg.iconSprite;
                    icon.pressedSprite = resCfg.iconSprite;
                    icon.disabledSprite = resCfg.iconSprite;
                }
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
        }

        // The arrow marks only the current stage, and is hidden once the max stage is reached.
        arrowNoticeObj.SetActive(stage == curStage && !isMaxStage);
    }

    /// <summary>
    /// 技能预览
    /// </summary>
    private void PreviewSkill()
    {
        // The stage check comes first; the per-skill CanPreview flag and the MAX_BREACH_STAGE
        // limit used in UpdateStageInfo are checked once the skill is known.
        if (!_isStageSkillShow)
        {
            return;
        }

        // UIButton.current is the button whose onClick is being handled; its position in
        // btnSkillIcons gives the skill's index in the stage's SkillList.
        UIButton clickBtn = UIButton.current;
        for (int index = 0,max = btnSkillIcons.Length; index < max; index++)
        {
            if (clickBtn == btnSkillIcons[index])
            {
                ConfigManager configManager = Singleton<ConfigManager>.Instance;
                int id = CharacterRankupConfig.GetConfigId(_charId, _stage);
                CharacterRankupConfig curConfig = configManager.CharacterStage.GetConfigById(id);
                SkillConfig curSkill = configManager.Skill.GetConfigById(curConfig.SkillList[index]);
                if (curSkill.CanPreview != 1 || _stage > MAX_BREACH_STAGE)
                {
                    break;
                }
                // The preview panel receives this row's character and stage, with the one clicked
                // skill wrapped in a single-element array.
                CharacterPreviewInfo param = new CharacterPreviewInfo() { charId = _charId, stage = _stage, skillId = new int[] { curSkill.SkillId } };
                Singleton<UIManager>.Instance.OpenPanel(PanelType.SkillPreviewPanel, false, param);
                break;
            }
        }
    }
}
