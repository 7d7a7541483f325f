/*
 * One drop-source link in the item tips. UpdateDropBtn stores the target and builds its title and
 * description according to its type (level, lottery or other system) and whether it is unlocked.
 * SetDropDescription then colors the button, desaturates locked badges and shows the recommend or
 * high-probability badge from param3. Clicks raise OnLinkClick with the stored target.
 */
using UnityEngine;

public class TipsLinkItem : MonoBehaviour
{
    public delegate void OnClick(TargetSystem target);
    public event OnClick OnLinkClick;
    public UIButton btnLink;
    public UILabel labSystemName;
    public UILabel labLinkDes;
	public UISprite recommendImg;
	public UISprite highProbabilityImg;

    /// <summary>
    /// Read by the click handler and by SetDropDescription, so UpdateDropBtn sets it before any
    /// description is built.
    /// </summary>
    private TargetSystem _targetSystem;
    public void Start()
    {
        if (btnLink == null || labSystemName == null || labLinkDes == null || recommendImg == null || highProbabilityImg == null)
        {
            if (Global.DEBUG) Debug.LogError("TipsLinkItem component not bind");
        }
        EventDelegate.Add(btnLink.onClick, OnClickLinkBtn);
    }

    void OnClickLinkBtn()
    {
        if (OnLinkClick != null)
        {
            OnLinkClick(_targetSystem);
        }
    }

    public void UpdateDropBtn(TargetSystem system)
    {
        _targetSystem = system;
        SystemType sysType = (SystemType)system.systemType;
        if(sysType == SystemType.Levels)
        {
            SetLevelDropLink(system);
        } else if(sysType == SystemType.Lottery)
        {
            SetLotteryLink(system);
        } else
        {
            SetOtherDropLink(system);
        }
    }

    void SetLotteryLink(TargetSystem system)
    {
        SystemType sysType = (SystemType)system.systemType;
        // param1 holds the lottery quality. Gold and silver pick their own strings, while any
        // other value also requires the LotterySpecial VIP privilege to be open.
        Character.CharacterQualityType character = (Character.CharacterQualityType)system.param1;
        bool isActive = false;
        GameManager gm = Singleton<GameManager>.Instance;
        SystemUnlockMgr sysUnlock = gm.SystemUnLockMgr;
        isActive = sysUnlock.IsSystemUnlock(sysType,0);
        string systemName = string.Empty;
        string drop = string.Empty;
        if(character == Character.CharacterQualityType.Gold)
        {
            systemName = LanUtil.GetLanStr(3913);
            drop = LanUtil.GetLanStr(3914);
        } else if(character == Character.CharacterQualityType.Silver)
        {
            systemName = LanUtil.GetLanStr(3954);
            drop = LanUtil.GetLanStr(3955);
        } else
        {
            systemName = LanUtil.GetLanStr(3956);
            drop = LanUtil.GetLanStr(3957);
            PrivilegeInfo priInfo = gm.VipMgr.GetVipInfo(PrivilegeID.LotterySpecial);
            isActive = isActive && priInfo.IsFunctionOpen();
        }
        SetDropDescription(isActive,systemName, drop);
    }

    void SetLevelDropLink(TargetSystem system)
    {
        // param1 is a difficulty id, mapped to a level id for the config and to a difficulty for
        // the elite strings. A missing level config leaves the texts unchanged.
        int difficultId = system.param1;
        int levelId = LevelConfigs.GetLevelIdByDifficultId(difficultId);
        LevelConfig levelConfig = Singleton<ConfigManager>.Instance.Level.GetConfigById(levelId);
        if (levelConfig != null)
        {
            LevelDifficulty difficulty = LevelConfigs.GetDifficultByDifficultId(difficultId);
            bool isActive = MainSceneUIManager.IsLevelUnlocked(difficultId);
            string format = isActive ? LanUtil.GetLanStr(3901) : LanUtil.GetLanStr(3945);
            if (difficulty == LevelDifficulty.Elite)
            {
                format = isActive ? LanUtil.GetLanStr(3903) : LanUtil.GetLanStr(3946);
            }
            // Integer division splits the level id, so an Id of 1203 gives 12, which is shown
            // together with the level's Serial.
            string systemName = string.Format(format, levelConfig.Id / 100, levelConfig.Serial);
            string drop = LanUtil.GetLanStr(levelConfig.LevelName);
            SetDropDescription(isActive, systemName, drop);
        }
    }

    void SetOtherDropLink(TargetSystem system)
    {
        SystemType sysType = (SystemType)system.systemType;
        bool isActive = false;
        GameManager gm = Singleton<GameManager>.Instance;
        SystemUnlockMgr sysUnlock = gm.SystemUnLockMgr;
        // Gang instance links need both the Gang system unlocked and membership in a gang.
        if(sysType == SystemType.GangInstance)
        {
            isActive = sysUnlock.IsSystemUnlock(SystemType.Gang, 0) && gm.GangMgr.HasGang;
        }else
        {
            isActive = sysUnlock.IsSystemUnlock(sysType, 0);
        }
        // For these links, param1 and param2 are language ids for the title and the description.
        string systemName = LanUtil.GetLanStr(system.param1);
        string drop = LanUtil.GetLanStr(system.param2);
        SetDropDescription(isActive, systemName, drop);
    }

    void SetDropDescription(bool isActive, string systemName, string dropDes)
    {
        if (isActive)
        {
            // Active links wrap the description in string 3943; locked ones use 3944 with an extra
            // part chosen for levels versus other systems.
            dropDes = string.Format(LanUtil.GetLanStr(3943), dropDes);
        }
        else
        {
            SystemType type = (SystemType)_targetSystem.systemType;
            string typeStr = type == SystemType.Levels ? LanUtil.GetLanStr(3902) : LanUtil.GetLanStr(3904);
            dropDes = string.Format(LanUtil.GetLanStr(3944), dropDes, typeStr);
        }
        labSystemName.text = systemName;
        labLinkDes.text = dropDes;
        bool isRecommend = _targetSystem.param3 == 1;
        // Only a recommended, active link gets color entry 35; every other link uses entry 0. The
        // color is applied to all button states, so hover and press keep it.
        int typeId = isRecommend && isActive ? 35 : 0;

        Color c = SceneSingleton<ColorConfig>.Instance.GetColor(typeId);
        btnLink.defaultColor = c;
        btnLink.hover = c;
        btnLink.pressed = c;
        // Locked links desaturate whichever badge is shown; param3 values other than 1 and 2 hide
        // both badges.
        Material material = !isActive ? Singleton<UIManager>.Instance.DesaturateMaterial : null;
        if (_targetSystem.param3 == 1)
        {
            highProbabilityImg.gameObject.SetActive(false);
            recommendImg.gameObject.SetActive(true);
            recommendImg.CustomMaterial = material;
        }
        else if (_targetSystem.param3 == 2)
        {
            recommendImg.gameObject.SetActive(false);
            highProbabilityImg.gameObject.SetActive(true);
            highProbabilityImg.CustomMaterial = material;
        }
        else
        {
            highProbabilityImg.gameObject.SetActive(false);
            recommendImg.gameObject.SetActive(false);
        }
    }
}
