/*
 * Shows the summary of a gang battle: static info cards for both gangs, win markers once the
 * battle has finished, and two buttons that open the applied member list for either gang. Awake
 * wires the open-start event, the buttons and three GangBattleMgr events, and OnDestroy removes
 * them. Opponent data may first need a server request, and its reply only refreshes the opponent
 * card. A reply to the request for the player's own applied list opens the list panel directly.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleInfoPanel : MonoBehaviour
{
    public GameObject selfWin = null;
    public GameObject opponentWin = null;
    public GangBattleStaticInfo selfInfo = null;
    public GangBattleStaticInfo opponentInfo = null;
    public UIButton btnSelfApplyInfo;
    public UIButton btnOpponentApplyInfo;
    
    private OpenClosePanel _openClosePanel = null;

    void Awake()
    {
        if (selfInfo == null ||
            opponentInfo == null ||
            btnSelfApplyInfo == null ||
            btnOpponentApplyInfo == null)
        {
            if (Global.DEBUG)
                Debug.LogError("GangBattleInfoPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(btnSelfApplyInfo.onClick, OnCheckSelfInfo);
        EventDelegate.Add(btnOpponentApplyInfo.onClick, OnCheckOpponentInfo);

        GangBattleMgr gangBattleMgr = GameManager.Instance.GangBattleMgr;
        gangBattleMgr.ApplyedInfosChangedEvent += OnApplyedInfosChanged;
        gangBattleMgr.OpponentApplyedInfosChangedEvent += OnOpponentApplyedInfosChanged;
        gangBattleMgr.GangBattleResultChangedEvent += OnGangBattleResultChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameMgr = GameManager.Instance;
        if(gameMgr != null)
        {
            gameMgr.GangBattleMgr.ApplyedInfosChangedEvent -= OnApplyedInfosChanged;
            gameMgr.GangBattleMgr.OpponentApplyedInfosChangedEvent -= OnOpponentApplyedInfosChanged;
            gameMgr.GangBattleMgr.GangBattleResultChangedEvent -= OnGangBattleResultChanged;
        }
    }

    void OnOpenStart(object param)
    {
        GangBattleMgr gangBattleMgr = GameManager.Instance.GangBattleMgr;
        // The opponent card is filled here only when the data is cached. Otherwise a request is
        // sent, and OnOpponentApplyedInfosChanged fills the card when it returns. The player's own
        // card always uses local data.
        if (!gangBattleMgr.HasOpponentApplyedInfo)
        {
            gangBattleMgr.RequestOpponentApplyedInfos();
        }
        else
        {
            UpdateOpponentInfo();
        }
        UpdateSelfInfo();

        UpdateWinFailedState();
    }

    void OnGangBattleResultChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateWinFailedState();
    }

    void UpdateWinFailedState()
    {
        GangBattleMgr battleMgr = GameManager.Instance.GangBattleMgr;
        // Markers appear only in the Finish period with a result other than NoResult. Exactly one
        // marker is then active: Win lights selfWin, and any other result lights opponentWin.
        if (battleMgr.BattlePeriod == GangBattleMgr.Period.Finish && battleMgr.SelfGangBaseInfo.battleResult != GangBattleMgr.GangBattleResult.NoResult)
        {
            bool isSelfWin = battleMgr.SelfGangBaseInfo.battleResult == GangBattleMgr.GangBattleResult.Win;
            selfWin.SetActive(isSelfWin);
            opponentWin.SetActive(!isSelfWin);
        }
        else
        {
            selfWin.SetActive(false);
            opponentWin.SetActive(false);
        }
    }

    void UpdateOpponentInfo()
    {
        GangBattleMgr gangBattleMgr = GameManager.Instance.GangBattleMgr;
        opponentInfo.SetGangBaseInfo(gangBattleMgr.OpponentGangBaseInfo);
    }

    void UpdateSelfInfo()
    {
        GangBattleMgr gangBattleMgr = GameManager.Instance.GangBattleMgr;
        selfInfo.SetGangBaseInfo(gangBattleMgr.SelfGangBaseInfo);
    }

    void OnCheckSelfInfo()
    {
        GangBattleMgr gangBattleMgr = GameManager.Instance.GangBattleMgr;
        bool hasApplyedInfos = gangBattleMgr.HasApplyedInfos;

        if(!hasApplyedInfos)
        {
            gangBattleMgr.RequestApplyedInfos();
        }
        else
        {
            OpenApplyedInfoPanel(true);
        }
    }

    void OnCheckOpponentInfo()
    {
        GangBattleMgr gangBattleMgr = GameManager.Instance.GangBattleMgr;
        if(!gangBattleMgr.HasOpponentApplyedInfo)
        {
            gangBattleMgr.RequestOpponentApplyedInfos();
        }
        else
        {
            OpenApplyedInfoPanel(false);
        }
    }

    void OnApplyedInfosChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        OpenApplyedInfoPanel(true);
    }

    void OpenApplyedInfoPanel(bool isSelf)
    {
        UIManager uiMgr = UIManager.Instance;
        // The isSelf flag is passed as the panel's open parameter to select which gang's applied
        // list is shown.
        uiMgr.OpenPanel(PanelType.GangBattleApplyedInfoPanel, false, isSelf);
    }

    void OnOpponentApplyedInfosChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;
        
        UpdateOpponentInfo();
    }
}
