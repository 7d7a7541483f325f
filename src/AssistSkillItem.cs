/*
 * Fills one card of the assist-skill list from an AssistSkill. SetAssistSkill picks the config for
 * the skill's current level, or level 1 while locked, and sets the icon, name, description,
 * next-level text and lock and used markers. It then hands either the current or the next config
 * to UpdateCondition, which draws the required-girl heads. Head widgets are pooled in _headList,
 * seeded in Awake from the grid's children and grown by cloning tempHead. The button and preview
 * handlers read _skill and _curConfig, so they depend on SetAssistSkill having run first.
 */
using UnityEngine;

public class AssistSkillItem : MonoBehaviour
{
    public UILabel labSkillName;
    public UISprite imgLock;
    public UISprite imgSkillIcon;
    public UILabel labCurLvDesc;
    public UILabel labNextLvDesc;
    public UILabel labUnlockCondition;
    public UIGrid gridHead;
    public GirlActiveState tempHead;
    public UIButton btnUseSkill;
    public UILabel activeTag;
    public UISprite imgUsed;
    public UISprite imgIsMaxLevel;
    public UIButton nextPreview;

    private AssistSkill _skill;

    private System.Collections.Generic.List<GirlActiveState> _headList;

    private AssistSkillConfig _curConfig;

    private void Awake()
    {
        // Seeds the head pool with the GirlActiveState components already under the grid, so
        // UpdateCondition clones tempHead only when a config needs more heads than these.
        _headList = new System.Collections.Generic.List<GirlActiveState>(gridHead.GetComponentsInChildren<GirlActiveState>());
        EventDelegate.Add(btnUseSkill.onClick, OnEnableAssistSkill);
    }

    public void SetAssistSkill(AssistSkill skill)
    {
        _skill = skill;

        var hasUnlocked = true;
        var level = skill.Level;
        // Level 0 is treated as not unlocked: the card shows the level-1 config greyed out, with
        // the lock icon and a disabled button.
        if (level == 0)
        {
            level = 1;
            hasUnlocked = false;
        }

        imgLock.gameObject.SetActive(!hasUnlocked);
        // The button is usable only for an unlocked skill that is not already in use.
        btnUseSkill.isEnabled = hasUnlocked && !skill.IsUsed;
        imgUsed.gameObject.SetActive(skill.IsUsed);
        imgSkillIcon.CustomMaterial = hasUnlocked ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
        activeTag.text = LanUtil.GetLanStr(hasUnlocked ? 2628 : 2629);

        // Config ids for consecutive levels of one skill are treated as consecutive integers; the
        // next-level lookup below adds one to this id.
        int id = AssistSkillConfig.GetConfigId(skill.Index, level);
        ResourceConfig rsConfig;
        var resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.AssistSkill, id, out rsConfig);
        if (resource != null)
        {
            imgSkillIcon.atlas = rsConfig.IconAtlas;
            imgSkillIcon.spriteName = resource.iconSprite;
        }

        _curConfig = Singleton<ConfigManager>.Instance.AssistSkill.GetConfigById(id);
        SkillConfig skillConfig = Singleton<ConfigManager>.Instance.Skill.GetConfigById(_curConfig.SkillId);

        labSkillName.text = LanUtil.GetLanStr(skillConfig.Name);
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        labCurLvDesc.text = sb.Append(LanUtil.GetLanStr(skillConfig.Desc)).ToString();

        // ++id moves to the next level's id, and a null result is treated as there being no
        // further level.
        var nextConfig = Singleton<ConfigManager>.Instance.AssistSkill.FindConfigById(++id);
        // The next-level line and its preview button appear only for an unlocked skill that has a
        // further level; a locked skill shows just its level-1 description.
        if (hasUnlocked && nextConfig != null)
        {
            skillConfig = Singleton<ConfigManager>.Instance.Skill.GetConfigById(nextConfig.SkillId);
            sb.Clear();
            // The prefix text, level + 1 and the next description are joined with no separators;
            // for example, level 2 yields the prefix, then "3", then the description.
            labNextLvDesc.text = sb.Append(LanUtil.GetLanStr(30)).Append(level + 1).Append(LanUtil.GetLanStr(skillConfig.Desc)).ToString();
            labNextLvDesc.gameObject.SetActive(true);
            nextPreview.gameObject.SetActive(true);
        }
        else
        {
            labNextLvDesc.gameObject.SetActive(false);
            nextPreview.gameObject.SetActive(false);
        }

        // A locked skill shows the girls needed for level 1. An unlocked one shows those needed
        // for the next level, or passes null at max level, which UpdateCondition turns into the
        // max-level marker.
        if (!hasUnlocked)
        {
            UpdateCondition(_curConfig);
        }
        else
        {
            UpdateCondition(nextConfig);
        }
    }

    /// <summary>
    /// Shows one head per id in config.NeedGirl, marked active when that girl is in the met list,
    /// then hides surplus pooled heads. A null config switches to the max-level marker and falls
    /// back to _curConfig's list, so _curConfig must already be set.
    /// </summary>
    private void UpdateCondition(AssistSkillConfig config)
    {
        var index = 0;
        var count = 0;
        int[] needGirls;
        if (config != null)
        {
            needGirls = config.NeedGirl;
            labUnlockCondition.gameObject.SetActive(true);
            imgIsMaxLevel.gameObject.SetActive(false);
        }
        else
        {
            labUnlockCondition.gameObject.SetActive(false);
            imgIsMaxLevel.gameObject.SetActive(true);
            needGirls = _curConfig.NeedGirl;
        }

        GirlActiveState state;
        var metList = Singleton<GameManager>.Instance.GirlMgr.MetGirlIdList;
        count = needGirls.Length;
        // index carries over into the hide loop below: it ends at needGirls.Length, so hiding
        // starts at the first unused head.
        for (; index < count; index++)
        {
            if (index < _headList.Count)
            {
                state = _headList[index];
            }
            else
            {
                // The clone takes the template's parent and scale so the grid lays it out like the
                // existing heads.
                state = Instantiate(tempHead, tempHead.transform.position, tempHead.transform.rotation) as GirlActiveState;
                state.transform.parent = tempHead.transform.parent;
                state.transform.localScale = tempHead.transform.localScale;
                _headList.Add(state);
            }

            int girlId = needGirls[index];
            bool isActive = metList.Contains(girlId);

            state.SetHead(girlId, isActive);
            state.gameObject.SetActive(true);
        }
        // The text always uses _skill.Level + 1, whichever config was passed: a Level 0 skill
        // reads 1 and a Level 2 skill reads 3.
        labUnlockCondition.text = string.Format(LanUtil.GetLanStr(2623), _skill.Level + 1);

        count = _headList.Count;
        // Hides heads left over from a skill that needed more girls; for example, 5 pooled heads
        // with 3 needed hides indices 3 and 4.
        for (; index < count; index++)
        {
            state = _headList[index];
            state.gameObject.SetActive(false);
        }
        // Re-lays out the grid after heads were shown, hidden or added.
        gridHead.Reposition();
    }

    private void OnEnableAssistSkill()
    {
        Singleton<GameManager>.Instance.Assist.EnableAssistSkill(_skill.Id);
    }

    /// <summary>
    /// Previews the skill of the level currently shown, which is level 1 for a locked skill; does
    /// nothing before SetAssistSkill has run.
    /// </summary>
    public void OnPreview()
    {
        if (_curConfig == null)
        {
            return;
        }

        Preview(_curConfig.SkillId);
    }

    /// <summary>
    /// Builds preview info for the currently fighting character at its stage with just this one
    /// skill, and opens the preview panel with it.
    /// </summary>
    private void Preview(int skillId)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        MissionMgr misMgr = gm.Mission;
        CharacterPreviewInfo preInfo = new CharacterPreviewInfo();
        preInfo.charId = misMgr.FightingCharacter;
        Character character = gm.MainPlayer.GetCharacterById(misMgr.FightingCharacter);
        preInfo.stage = character.Stage;

        preInfo.skillId = new int[] { skillId };

        Singleton<UIManager>.Instance.OpenPanel(PanelType.SkillPreviewPanel, false, preInfo);
    }

    public void OnPreviewNextLevel()
    {
        if (_curConfig == null)
        {
            return;
        }
        // Uses the same id + 1 next-level rule as SetAssistSkill.
        int id = _curConfig.Id + 1;
        var nextConfig = Singleton<ConfigManager>.Instance.AssistSkill.FindConfigById(id);
        if (nextConfig == null)
        {
            return;
        }

        Preview(nextConfig.SkillId);
    }
}
