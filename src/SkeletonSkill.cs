/*
 * Shows one skeleton skill in a panel. Opening the panel with a skill id fills the name,
 * description and icon, then shows either a use button or an activation-condition text.
 * SoulSkeletonMgr's SkillStateChangeEvent re-runs the state part while the panel is open. Clicking
 * use sends OnUseingSkillCommand and closes the panel. Both subscriptions made in Awake are
 * removed in OnDestroy.
 */
using UnityEngine;

public class SkeletonSkill : MonoBehaviour
{
    public UISprite icon;
    public UILabel skillName;
    public UILabel skillIntrol;
    public UIButton useBtn;
    public UILabel useLabel;
    public UILabel activeCondition;

    private OpenClosePanel _openPanel;
    private int _skillId;

    void Awake()
    {
        _openPanel = GetComponent<OpenClosePanel>();
        _openPanel.OnOpenStartEvent += OnOpenStart;
        Singleton<GameManager>.Instance.SoulSkeletonMgr.SkillStateChangeEvent += OnSkillStateChange;

        EventDelegate.Add(useBtn.onClick, new EventDelegate.Callback(OnSKillClick));
    }

	void OnDestroy()
	{
		if (_openPanel != null)
		{
			_openPanel.OnOpenStartEvent -= OnOpenStart;
		}
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if(gameMgr != null)
        {
            gameMgr.SoulSkeletonMgr.SkillStateChangeEvent -= OnSkillStateChange;
        }
	}

    void OnOpenStart(object param)
    {
        // The open parameter must be a boxed int skill id; any other type throws on the cast.
        initValue((int)param);
    }

    void OnSkillStateChange()
    {
        // Closed panels skip the refresh; initValue redraws the state on the next open.
        if (!_openPanel.IsOpened) return;
        UpdateSkillState();
    }

    public void initValue(int skillId)
    {
        // Stored for UpdateSkillState and the use button, which both read it later.
        _skillId = skillId;
        SpiritSkeletonSkillsConfig spiritSkeletonSkillConfig = SoulSkeletonMgr.GetSpiritSkeletonSkillsConfig(_skillId);
        skillName.text = LanUtil.GetLanStr(spiritSkeletonSkillConfig.Sskillname);
        skillIntrol.text = LanUtil.GetLanStr(spiritSkeletonSkillConfig.SkillDisc);

        ResourceConfig atlasConfig = null;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.SoulSkill, spiritSkeletonSkillConfig.Icon, out atlasConfig);
        icon.spriteName = res.iconSprite;

        UpdateSkillState();
    }

    void UpdateSkillState()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        var mgr = gameMgr.SoulSkeletonMgr;
        bool active = mgr.IsSkillActive(_skillId);
        if (active)
        {
            useBtn.gameObject.SetActive(true);
            activeCondition.gameObject.SetActive(false);
            // When IsSkillEnable is true, the label uses text 101081 and the button is disabled;
            // otherwise it uses text 2628 and the button stays clickable.
            bool skillUsed = mgr.IsSkillEnable(_skillId);
            useLabel.text = skillUsed ? LanUtil.GetLanStr(101081) : LanUtil.GetLanStr(2628);
            useBtn.isEnabled = !skillUsed;
        }
        else
        {
            

            useBtn.gameObject.SetActive(false);
            activeCondition.gameObject.SetActive(true);
            SpiritSkeletonSkillsConfig config = SoulSkeletonMgr.GetSpiritSkeletonSkillsConfig(_skillId);
            // Star and stage both come from the config's Condition value and fill the condition
            // text in every branch below.
            int star = SoulSkeletonMgr.GetSkeletonStarNum(config.Condition);
            int stage = SoulSkeletonMgr.GetStage(config.Condition);
            // Type 1 skills pick a text from two checks: whether the current skeleton id has
            // reached Condition, and whether a normal month card is held. Other types always use
            // text 101510.
            if (config.Type == 1)
            {
                bool isPlayMonthCard = gameMgr.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Normal);

                bool isReachSkeletonCond = mgr.SkeletonInfo.id >= config.Condition;

                if (!isReachSkeletonCond && !isPlayMonthCard)
                {
                    activeCondition.text = string.Format(LanUtil.GetLanStr(101567), stage, star);
                }
                else if (isReachSkeletonCond && !isPlayMonthCard)
                {
                    activeCondition.text = string.Format(LanUtil.GetLanStr(101566), stage, star);
                }
                else if (!isReachSkeletonCond && isPlayMonthCard)
                {
                    activeCondition.text = string.Format(LanUtil.GetLanStr(101565), stage, star);
                }
            }
            else
            {
                activeCondition.text = string.Format(LanUtil.GetLanStr(101510), stage, star);
            }
        }
    }

    void OnSKillClick()
    {
        SoulSkeletonMgr curMgr = Singleton<GameManager>.Instance.SoulSkeletonMgr;

        curMgr.OnUseingSkillCommand(_skillId);

        _openPanel.ClosePanel();
    }

}
