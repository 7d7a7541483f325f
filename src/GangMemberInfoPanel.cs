/*
 * Fills one gang member card from a GangMemberInfo and routes its two buttons. The worship button
 * calls GangManager.WorshipGangMember and turns failure results into tips, and the detail button
 * opens a GangMemberViewer through ViewPlayerMgr. SetGangMemberInfo must run before any click,
 * since both handlers use the player id it stores. Whether the worship button shows is worked out
 * there from the viewer's own worship list, the configured worship cap and the two members' Job
 * values. A subscription to member character changes is tracked by _isRegistCharacterEvent and
 * removed in OnDisable or OnDestroy.
 */
using System.Text;
using UnityEngine;

public class GangMemberInfoPanel : MonoBehaviour
{
    public UISprite titleIcon;
    public UILabel playerNameAndLevel;
    public UILabel fightAbility;
    public UILabel awayTime;
    public UILabel activiePointsLabel;

    public UIButton worshipBtn;
    public UIButton memberDetailBtn;

    public CharacterHeadIcon headIcon;

    public GameObject selfTagObj;

    /// <summary>
    /// Set only by SetGangMemberInfo and 0 until then; every click handler sends this id.
    /// </summary>
    private long _playerID;
    private int _job;
    /// <summary>
    /// True while OnGangMemberCharactersInfoChanged is attached to GangManager, so teardown removes
    /// the handler only when it was added.
    /// </summary>
    private bool _isRegistCharacterEvent;

    public long PlayerId
    {
        get { return _playerID; }
    }

    public int Job
    {
        get { return _job; }
    }

    private void Awake()
    {
        // With any binding missing, Awake returns before attaching the button handlers, so neither
        // button's click is handled.
        if (titleIcon == null ||
            playerNameAndLevel == null ||
            fightAbility == null ||
            awayTime == null ||
            worshipBtn == null ||
            headIcon == null ||
            memberDetailBtn == null ||
            activiePointsLabel == null ||
            selfTagObj == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("(ItemIconInfo)Bind Error: bind objects can not be null.");
            return;
        }

        EventDelegate.Add(worshipBtn.onClick, OnWorshipClick);   
        EventDelegate.Add(memberDetailBtn.onClick, OnMemberDetailClick);
    }

    private void OnDisable()
    {
        if (_isRegistCharacterEvent)
        {
            Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
            _isRegistCharacterEvent = false;
        }
    }

    private void OnDestroy()
    {
        // The singleton may already be gone while the scene is torn down, and the unsubscribe is
        // skipped in that case.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr == null)
        {
            return;
        }

        if (_isRegistCharacterEvent)
        {
            gameMgr.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
            _isRegistCharacterEvent = false;
        }
    }

    private void OnMemberDetailClick()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.ViewPlayerMgr.ViewPlayerInfo(new GangMemberViewer(_playerID));
    }
    //成员阵容变更刷新消息
    private void OnGangMemberCharactersInfoChanged(long playerId)
    {
        // Events for other members, or events that arrive while the card is hidden, are ignored
        // and leave the subscription in place.
        if (!gameObject.activeInHierarchy || _playerID != playerId)
        {
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Detaches before opening the panel, so one change opens the detail panel once.
        gameMgr.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
        _isRegistCharacterEvent = false;

        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangMemberDetailPanel, false, _playerID, null);
    }

    // 点供奉
    private void OnWorshipClick()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // Only the three listed failure results show a message; any other result shows no tip
        // here.
        WorshipOpertaionResult worshipResult = gangMgr.WorshipGangMember(_playerID);
        if (worshipResult == WorshipOpertaionResult.AlreadyWorshiped)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4815));
        }
        else if (worshipResult == WorshipOpertaionResult.Failed)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4609));
        }
        else if (worshipResult == WorshipOpertaionResult.JobHigherThanPlayer)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4610));
        }
    }

    public void SetGangMemberInfo(GangMemberInfo memberInfo)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        GangManager gangMgr = gameMgr.GangMgr;

        _playerID = memberInfo.PlayerId;
        _job = memberInfo.Job;
        SetTitleIcon(_job);

        // The builder is shared through Global, so it is cleared first; the formatted level is
        // appended right after the name with no separator added here.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(memberInfo.Name);
        sb.AppendFormat(LanUtil.GetLanStr(4646), memberInfo.Level);
        playerNameAndLevel.text = sb.ToString();

        fightAbility.text = string.Format(LanUtil.GetLanStr(4643), memberInfo.FightPower);
        headIcon.UpdateHead(memberInfo.Character, memberInfo.StageLevel, memberInfo.GrowthLevel);
        awayTime.text = GangJoinMgr.GetGangOffLineTime(memberInfo.OfflineTime);
        activiePointsLabel.text = string.Format(LanUtil.GetLanStr(4820), memberInfo.TodayActive, gangMgr.MaxGangMemberActive);
        
        int maxWorTime = Singleton<ConfigManager>.Instance.GangSetting.Worshiptime;
        var worships = gangMgr.SelfActivityInfo.GetWorshipPlayers();
        byte job = gangMgr.SelfMemberInfo.Job;
        // Example: with Worshiptime 3 and three players already worshipped, every card hides the
        // button. With room left, a member whose Job equals the viewer's, when both are 1, gets
        // the button unless already worshipped. Otherwise the member's Job must be lower than the
        // viewer's: viewer 3 and member 2 shows it, and member 3 or 4 hides it.
        if (worships.Count < maxWorTime)
        {
            bool hasWorship = worships.Contains(memberInfo.PlayerId);
            if (_job == job && job == 1)
            {
                EnableWorship(!hasWorship);
            }
            else
            {
                EnableWorship(_job < job && !hasWorship);
            }
        }
        else
        {
            EnableWorship(false);
        }

        // Marks the card as "self" only when the member is the viewing player.
        selfTagObj.SetActive(gangMgr.SelfMemberInfo.PlayerId == _playerID);
    }

    private void SetTitleIcon(int job)
    {
        IdPair[] idPair = Singleton<ConfigManager>.Instance.IconConfig.GetConfigById(9).IdList;
        // Jobs below the list length map to index job - 1, and larger ones clamp to the last
        // entry: with 5 entries, job 3 uses index 2 and job 7 uses index 4.
        var iconIndex = job < idPair.Length ? 
            job - 1: idPair.Length - 1;
        ResourceConfig curResConfig = null;
        var res = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon,
            idPair[iconIndex].value, out curResConfig);

        // When no resource is found, the icon keeps whatever atlas, sprite and active state it had
        // before.
        if(res!=null)
        {
            titleIcon.atlas = curResConfig.IconAtlas;
            titleIcon.spriteName = res.iconSprite;
            titleIcon.gameObject.SetActive(true);
        }
    }
    
    // 使能供奉功能
    public void EnableWorship(bool isEnable)
    {
        // Hides the whole button rather than greying it out, so a hidden button means no worship
        // is offered.
        worshipBtn.gameObject.SetActive(isEnable);
    }
}
