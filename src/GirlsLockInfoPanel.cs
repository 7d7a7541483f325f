/*
 * Shows what a not-yet-met girl would give and what it takes to meet her. Opening the panel,
 * changing the selected girl, or a Meet interaction for the selected girl all go through
 * UpdateLockGirlInfo, which draws nothing once that girl is met. ShowLockGirl fills the stat
 * labels, rebuilds the pooled assist skill icons and then evaluates the meet condition. That
 * evaluation sets the condition text, enables the meet button and toggles its effect. The meet
 * button asks GirlMgr to meet the selected girl. GirlMgr event subscriptions made in Awake are
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 女孩未解锁信息面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GirlsLockInfoPanel : MonoBehaviour
{
    public UIGrid lockGrid;

    /// <summary>
    /// 未解锁面板属性
    /// </summary>
    public UILabel lockAtk;
    public UILabel lockDefend;
    public UILabel lockHp;
    public UILabel lockSp;
    public UILabel lockMeetFactor;
    public UIButton lockMeetButton;

    public UIGrid assistGrid;
    public GirlsAssistIcon assistTemplet;
    /// <summary>
    /// Pool of assist icons, pre-filled in Init and grown by RefreshAssistStatus when a girl has
    /// more skills than pooled icons.
    /// </summary>
    private List<GirlsAssistIcon> _cacheAssist;//缓存总量
    private const int CACHE_ASSIST_COUNT = 2;

    public OneTimeEffect meetEffectBtn;

    /// <summary>
    /// NGUI colour markup that wraps a value in red to mark a condition that is not yet met.
    /// </summary>
    private const string RED_STRING = "[ff0000]{0}[-]";

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        // A missing binding is only logged, and only in debug builds, and Awake goes on with setup
        // regardless.
        if (lockGrid == null
            || lockAtk == null
            || lockDefend == null
            || lockHp == null
            || lockSp == null
            || lockMeetFactor == null
            || lockMeetButton == null
            || meetEffectBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GirlsUnLockInfoPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        var gameMgr = GameManager.Instance;
        var girlMgr = gameMgr.GirlMgr;
        girlMgr.OnInteractEvent += OnGirlInteract;
        girlMgr.OnMeetConditionChangeEvent += OnMeetStateChange;
        girlMgr.OnGirlSelectChangeEvent += this.OnGirlSelectChange;
        
        // 见面按钮（未解锁时）
        EventDelegate.Add(lockMeetButton.onClick, OnMeetClick);
        
        // Builds the icon pool once, after the handlers are hooked up.
        Init();
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        var gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            var girlMgr = gameMgr.GirlMgr;
            girlMgr.OnInteractEvent -= OnGirlInteract;
            girlMgr.OnMeetConditionChangeEvent -= OnMeetStateChange;
            girlMgr.OnGirlSelectChangeEvent -= this.OnGirlSelectChange;
        }
    }

    private void OnOpenStart(object param)
    {
        this.UpdateLockGirlInfo();
    }
    
    /// <summary>
    /// 女孩切换（未解锁时）
    /// </summary>
    private void OnGirlSelectChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        
        UpdateLockGirlInfo();
    }
    
    /// <summary>
    /// 女孩状态变化（未解锁时）
    /// </summary>
    private void OnGirlInteract(GirlMgr.InteractType interactType, int girlId)
    {
        var girlMgr = GameManager.Instance.GirlMgr;
        // A girlId of 0 counts as a change for any girl, so the panel refreshes whichever girl is
        // selected.
        if (!_openClosePanel.IsOpened
            || interactType != GirlMgr.InteractType.Meet
            || (girlId != 0 && girlMgr.SelectGirlId != girlId))
        {
            return;
        }

        UpdateLockGirlInfo();
    }

    private void UpdateLockGirlInfo()
    {
        var girlMgr = GameManager.Instance.GirlMgr;
        int girlId = girlMgr.SelectGirlId;
        // Met girls are left alone here.
        if (!girlMgr.IsMetGirl(girlId))
        {
            this.ShowLockGirl(girlId);
        }
    }

    private void Init()
    {
        // The template stays hidden and only serves as the source for cloned icons.
        assistTemplet.gameObject.SetActive(false);
        _cacheAssist = new List<GirlsAssistIcon>();
        for (int i = 0; i < CACHE_ASSIST_COUNT; i++)
        {
            GirlsAssistIcon icon = Instantiate(assistTemplet);
            // Pooled clones start hidden until a skill is assigned to them.
            icon.gameObject.SetActive(false);
            assistGrid.AddChild(icon.transform);
            _cacheAssist.Add(icon);
        }
    }

    /// <summary>
    /// 刷新显示未解锁女孩状态
    /// </summary>
    /// <param name="girlId">女孩Id</param>
    private void ShowLockGirl(int girlId)
    {
        GirlConfig girlConfig = GirlMgr.GetGirlConfig(girlId);
        if (girlConfig == null)
        {
            return;
        }

        // Stats are requested for one step past the config's MaxDating, for example 6 when
        // MaxDating is 5.
        var datingCount = girlConfig.MaxDating;
        CharacterAttributesMin attr = GameManager.Instance.BuffMgr.GetBuffAttributes(girlConfig.BuffId, datingCount + 1, 0);
        // Each stat label is shown only for a positive value and hidden otherwise, so a girl with
        // no defence bonus shows no defence line.
        if (attr.atk > 0)
        {
            lockAtk.text = LanUtil.GetLanStr(2606) + attr.atk;
            lockAtk.gameObject.SetActive(true);
        }
        else
        {
            lockAtk.gameObject.SetActive(false);
        }
        if (attr.def > 0)
        {
            lockDefend.text = LanUtil.GetLanStr(2607) + attr.def;
            lockDefend.gameObject.SetActive(true);
        }
        else
        {
            lockDefend.gameObject.SetActive(false);
        }
        if (attr.hp > 0)
        {
            lockHp.text = LanUtil.GetLanStr(2608) + attr.hp;
            lockHp.gameObject.SetActive(true);
        }
        else
        {
            lockHp.gameObject.SetActive(false);
        }
        if (attr.sta > 0)
        {
            lockSp.text = LanUtil.GetLanStr(2609) + attr.sta;
            lockSp.gameObject.SetActive(true);
        }
        else
        {
            lockSp.gameObject.SetActive(false);
        }
        // Repositioned after all visibility changes so the grid matches the labels now shown.
        lockGrid.Reposition();

        this.RefreshAssistStatus(girlId);

        // Runs last. It reads the selected girl from GirlMgr, not the girlId passed in.
        this.OnMeetStateChange();
    }

    /// <summary>
    /// 刷新女孩协战技状态
    /// </summary>
    private void RefreshAssistStatus(int girlId)
    {
        // All icons are hidden first, so icons left over from a girl with more skills do not stay
        // visible.
        for (int i = 0; i < _cacheAssist.Count; i++)
        {
            _cacheAssist[i].gameObject.SetActive(false);
        }

        GirlConfig girlConfig = GirlMgr.GetGirlConfig(girlId);
        // The config is not null-checked here because ShowLockGirl has already returned on a
        // missing config.
        for (int i = 0; i < girlConfig.Skill.Length; i++)
        {
            GirlsAssistIcon assistIcon;
            // Existing icons are reused by index. With a pool of 2 and 3 skills, the third icon is
            // cloned and kept, so the pool stays at 3.
            if (_cacheAssist.Count > i)
            {
                assistIcon = _cacheAssist[i];
                assistIcon.InitAssistIcon(girlConfig.Skill[i], false);
            }
            else
            {
                assistIcon = Instantiate(assistTemplet);
                assistIcon.InitAssistIcon(girlConfig.Skill[i], false);
                _cacheAssist.Add(assistIcon);
                assistGrid.AddChild(assistIcon.transform);
            }

            // Scale and position are reset so a reused or newly parented icon sits correctly
            // before the grid lays it out.
            assistIcon.transform.localScale = Vector3.one;
            assistIcon.transform.localPosition = Vector3.zero;
            assistIcon.gameObject.SetActive(true);
            assistIcon.gameObject.name = i.ToString();
        }
        assistGrid.Reposition();
    }

    private void OnMeetStateChange()
    {
        // Also reached from ShowLockGirl, so a closed panel never updates the condition UI.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        var gameMgr = GameManager.Instance;
        var girlMgr = gameMgr.GirlMgr;
        GirlConfig girlConfig = GirlMgr.GetGirlConfig(girlMgr.SelectGirlId);
        AcquireCondition condition = girlConfig.Condition;
        GirlMgr.GirlMeetType meetType = (GirlMgr.GirlMeetType)condition.type;

        // An out-of-range type leaves the previous text and button state untouched, because the
        // status list is indexed by this type.
        if (meetType >= GirlMgr.GirlMeetType.MAX)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Invalid girl meet type: {0}", meetType));
            return;
        }

        List<GirlMgr.GirlMeetStatus> meetStatusList = girlMgr.GirlMeetStatusList;
        // Each meet type has its own entry in the status list, giving the current progress value
        // and the format string.
        GirlMgr.GirlMeetStatus meetStatus = meetStatusList[(int)meetType];
        int targetValue = condition.count;
        int value = meetStatus.value;
        string meetFactor;
        bool canMeet = false;
        if (meetType == GirlMgr.GirlMeetType.Character)
        {
            // For a character condition the target is a character id, and progress is shown as 1
            // or 0 depending on whether it is unlocked.
            canMeet = gameMgr.MainPlayer.IsCharacterUnlocked(targetValue);
            value = canMeet ? 1 : 0;
            CharacterConfig character = Singleton<ConfigManager>.Instance.Character.GetConfigById(targetValue);
            string characterName = LanUtil.GetLanStr(character.Name);
            string valueText = canMeet ? value.ToString() : string.Format(RED_STRING, value);
            meetFactor = string.Format(meetStatus.desc, characterName, valueText);
        }
        else if (meetType == GirlMgr.GirlMeetType.ArenaRank)
        {
            // Met only when the value is positive and no greater than the target. With target 100,
            // value 50 qualifies and 150 does not, and a value of 0 never qualifies.
            canMeet = targetValue < value || value <= 0 ? false : true;
            string str = canMeet ? targetValue.ToString() : string.Format(RED_STRING, targetValue);
            meetFactor = string.Format(meetStatus.desc, str);
        }
        else if (meetType == GirlMgr.GirlMeetType.Level)
        {
            LevelDifficulty ld = LevelDifficultyConfigs.GetLevelDifficulty(targetValue);
            int lastPassMission = gameMgr.Mission.GetLastLevelDifficultId(ld);
            // Met when the last cleared id for that difficulty has reached the target id.
            canMeet = lastPassMission >= targetValue;
            value = canMeet ? 1 : 0;
            ConfigManager configMgr = Singleton<ConfigManager>.Instance;
            LevelConfig levelCfg = configMgr.Level.GetConfigById(LevelDifficultyConfigs.GetLevelId(targetValue));
            // With no level config the method returns early and keeps the old text and button
            // state.
            if (levelCfg == null) return;
            string levelName = LanUtil.GetLanStr(levelCfg.LevelName);
            string ldString = LevelDifficultyConfigs.GetLevelDifficultyStr(ld);
            string str = canMeet ? value.ToString() : string.Format(RED_STRING, value);
            // Two numbers are taken from the target: target / 1000 and (target / 10) % 100. For
            // example, 1023 gives 1 and 2.
            meetFactor = string.Format(meetStatus.desc, targetValue / 1000, (targetValue / 10) % 100, levelName, ldString, str);
        }
        else
        {
            // Any other type is met when progress reaches the target. Progress is capped at the
            // target for display, so target 7 and value 9 shows 7 of 7.
            canMeet = targetValue <= value ? true : false;
            if (canMeet)
            {
                value = targetValue;
            }
            else if (meetType == GirlMgr.GirlMeetType.ContinuousLogin &&
                !canMeet)
            {
                // For continuous login the unmet progress shown comes from GirlMgr's own counter,
                // not from the status entry.
                value = girlMgr.ContinuousLoginCount;
            }

            string str = canMeet ? value.ToString() : string.Format(RED_STRING, value);
            meetFactor = string.Format(meetStatus.desc, str, targetValue);
        }

        this.lockMeetFactor.text = meetFactor;
        // The button and its effect both follow canMeet: the effect plays only while meeting is
        // possible and is stopped otherwise.
        this.lockMeetButton.isEnabled = canMeet;

        if(meetEffectBtn != null)
        {
            meetEffectBtn.gameObject.SetActive(canMeet);
            if (canMeet)
            {
                meetEffectBtn.PlayEffect();
            }
            else
            {
                meetEffectBtn.StopEffect();
            }
        }
    }

    private void OnMeetClick()
    {
        var girlMgr = GameManager.Instance.GirlMgr;
        girlMgr.MeetGirl(girlMgr.SelectGirlId);
    }
}
