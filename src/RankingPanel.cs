/*
 * Hosts the ranking tabs, each a UIToggle paired with an OpenClosePanel, plus the rank award
 * points and a claim button. On open, the player power tab is shown directly if its toggle is
 * already on; otherwise switching the toggle on reaches the same state through OnPlayerPowerClick.
 * Each tab handler records the current rank type in CharacterRankMgr and refreshes the notice
 * text. Closing resets the type to None. Award point changes and receipts from CharacterRankMgr
 * update the label or show a tip only while the panel is open.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class RankingPanel : MonoBehaviour
{
    //Bind data
    public UIToggle characterWinToggle;
    public UIToggle characterPowerToggle;
    public UIToggle playerPowerToggle;
    public UIToggle playerLevelToggle;
    public UIToggle gangBattleToggle;

    public OpenClosePanel characterWinPanel;
    public OpenClosePanel characterPowerPanel;
    public OpenClosePanel playerPowerPanel;
    public OpenClosePanel playerLevelPanel;
    public OpenClosePanel gangBattlePanel;

    public UIButton rankShopBtn;
    public UIButton getRewardBtn;
    public UILabel rankAwardPointLab;
    public UILabel rankAwardNoticeLab;
    public UILabel refreshNoticeLab;

    

    //Private data
    private OpenClosePanel _openClose;


    void Awake()
    {
        if (characterPowerToggle == null || playerPowerToggle == null || playerLevelToggle == null || characterWinToggle == null ||
            characterPowerPanel == null || playerPowerPanel == null || playerLevelPanel == null || characterWinPanel == null ||
            rankAwardPointLab == null || refreshNoticeLab == null || rankAwardNoticeLab == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("RankingPanel bind error");
            return;
        }

        // Everything below depends on the bind check passing; if a reference is missing, Awake
        // returns before any handler is wired.
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += new Callback<object>(OnOpenStart);
        _openClose.OnCloseFinishedEvent += new Callback(OnCloseFinish);
        EventDelegate.Add(rankShopBtn.onClick, OnOpenRankShop);
        EventDelegate.Add(getRewardBtn.onClick, OnGetRankReward);

        EventDelegate.Add(characterPowerToggle.onChange, OnCharacterPowerClick);
        EventDelegate.Add(playerPowerToggle.onChange, OnPlayerPowerClick);
        EventDelegate.Add(playerLevelToggle.onChange, OnPlayerLevelClick);
        EventDelegate.Add(characterWinToggle.onChange, OnCharacterWinClick);
        EventDelegate.Add(gangBattleToggle.onChange, OnGangBattleClick);

        rankAwardNoticeLab.text = LanUtil.GetLanStr(6922);

        GameManager game = Singleton<GameManager>.Instance;
        // Both manager events are removed in OnDestroy. Removing a freshly built delegate works
        // because delegates compare equal by target and method.
        game.CharacterRankMgr.OnRankAwardPointChangedEvent += new Callback(OnRankAwardPointChanged);
        game.CharacterRankMgr.OnReceiveRankAwardPointEvent += new Callback(OnReceiveRankAwardPoint);
    }

    void OnDestroy()
    {
        GameManager game = Singleton<GameManager>.Instance;
        // Unsubscribing is skipped when no GameManager instance is returned.
        if (game != null)
        {
            game.CharacterRankMgr.OnRankAwardPointChangedEvent -= new Callback(OnRankAwardPointChanged);
            game.CharacterRankMgr.OnReceiveRankAwardPointEvent -= new Callback(OnReceiveRankAwardPoint);
        }
    }


    void OnOpenStart(object param)
    {
        // When the toggle is already on, the tab is opened here directly. Otherwise switching it
        // on lets OnPlayerPowerClick do the same work.
        if (playerPowerToggle.value)
        {
            Singleton<GameManager>.Instance.CharacterRankMgr.SetCurRankType(RankType.PlayerPower);
            playerPowerPanel.Open(false);

            UpdateRefreshNotice();
        }
        else
        {
            playerPowerToggle.value = true;
        }

        // Award points are refreshed on every open, whichever branch ran.
        UpdateRankAwardPoint();
    }

    void OnCloseFinish()
    {
        Singleton<GameManager>.Instance.CharacterRankMgr.SetCurRankType(RankType.None);
    }
    
    void OnOpenRankShop()
    {
        MainSceneUIManager ui = SceneSingleton<MainSceneUIManager>.Instance;
        if (ui != null)
        {
            TargetSystem target = new TargetSystem();
            target.systemType = (int)SystemType.JumpToHonorShop;
            target.param1 = (int)ShopType.RankingShop;
            target.param2 = 0;
            target.param3 = 0;
            ui.OpenTargetSystem(target);
        }
    }
    
    void OnGetRankReward()
    {
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        // A claim request is sent only when there are points; UpdateRankAwardPoint also disables
        // the button at zero.
        if (mgr.CurRankAwardPoint > 0)
            mgr.ReqGetRankAwardPoint();
    }

    void OnCharacterWinClick()
    {
        // The IsOpened check stops toggle changes made while the panel is closed from setting the
        // rank type. In that case, and when the toggle turns off, the tab's panel is closed
        // instead.
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            Singleton<GameManager>.Instance.CharacterRankMgr.SetCurRankType(RankType.CharacterWinRate);
            characterWinPanel.Open(false);

            UpdateRefreshNotice();
        }
        else
        {
            characterWinPanel.Close(false);
        }
    }

    void OnCharacterPowerClick()
    {
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            Singleton<GameManager>.Instance.CharacterRankMgr.SetCurRankType(RankType.CharacterPower);
            characterPowerPanel.Open(false);

            UpdateRefreshNotice();
        }
        else
        {
            characterPowerPanel.Close(false);
        }
    }

    void OnPlayerPowerClick()
    {
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            Singleton<GameManager>.Instance.CharacterRankMgr.SetCurRankType(RankType.PlayerPower);
            playerPowerPanel.Open(false);

            UpdateRefreshNotice();
        }
        else
        {
            playerPowerPanel.Close(false);
        }
    }

    void OnPlayerLevelClick()
    {
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            Singleton<GameManager>.Instance.CharacterRankMgr.SetCurRankType(RankType.PlayerLevel);
            playerLevelPanel.Open(false);

            UpdateRefreshNotice();
        }
        else
        {
            playerLevelPanel.Close(false);
        }
    }

    void OnGangBattleClick()
    {
        // Gang battle has no string of its own in UpdateRefreshNotice, so it gets the default
        // text.
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            Singleton<GameManager>.Instance.CharacterRankMgr.SetCurRankType(RankType.GangBattle);
            gangBattlePanel.Open(false);

            UpdateRefreshNotice();
        }
        else
        {
            gangBattlePanel.Close(false);
        }
    }

    void OnRankAwardPointChanged()
    {
        // Changes while closed are ignored, because OnOpenStart refreshes the label on the next
        // open.
        if (!_openClose.IsOpened)
            return;

        UpdateRankAwardPoint();
    }

    void OnReceiveRankAwardPoint()
    {
        if (!_openClose.IsOpened)
            return;

        AlertMgr alert = Singleton<AlertMgr>.Instance;
        alert.OpenSimpleTips(LanUtil.GetLanStr(6906));
    }

    void UpdateRankAwardPoint()
    {
        int point = Singleton<GameManager>.Instance.CharacterRankMgr.CurRankAwardPoint;
        rankAwardPointLab.text = string.Format(LanUtil.GetLanStr(2004), point);

        // Claiming is enabled only for a positive point count.
        getRewardBtn.isEnabled = point > 0;
    }

    void UpdateRefreshNotice()
    {
        RankType curType = Singleton<GameManager>.Instance.CharacterRankMgr.CurRankType;
        // Each of four rank types has its own string; any other type, including GangBattle and
        // None, uses the last one.
        if (curType == RankType.CharacterWinRate)
            refreshNoticeLab.text = LanUtil.GetLanStr(6908);
        else if (curType == RankType.CharacterPower)
            refreshNoticeLab.text = LanUtil.GetLanStr(6909);
        else if (curType == RankType.PlayerPower)
            refreshNoticeLab.text = LanUtil.GetLanStr(6910);
        else if (curType == RankType.PlayerLevel)
            refreshNoticeLab.text = LanUtil.GetLanStr(6911);
        else
            refreshNoticeLab.text = LanUtil.GetLanStr(6924);
    }

    public void ClosePanel()
    {
        // Closing goes through MainSceneUIManager and does nothing if no scene instance exists.
        MainSceneUIManager ui = SceneSingleton<MainSceneUIManager>.Instance;
        if (ui != null)
            ui.ClosePanel(PanelType.RankingPanel);
    }
}
