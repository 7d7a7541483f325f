/*
 * Represents one entry of the event menu. It tags a TargetSystem with the system set in the
 * inspector and passes it to OnClickMenuEvent when its button is clicked. UpdateMenuItemState
 * greys the item's sprites and labels when the player's level is below the system's open level,
 * read from that system's settings. It also raises the click again when the item's toggle is on.
 */
using UnityEngine;

public class EventMenuItem : MonoBehaviour
{
    public UIToggle toggle;
    public GameObject content;
    public UIButton btn;
    public SystemType systemType;
    public delegate void OnClickMenu(TargetSystem target);
    public event OnClickMenu OnClickMenuEvent;
    /// <summary>
    /// The same instance is passed on every click; Awake sets its systemType once.
    /// </summary>
    private TargetSystem _targetSystem = new TargetSystem();

    void Awake()
    {

        // A missing button is only logged in debug builds; Awake still goes on to bind it.
        if (btn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("EventMenuItem component not bind! ");
            }
        }
        EventDelegate.Add(btn.onClick, OnClickBtn);

        _targetSystem.systemType = (int)systemType;


    }

    void OnClickBtn()
    {
        if (OnClickMenuEvent != null)
        {
            OnClickMenuEvent(_targetSystem);
        }
    }

    public void UpdateMenuItemState()
    {

        int openLevel = GetOpenLevel();
        // The system counts as open when the player level is at or above the open level, e.g.
        // level 20 against an open level of 25 greys the item.
        bool isFunOpen = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel >= openLevel;
        var sprites = content.GetComponentsInChildren<UISprite>(true);

        for (int i = 0; i < sprites.Length; i++)
        {
            // Passing true to GetComponentsInChildren includes inactive children, so hidden parts
            // are tinted as well.
            sprites[i].CustomMaterial = isFunOpen ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
        }


        var labels = content.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].color = isFunOpen ? Color.white : Color.grey;
        }

        // When this item's toggle is on, the click is raised again, so OnClickMenuEvent listeners
        // get its target after each state update.
        if (toggle.value)
        {
            OnClickBtn();
        }

    }

    private int GetOpenLevel()
    {
        int openLevel = 0;
        switch (systemType)
        {
            case SystemType.Soultrial:
                openLevel = SoulTrialMgr.GetSoultrialSetting().NeedPlayerLevel;
                break;
            case SystemType.Discovery:
                openLevel = DiscoveryMgr.GetDiscoverySetting().NeedPlayerLevel;
                break;
            case SystemType.Destiny:
                openLevel = DestinyMgr.GetDestinyFightSetting().NeedPlayerLevel;
                break;
            case SystemType.Arena:
                openLevel = ArenaMgr.ArenaSetting.Level;
                break;
            case SystemType.Butterfly:
                openLevel = ButterflyMgr.ButterflySetting.RequireLevel;
                break;
            case SystemType.LimitArena:
                openLevel = LimitArenaMgr.GetLimitArenaSetting().ActiveLevel;
                break;
            case SystemType.MemoryRoad:
                openLevel = MemoryRoadMgr.GetMemoryRoadSetting().ActiveLevel;
                break;
            case SystemType.Unlimit:
                openLevel = UnlimitMgr.GetUnlimitFightSetting().NeedPlayerLevel;
                break;
            case SystemType.TopArena:
                openLevel = TopArenaMgr.GetTopArenaSetting().OpenLevel;
                break;
            case SystemType.Warriors:
                openLevel = WarriorsMgr.GetWarriorsSetting().SystemOpenLevel;
                break;
            case SystemType.AdvanceTrial:
                openLevel = AdvanceTrialMgr.GetAdvanceTrialSetting().ActiveLevel;
                break;
            case SystemType.FunAsk:
                openLevel = FunAskMgr.GetExamSetting().NeedLevel;
                break;
            case SystemType.Escort:
                openLevel = EscortMgr.GetThroughBoundedSetting().OpenLevel;
                break;
            case SystemType.WorldBoss:
                openLevel = WorldBossMgr.GetWorldBossSetting().NeedLevel;
                break;
            // Systems without a case keep 0, so any player level of 0 or more counts as open.
            default:
                break;
        }

        return openLevel;
    }

}
