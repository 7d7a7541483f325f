/*
 * Hosts the event menu. Each EventMenuItem click reports its TargetSystem, and the panel then
 * shows either a confirm button or an unlock tip, depending on whether SystemUnLockMgr reports
 * that system as unlocked. Confirming asks the main scene UI manager to open the chosen system. On
 * open, the item grid is laid out again and every item refreshes its state, which raises the click
 * again for the toggled item. On close, the chosen system is reset to None.
 */
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(OpenClosePanel))]
public class EventMenuPanel : MonoBehaviour
{
    
    public List<EventMenuItem> menuList;
    public UIButton sureBtn;
    public GameObject unlockGo;
    public UILabel unlockTipsLbl;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Last clicked target. OnSureBtnClick reads it, and confirm does nothing while its system is
    /// None.
    /// </summary>
    private TargetSystem _target = new TargetSystem();
    
    void Awake()
    {
        if (sureBtn == null || unlockGo == null || unlockTipsLbl == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("EventMenuPanel component not bind");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();

        for (int i = 0; i < menuList.Count; i++)
        {            
            menuList[i].OnClickMenuEvent += OnClickMenu;
        }
        
        EventDelegate.Add(sureBtn.onClick, OnSureBtnClick);

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseOpen;        

    }

    void Start()
    {
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseOpen;
        }
    }

    private void OnClickMenu(TargetSystem target)
    {        
        // The item's TargetSystem is stored as given.
        _target = target;

        var gameMgr = Singleton<GameManager>.Instance;
        SystemType system = (SystemType)_target.systemType;
        // The lock state comes from SystemUnLockMgr, separate from the level test EventMenuItem
        // uses for greying.
        bool isLeveUp = gameMgr.SystemUnLockMgr.IsSystemUnlock(system, 0);

        // Exactly one of the confirm button and the unlock tip is visible.
        sureBtn.gameObject.SetActive(isLeveUp);

        unlockGo.SetActive(!isLeveUp);

        if (!isLeveUp)
        {
            // Systems not listed below, such as FunAsk, keep this default tip. The others format
            // their tip with the level from their own settings.
            string unlockTips = LanUtil.GetLanStr(4206);
            if (system == SystemType.Destiny)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(3306),DestinyMgr.GetDestinyFightSetting().NeedPlayerLevel);
            }
            else if (system == SystemType.Discovery)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(3604), DiscoveryMgr.GetDiscoverySetting().NeedPlayerLevel);
            }
            else if (system == SystemType.Soultrial)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(2903), SoulTrialMgr.GetSoultrialSetting().NeedPlayerLevel);
            }
            else if (system == SystemType.Arena)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(2522),ArenaMgr.ArenaSetting.Level);
            }
            else if (system == SystemType.Butterfly)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(3218), ButterflyMgr.ButterflySetting.RequireLevel);
            }
            else if (system == SystemType.LimitArena)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(6709),LimitArenaMgr.GetLimitArenaSetting().ActiveLevel);
            }
            else if (system == SystemType.MemoryRoad)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(103001), MemoryRoadMgr.GetMemoryRoadSetting().ActiveLevel);
            }
            else if (system == SystemType.Unlimit)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(103703),UnlimitMgr.GetUnlimitFightSetting().NeedPlayerLevel);
            }
            else if (system == SystemType.TopArena)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(104505),TopArenaMgr.GetTopArenaSetting().OpenLevel);
            }
            else if (system == SystemType.AdvanceTrial)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(105512),AdvanceTrialMgr.GetAdvanceTrialSetting().ActiveLevel);
            }
            else if (system == SystemType.Escort)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(101527),EscortMgr.GetThroughBoundedSetting().OpenLevel);
            }
            else if (system == SystemType.WorldBoss)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(160022),WorldBossMgr.GetWorldBossSetting().NeedLevel);
            }
            else if (system == SystemType.Warriors)
            {
                unlockTips = string.Format(LanUtil.GetLanStr(160023), WarriorsMgr.GetWarriorsSetting().SystemOpenLevel); 
            }

            unlockTipsLbl.text = unlockTips;
        }


    }

    private void OnSureBtnClick()
    {        
        SystemType system = (SystemType)_target.systemType;
        // None means OnClickMenu has not set a target since the panel last closed.
        if (system == SystemType.None)
        {
            return;
        }

        MainSceneUIManager mainSceneMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Nothing happens when no MainSceneUIManager instance exists.
        if (mainSceneMgr != null)
        {
            mainSceneMgr.OpenTargetSystem(_target);
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // The grid is taken from the parent of the first menu item, so menuList must not be empty.
        Transform tOopTappabl = menuList[0].gameObject.transform.parent;

        UIGrid grid = tOopTappabl.GetComponent<UIGrid>();

        grid.Reposition();

        // Each refresh may raise OnClickMenu for the toggled item, so the confirm and unlock area
        // reflects the current unlock state.
        for (int i = 0; i < menuList.Count; i++)
        {
            menuList[i].UpdateMenuItemState();
        }
    }

    private void OnPanelCloseOpen()
    {
        // Resetting to None makes OnSureBtnClick ignore confirms until OnClickMenu sets a new
        // target.
        _target.systemType = (int)SystemType.None;
    }
}
