/*
 * Shows one story level at a given difficulty: name, recommended power, cost, star conditions and
 * the earned stars, the reward items, and whether a reward multiplier applies. Reward icons come
 * from a pool that starts with the icons already under rewardGrid; the first of them is the
 * template that is cloned when a level lists more rewards than the pool holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryLevelInfo : MonoBehaviour
{
    public UILabel levelNameLab;
    public List<UISprite> starsList;
    public UILabel[] starDesLabels;

    public UIGrid rewardGrid;
    public UILabel spCostLabel;
    public UILabel commonRewardLabel;
    public UILabel firstRewardLabel;

    public UILabel recommendFightAbilityLab;


    public GameObject multiplyRewardObj;
    public UILabel multiplyRewardLab;

    /// <summary>
    /// Grows but never shrinks; icons beyond the current reward count are hidden, not removed.
    /// </summary>
    private List<ItemIconInfo> _rewardIcons;
    private ItemIconInfo _templateIcon;

    #region UnityEvents
    private void Awake()
    {
        if (starsList == null || rewardGrid == null || spCostLabel == null
            || commonRewardLabel == null || firstRewardLabel == null
            || starDesLabels == null
            || multiplyRewardObj == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("StoryLevelInfo bind error");
            }
            return;
        }

        _rewardIcons = new List<ItemIconInfo>();
        rewardGrid.GetComponentsInChildren<ItemIconInfo>(_rewardIcons);
        // The grid needs at least one child icon, since the first one found becomes the clone
        // template.
        _templateIcon = _rewardIcons[0];
    }
    #endregion

    public void UpdateStroyLevelInfo(int levelId, LevelDifficulty difficulty)
    {
        // Every star starts grey with no gradient and is lit below only when earned; starDesLabels
        // must be at least as long as starsList.
        for(int i = 0; i < starsList.Count; ++i)
        {
            starsList[i].CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
            starDesLabels[i].applyGradient = false;
        }

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        LevelConfig levelConfig = Singleton<ConfigManager>.Instance.Level.GetConfigById(levelId);
        LevelDifficultyConfig lvDifficultyConfig = configMgr.LevelDifficulty.GetLevelDifficutyConfig(levelId, (int)difficulty);

        levelNameLab.text = LanUtil.GetLanStr(levelConfig.LevelName); ;
        recommendFightAbilityLab.text = string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_3838), lvDifficultyConfig.RecommendFightAbility);
        spCostLabel.text = string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_3805), lvDifficultyConfig.Cost);

        MissionMgr missionMgr = GameManager.Instance.Mission;

        // A newly unlocked level shows its first-clear rewards, with counts; otherwise its regular
        // rewards, as icons without counts.
        bool isNewOpen = missionMgr.GetLevelState(levelId, difficulty) == LevelState.NewUnLocked;
        commonRewardLabel.gameObject.SetActive(!isNewOpen);
        firstRewardLabel.gameObject.SetActive(isNewOpen);

        int idx;
        int maxNum = isNewOpen ? lvDifficultyConfig.FirstRevealItem.Length : lvDifficultyConfig.RevealItem.Length;
        ItemIconInfo icon = null;
        for (idx = 0; idx < maxNum; ++idx)
        {
            if (idx < _rewardIcons.Count)
                icon = _rewardIcons[idx];
            else
            {
                Transform iconTransform = _templateIcon.transform;
                // Example: 5 rewards with 3 pooled icons clone the template twice; a later level
                // with 2 rewards hides icons 2 to 4.
                icon = GameObject.Instantiate(_templateIcon, iconTransform.position, iconTransform.rotation) as ItemIconInfo;

                icon.transform.parent = iconTransform.parent;
                // Setting the parent keeps the world transform, so the template's local scale is
                // copied back on.
                icon.transform.localScale = iconTransform.localScale;
                _rewardIcons.Add(icon);
            }

            if (isNewOpen)
            {
                icon.IconType = ItemIconType.HasNum;
                icon.SetItem(lvDifficultyConfig.FirstRevealItem[idx].id, lvDifficultyConfig.FirstRevealItem[idx].count);
            }
            else
            {
                icon.IconType = ItemIconType.Simple;
                icon.SetItem(lvDifficultyConfig.RevealItem[idx], 0);
            }
            
            icon.gameObject.SetActive(true);
            // Each active icon and each hidden one is renamed to its index in the pool.
            icon.gameObject.name = "" + idx;
        }

        maxNum = _rewardIcons.Count;
        for(; idx < maxNum; ++idx)
        {
            _rewardIcons[idx].gameObject.SetActive(false);
            _rewardIcons[idx].gameObject.name = "" + idx;
        }

        // The grid is repositioned after activation changes so the visible icons are laid out
        // again.
        rewardGrid.Reposition();

        CharacterConfig chara = configMgr.Character.GetConfigById(levelConfig.AssistCharacter);

        EvaluateCondition[] literalVal = lvDifficultyConfig.EvaluateStar;
        int[] starDescLanId = configMgr.LevelSetting.GetConfigById(1).StarString;
        int lanId = 0;
        for (idx = 0; idx < literalVal.Length; ++idx)
        {
            // Condition types count from 1, so type 1 takes the first entry of StarString.
            lanId = starDescLanId[literalVal[idx].type - 1];
            starDesLabels[idx].text = string.Format(LanUtil.GetLanStr(lanId), literalVal[idx].count);
        }

        ClearanceInfo clearanceInfo = missionMgr.GetLevelClearInfo(levelId, difficulty);
        if (clearanceInfo != null)
        {
            List<int> starIndexs = clearanceInfo.GetEvaluateStars();
            int maxCount = literalVal.Length;
            int curIndex = 0;
            for(idx = 0; idx < starIndexs.Count; ++idx)
            {
                curIndex = starIndexs[idx];
                // Earned star indexes at or past the condition count are skipped: with 3
                // conditions and earned {0, 2}, stars 0 and 2 are lit.
                if (curIndex >= maxCount)
                    continue;
                starsList[curIndex].CustomMaterial = null;
                starDesLabels[curIndex].applyGradient = true;
            }
        }

        // The multiplier display shows only on a level that is not newly unlocked and whose
        // RewardMulitply differs from 1.
        if (isNewOpen || missionMgr.RewardMulitply == 1)
        {
            multiplyRewardObj.gameObject.SetActive(false);
        }
        else
        {
            multiplyRewardObj.gameObject.SetActive(true);
        }
    }

}
