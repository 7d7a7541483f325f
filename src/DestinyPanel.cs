/*
 * Runs the destiny screen that sits on this object's OpenClosePanel. When that panel starts to
 * open, it marks Destiny as the current system and then either asks DestinyMgr for data or shows
 * the data it already has. The difficulty panel and the character panel take turns: while the
 * screen is open, closing one opens the other. DestinyMgr events keep the countdown, refresh count
 * and cost labels current, and soul changes recolour the cost label. The refresh button asks for
 * confirmation before requesting a refresh.
 */
using UnityEngine;


[RequireComponent(typeof(OpenClosePanel))]
public class DestinyPanel : MonoBehaviour
{
    public UIButton btnHomeSelect;
    public UIButton btnHomeDegree;
    public UIButton btnReturnDegree;
    public UILabel labSoulCost;
    public UILabel labRefreshTime;
    public UILabel labelRefreshLeftTimes;
    public OpenClosePanel difficultyPanel;
    public OpenClosePanel characterPanel;
    public UIButton btnRefresh;

    private OpenClosePanel _openClosePanel;
    private DestinyCharacterPanel _characterPanel;

    /// <summary>
    /// Subscriptions are made in Awake so they already exist when the first open event of the
    /// OpenClosePanel fires.
    /// </summary>
    private void Awake()
    {
        Init();
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if (characterPanel != null)
        {
            characterPanel.OnCloseFinishedEvent -= OnCharacterCloseFinished;
        }
        if (difficultyPanel != null)
        {
            difficultyPanel.OnCloseFinishedEvent -= OnDifficultyCloseFinished;
        }

        // The GameManager singleton can already be gone during scene teardown, so it is
        // null-checked before unsubscribing.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.DestinyMgr.DestinyInfoChangedEvent -= OnDestinyInfoChanged;
            gameMgr.DestinyMgr.OnRefreshTimesChangedEvent -= OnRefreshTimesChanged;
            gameMgr.DestinyMgr.OnDestinyTickEvent -= OnDestinyTick;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    private void Init()
    {
        // The check only logs in debug builds and does not stop execution, so the binding code
        // below still runs with whatever fields are set.
        if(btnHomeSelect == null || btnHomeDegree==null || btnRefresh==null || characterPanel == null 
            ||  labSoulCost == null || labRefreshTime == null || difficultyPanel == null || labelRefreshLeftTimes == null || btnReturnDegree == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("(DestinyPanel)Bind Error: bind objects can not be null.");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // DestinyCharacterPanel is taken from the same object as characterPanel, so its list can
        // be refreshed without reopening the panel.
        _characterPanel = characterPanel.GetComponent<DestinyCharacterPanel>();

        //event
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        characterPanel.OnCloseFinishedEvent += OnCharacterCloseFinished;
        difficultyPanel.OnCloseFinishedEvent += OnDifficultyCloseFinished;
        // Both home buttons share one handler, which closes the whole destiny panel through
        // MainSceneUIManager.
        EventDelegate.Add(btnHomeSelect.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnHomeDegree.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnReturnDegree.onClick, OnReturnDegreeBtnClick);
        EventDelegate.Add(btnRefresh.onClick, OnRefresh);

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.DestinyMgr.OnRefreshTimesChangedEvent += OnRefreshTimesChanged;
        gameMgr.DestinyMgr.DestinyInfoChangedEvent += OnDestinyInfoChanged;
        gameMgr.DestinyMgr.OnDestinyTickEvent += OnDestinyTick;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    /// <summary>
    /// While the screen is open, a finished difficulty close opens the character panel, and a
    /// finished character close opens difficulty. The IsOpened guard keeps child panels that close
    /// while the screen is shutting from reopening each other.
    /// </summary>
    private void OnDifficultyCloseFinished()
    {
        if (!_openClosePanel.IsOpened)
            return;

        characterPanel.OpenPanel();
    }

    private void OnCharacterCloseFinished()
    {
        if (!_openClosePanel.IsOpened)
            return;

        difficultyPanel.OpenPanel();
    }

    /// <summary>
    /// Ticks are ignored while closed. RefreshLeftTime is formatted by TimeToString2 and put into
    /// the string fetched by id 3304.
    /// </summary>
    private void OnDestinyTick()
    {
        if (!_openClosePanel.IsOpened)
            return;
        float leftTime = Singleton<GameManager>.Instance.DestinyMgr.RefreshLeftTime;
        string timeStr = StringBuilderExtension.TimeToString2(leftTime);
        labRefreshTime.text = string.Format(LanUtil.GetLanStr(3304), timeStr);
    }

    private void OpenSoulResonanceSelelctPanel()
    {
        SoulResonanceSelectUtility.Select();
    }

    /// <summary>
    /// This has no IsOpened guard, so the count and cost labels also update while the screen is
    /// closed. OnDestinyInfoChanged calls it too after showing new data.
    /// </summary>
    private void OnRefreshTimesChanged()
    {
        DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
        labelRefreshLeftTimes.text = string.Format(LanUtil.GetLanStr(3309), destinyMgr.RefreshTimesLeft, destinyMgr.MaxRefreshTimes);
        labSoulCost.text = string.Format(LanUtil.GetLanStr(3301), destinyMgr.CurRefreshCost);
        UpdateLabelRefreshCostColor();
    }

    /// <summary>
    /// Only Soul changes matter, since only the soul amount decides the colour of the cost label.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if (!_openClosePanel.IsOpened || type != PlayerAttributeType.Soul)
            return;
        UpdateLabelRefreshCostColor();
    }

    private void UpdateLabelRefreshCostColor()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        ColorConfig col = SceneSingleton<ColorConfig>.Instance;
        int soul = gameManager.MainPlayer.PlayerInfo.Soul;
        // Colour index 0 is used when the player can pay the current cost, and 14 otherwise. For
        // example, soul 50 with cost 30 gives 0, and soul 20 with cost 30 gives 14.
        var index = soul >= gameManager.DestinyMgr.CurRefreshCost ? 0 : 14;
        labSoulCost.color = col.GetColor(index);
    }

    /// <summary>
    /// New destiny data always returns the view to the character panel. Difficulty is closed, the
    /// character panel is opened, or its list is rebuilt if it is already open, and then the labels
    /// are refreshed.
    /// </summary>
    private void OnDestinyInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        difficultyPanel.ClosePanel();

        if (!characterPanel.IsOpened)
        {
            characterPanel.OpenPanel();
        }
        else
        {
            _characterPanel.UpdateCharacterList();
        }

        OnRefreshTimesChanged();
    }

    private void OnPanelStartOpen(object param)
    {
        // 命运内容对人物的排序、选择难度和队伍的设置的确定都是根据当前所选的
        // 系统来进行的，刚进入命运系统的时候，当前系统无可确定的系统类型
        // 此时设置当前系统为命运系统，这样接下的调用就可以确定每个模块的数据了
        MainSceneUIManager.SetCurSystem(SystemType.Destiny, 0, 0);
        DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
        if (destinyMgr.DestinyInfos.Count == 0)
        {
            // 说明还没有获取过命运系统的信息，此时的系统刚刚切换过来
            // 需要从服务端获取数据并等待服务端返回数据之后再初始化其它数据
            destinyMgr.ReqDestinyInfo();
        }
        else
        {
            // 已经拓取过命运系统的信息，此时需要更新命运系统的系统
            // 内容，同时打开难度和人物面板
            OnDestinyInfoChanged();
        }
    }

    private void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.DestinyPanel);
        }
    }

    /// <summary>
    /// Steps back from difficulty to character selection by calling Close(false) and Open directly
    /// on the two panels.
    /// </summary>
    private void OnReturnDegreeBtnClick()
    {
        difficultyPanel.Close(false);
        characterPanel.Open();
    }

    /// <summary>
    /// 刷新按钮响应函数
    /// </summary>
    private void OnRefresh()
    {
        DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
        AlertMgr alertMgrIns = Singleton<AlertMgr>.Instance;
        // With refreshes left, a yes/no dialog shows the current cost, and its answer is passed to
        // RefreshDestiny.
        if(destinyMgr.RefreshTimesLeft > 0)
        {
            // 还有剩余刷新次数
            alertMgrIns.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(3310), destinyMgr.CurRefreshCost),
                                                        RefreshDestiny, null, null, true);
        }
        else
        {
            // With no refreshes left, the tip text is chosen from the refresh privilege: id 6526
            // when its function value is 0, 3308 when IsMaxValue is true, and 6525 otherwise.
            string txt = string.Empty;
            PrivilegeInfo privilegeInfo = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.DetinyRefreshTimes);
            if (privilegeInfo.GetFunctionValue() == 0)
            {
                txt = LanUtil.GetLanStr(6526);
            }
            else if (privilegeInfo.IsMaxValue())
            {
                txt = LanUtil.GetLanStr(3308);
            }
            else
            {
                txt = LanUtil.GetLanStr(6525);
            }
            alertMgrIns.OpenSimpleTips(txt);
        }
    }

    /// <summary>
    /// A "no" answer does nothing. Of the results of ReqDestinyRefresh, only NotEnoughSoulRefresh
    /// gets a follow-up here, which is the soul recharge notice.
    /// </summary>
    private void RefreshDestiny(bool yesOrNo)
    {
        if (!yesOrNo)
            return;
        DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
        RefreshDestinyResult result = destinyMgr.ReqDestinyRefresh();
        AlertMgr alertMgrIns = Singleton<AlertMgr>.Instance;
        if(result == RefreshDestinyResult.NotEnoughSoulRefresh)
        {
            // 灵魂点数不够，提示是否购买
            alertMgrIns.NoticeRechargeSoul();
        }
    }
}
