/*
 * Shows one resonance's current effect, the next level's effect and the cost of reaching it, with
 * an upgrade button. UpdateSoulResonance renders from the resonance passed in and keeps it. The
 * upgrade button sends ReqUpgradeSoulResonance for its skill id, and SoulResonanceMgr's upgrade
 * event re-renders the kept resonance while the panel is open. Level configs are looked up by an
 * id built from the skill id and the level.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SoulResonanceUpInfoPanel : MonoBehaviour
{
    public SoulResonanceIco curSoulResonceIco;
    public UILabel curEffectDesc;
    public GameObject activateObj;
    public GameObject noActivateObj;

    public List<SoulResonanceUpNeedItem> costItems;
    public UILabel costGoldLab;
    public UILabel nextLevelLab;
    public UILabel nextDesc;

    public GameObject nextBreakTagObject;
    public GameObject nextLevelObject;
    public GameObject maxLevelObject;
    public GameObject costItemsObject;

    public UIButton upgradeBtn;

    private OpenClosePanel _openClose;
    /// <summary>
    /// Set by UpdateSoulResonance. The button and the upgrade handler both read it, so that method
    /// must run before either of them.
    /// </summary>
    private SoulResonance _soulResonance;
    // Use this for initialization
    void Awake()
    {
        if (curSoulResonceIco == null || curEffectDesc == null || activateObj == null || noActivateObj == null
            ||costGoldLab == null || nextDesc == null || nextLevelLab == null || nextLevelObject == null || maxLevelObject == null
            ||costItemsObject == null || upgradeBtn == null || nextBreakTagObject == null )
        {
            if (Global.DEBUG) Debug.LogWarning("SoulResonanceSkillInfo bind error");
            return;
        }

        EventDelegate.Add(upgradeBtn.onClick, new EventDelegate.Callback(OnUpgradeSoulResonanceSkill));

        _openClose = GetComponent<OpenClosePanel>();

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SoulResonanceMgr.OnSoulResonanceUpgradeEvent += OnSoulResonanceUpgrade;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.SoulResonanceMgr.OnSoulResonanceUpgradeEvent -= OnSoulResonanceUpgrade;
        }
    }

    public void UpdateSoulResonance(SoulResonance soulResonance)
    {
        _soulResonance = soulResonance;
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        curSoulResonceIco.UpdateSoulResonance(_soulResonance);
        // Level 0 counts as not activated: the activated block is hidden and the current effect
        // text is not set.
        if (soulResonance.Level == 0)
        {
            activateObj.SetActive(false);
            noActivateObj.SetActive(true);
        }
        else
        {
            activateObj.SetActive(true);
            noActivateObj.SetActive(false);
            curEffectDesc.text = SoulResonanceMgr.GetSoulResonanceDesc(soulResonance.SkillId, soulResonance.Level);
        }

        SoulResonanceLevelConfig nextConfig = configMgr.SoulResonanceLevelConfig.GetConfigById(SoulResonanceLevelConfigs.GetSoulResonanceLevelId(_soulResonance.SkillId, _soulResonance.Level + 1));
        // A missing config for Level + 1 marks the max level. For a level 3 resonance, the lookup
        // uses the id for level 4, and null there hides the next-level, cost and upgrade parts.
        bool maxLevel = nextConfig == null;
        if (maxLevel)
        {
            maxLevelObject.SetActive(true);
            nextLevelObject.SetActive(false);
            costItemsObject.SetActive(false);
            nextBreakTagObject.SetActive(false);
            upgradeBtn.gameObject.SetActive(false);
        }
        else
        {
            maxLevelObject.SetActive(false);
            nextLevelObject.SetActive(true);
            costItemsObject.SetActive(true);
            upgradeBtn.gameObject.SetActive(true);
            // The enabled state comes from CanUpgradeSoulResonace, separately from the gold and
            // item colours set below.
            upgradeBtn.isEnabled = Singleton<GameManager>.Instance.SoulResonanceMgr.CanUpgradeSoulResonace(_soulResonance);
            nextLevelLab.text = string.Format(LanUtil.GetLanStr(102001), (_soulResonance.Level + 1));
            nextDesc.text = SoulResonanceMgr.GetSoulResonanceDesc(_soulResonance.SkillId, _soulResonance.Level + 1);
            nextBreakTagObject.SetActive(nextConfig.PromptLevel == 1);

            // The cost shown is read from the current level's config, not the next one. If that
            // config is missing, the cost label and item slots keep their old content.
            int curLevelId = SoulResonanceLevelConfigs.GetSoulResonanceLevelId(_soulResonance.SkillId, _soulResonance.Level);
            SoulResonanceLevelConfig curConfig = configMgr.SoulResonanceLevelConfig.GetConfigById(curLevelId);
            if (curConfig != null)
            {
                costGoldLab.text = string.Format(LanUtil.GetLanStr(2004), curConfig.Cost);
                // Gold of 500 against a Cost of 500 still counts as enough, since the test is >=.
                costGoldLab.color = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold >= curConfig.Cost ? Global.UNLOCKED_COLOR : Global.LOCKED_COLOR;

                for (int i = 0; i < costItems.Count; ++i)
                {
                    // Example: 4 slots and 2 BreachItem entries fill slots 0 and 1 and hide slots
                    // 2 and 3; entries beyond the slot count are not shown.
                    if (i < curConfig.BreachItem.Length)
                    {
                        costItems[i].UpdateItem(curConfig.BreachItem[i]);
                        costItems[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        costItems[i].gameObject.SetActive(false);
                    }
                }
            }          
        }
    }

    void OnUpgradeSoulResonanceSkill()
    {
        Singleton<GameManager>.Instance.SoulResonanceMgr.ReqUpgradeSoulResonance(_soulResonance.SkillId);
    }

    void OnSoulResonanceUpgrade(int soulResonanceId)
    {
        // Any upgrade event re-renders, whatever its id, as long as the panel is open.
        if (_openClose.IsOpened)
        {
            UpdateSoulResonance(_soulResonance);
        }
    }
}
