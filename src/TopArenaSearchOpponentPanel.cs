/*
 * Entry screen of the arena before a match. It shows the main player's name, grade name and
 * current score, plus the settlement countdown, and refreshes them on open and, while open, on the
 * manager's info and settlement time events. The rank button opens the rank panel. The opponent
 * button calls TopArenaMgr.RequestOpponent, and this panel reacts only to the CharacterNotEnough
 * result, which shows a tip.
 */
using UnityEngine;

//寻找对手
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaSearchOpponentPanel : MonoBehaviour
{
    public UIButton btnRank;
    public UIButton btnOpponent;
    public UILabel labelSettlementTime;//结算时间
    
    //主角信息
    public UILabel labelPlayerName;
    public UILabel labelGranding;
    public UILabel labelScore;

    private OpenClosePanel _openClosePanel;

    // 展示对手延迟时间
    public float delayShowOpponent = 1f;

    private void Awake()
    {
        if(btnRank == null || 
            btnOpponent == null || 
            labelSettlementTime == null ||
            labelPlayerName == null ||
            labelGranding == null ||
            labelScore == null)
        {
            if (Global.DEBUG)
                Debug.LogError("TopArenaSearchOpponentPanel component not bind");
        }

        _openClosePanel =GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // Click handlers are bound once in Awake, so btnRank and btnOpponent must already be
        // assigned at that point.
        EventDelegate.Add(btnRank.onClick, OnOpenRankPanel);
        EventDelegate.Add(btnOpponent.onClick, OnSearchOpponent);       
        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        topArenaMgr.TopArenaInfoChangedEvent += OnTopArenaInfoChanged;
        topArenaMgr.SettlementTimeUpdateEvent += OnSettlementTimeUpdate;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;
            topArenaMgr.TopArenaInfoChangedEvent -= OnTopArenaInfoChanged;
            topArenaMgr.SettlementTimeUpdateEvent -= OnSettlementTimeUpdate;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        Init();
        UpdateSettlementTime();
    }

    private void OnTopArenaInfoChanged()
    {
        // Updates that arrive while the panel is closed are skipped, because OnPanelOpenStart
        // redraws everything on the next open.
        if (!_openClosePanel.IsOpened)
            return;

        Init();
    }

    private void Init()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        labelPlayerName.text = gameMgr.MainPlayer.PlayerInfo.PlayerName;
        TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;
        // The current grade is mapped to its config row, and the localized LevelName is shown as
        // the grade text.
        TopArenaConfig info = TopArenaMgr.GetTopArenaConfig(topArenaMgr.Granding);
        labelGranding.text = LanUtil.GetLanStr(info.LevelName);
        labelScore.text = topArenaMgr.CurScore.ToString();
    }

    private void OnOpenRankPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.TopArenaRankPanel, false, null, null);
    }

    private void OnSearchOpponent()
    {
        TopArenaMgr.RequestOpponentResult result = Singleton<GameManager>.Instance.TopArenaMgr.RequestOpponent();
        if(result == TopArenaMgr.RequestOpponentResult.CharacterNotEnough)
        {
            // Any other request result does nothing in this panel.
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(104503), null);      
        }
    }

    private void OnSettlementTimeUpdate()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateSettlementTime();
    }

    private void UpdateSettlementTime()
    {
        float time = Singleton<GameManager>.Instance.TopArenaMgr.SettlementLeftTime;
        // The remaining time is formatted with TimeToString2 and placed into template 2534.
        labelSettlementTime.text = string.Format(LanUtil.GetLanStr(2534), time.TimeToString2());
    }
}
