/*
 * Drives the escort panel from EscortMgr events: Awake subscribes the label refresh and the
 * handlers, and OnDestroy removes exactly the same set. Checking a cargo takes two steps. A Check
 * result of Success arms _isChecking, and the next plain Refresh of a player then fills and shows
 * the rob details. OnClickRob turns those details into an opponent selection, and the opponent
 * change opens the battle preparation. Refreshing the cargo and clearing its cooldown go through
 * alert dialogs, records fill a pooled list of labels, and LateUpdate keeps the cargo marker on
 * the followed transform.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The escort scene's panel (PanelType.EscortPanel): the rob stamina, the escorts and refreshes left, the
/// marker that follows the local player's own cargo, a checked cargo's details with its rob (the
/// fight's preparation), the cargo list's refresh (its cooldown cleared for souls), the escort's
/// start (the cargo panel inside it) and the records, and the notice for a rob that could not start.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class EscortPanel : MonoBehaviour
{
    public GameObject selfCargoMark;
    public UILabel vitLabel;
    public UILabel escortTimesLabel;
    public UILabel refreshTimesLabel;
    public GameObject robInfo;
    public UILabel robName;
    public UILabel robCargo;
    public UILabel robLoot;
    public UILabel robTimes;
    public OpenClosePanel cargoPanel;
    public OpenClosePanel recordPanel;
    public UIGrid recordGrid;
    public UILabel recordTemplet;
    public UILabel noRecordLabel;

    /// <summary>
    /// The cargo transform that the marker tracks; while it is null the marker is hidden and
    /// LateUpdate leaves it where it is.
    /// </summary>
    Transform _selfCargo;
    OpenClosePanel _openClosePanel;
    // Set by a successful check of a cargo; the cargo's refresh that follows it shows its details.
    bool _isChecking;
    /// <summary>
    /// Owner of the cargo whose details are shown; it only means something after OnRefeshPlayer has
    /// filled the details, since OnClickRob selects whatever is stored here.
    /// </summary>
    long _robPlayerId;
    /// <summary>
    /// Pool of record rows: entry 0 is recordTemplet itself and later entries are its clones under
    /// recordGrid.
    /// </summary>
    List<UILabel> _recordLabels = new List<UILabel>();

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        // Every open resets the check state and redraws the counters, because UpdateInfo ignored
        // the events that arrived while the panel was closed.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        EscortMgr escortMgr = GameManager.Instance.EscortMgr;
        escortMgr.InitEvent += UpdateInfo;
        escortMgr.HealthChangedEvent += UpdateInfo;
        escortMgr.EscortTimesChangedEvent += UpdateInfo;
        escortMgr.RefeshPlayersEvent += UpdateInfo;
        escortMgr.EscortRobCargodEvent += OnRobCargo;
        escortMgr.RefeshPlayerEvent += OnRefeshPlayer;
        escortMgr.CurOpponentChangedEvent += OnCurOpponentChanged;
        escortMgr.EscortRecordEvent += OnEscortRecord;

        // The template starts hidden and is pooled as the first row, so the first record reuses it
        // instead of cloning it.
        recordTemplet.gameObject.SetActive(false);
        _recordLabels.Add(recordTemplet);
    }

    void OnDestroy()
    {
        // The unsubscriptions mirror Awake handler for handler; a handler left behind would keep
        // this destroyed panel reachable from EscortMgr and still be called.
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = GameManager.Instance;
        // Skipped when GameManager.Instance is null, since there is then no EscortMgr to
        // unsubscribe from.
        if (gameMgr != null)
        {
            EscortMgr escortMgr = gameMgr.EscortMgr;
            escortMgr.InitEvent -= UpdateInfo;
            escortMgr.HealthChangedEvent -= UpdateInfo;
            escortMgr.EscortTimesChangedEvent -= UpdateInfo;
            escortMgr.RefeshPlayersEvent -= UpdateInfo;
            escortMgr.EscortRobCargodEvent -= OnRobCargo;
            escortMgr.RefeshPlayerEvent -= OnRefeshPlayer;
            escortMgr.CurOpponentChangedEvent -= OnCurOpponentChanged;
            escortMgr.EscortRecordEvent -= OnEscortRecord;
        }
    }

    void OnPanelOpenStart(object param)
    {
        _isChecking = false;
        robInfo.SetActive(false);
        UpdateInfo();
    }

    void UpdateInfo()
    {
        // Four EscortMgr events share this method; while the panel is closed the labels stay stale
        // until OnPanelOpenStart redraws them.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        EscortMgr escortMgr = GameManager.Instance.EscortMgr;
        // Each label is a localized format string fetched by text id; here the arguments are the
        // rest stamina and the UpperLimitVit of the bounded setting.
        vitLabel.text = string.Format(LanUtil.GetLanStr(101530), escortMgr.EscortVitRestNum, EscortMgr.GetThroughBoundedSetting().UpperLimitVit);
        escortTimesLabel.text = string.Format(LanUtil.GetLanStr(101531), escortMgr.EscortMainDetailInfo.EscortOverNum);
        refreshTimesLabel.text = string.Format(LanUtil.GetLanStr(101536), escortMgr.EscortMainDetailInfo.ChargeOverNum);
    }

    void OnRobCargo(EscortMgr.RobCargo result, EscortMgr.RobCargoType type)
    {
        // A failed start of the fight is the battle screen's; a failed check is told here.
        if (!_openClosePanel.IsOpened || type != EscortMgr.RobCargoType.Check)
        {
            return;
        }
        // Only Success arms the flag; any other result clears it, so a refresh that arrives after
        // a failed check cannot show details.
        _isChecking = result == EscortMgr.RobCargo.Success;
        if (!_isChecking)
        {
            robInfo.SetActive(false);
            ShowFailRobCargoNotice(result, type);
        }
    }

    void OnRefeshPlayer(long playerId, EscortMgr.CargoUpdateMode mode, bool checkNear)
    {
        // Only a Refresh-mode update with checkNear false, arriving after a successful check, is
        // taken as the checked cargo's details.
        if (!_isChecking || mode != EscortMgr.CargoUpdateMode.Refresh || checkNear)
        {
            return;
        }
        // The flag is cleared before the lookup, so one check shows details at most once, even
        // when the player can no longer be found.
        _isChecking = false;
        EscortMgr escortMgr = GameManager.Instance.EscortMgr;
        EscortMgr.EscortPlayer player = escortMgr.FindEscortPlayer(playerId);
        if (player == null)
        {
            return;
        }
        _robPlayerId = playerId;
        EscortPlayerDetailInfo info = player.Info;
        // The item name comes from the item config's text id and is used in both the cargo line
        // and the loot line.
        string itemName = LanUtil.GetLanStr(ConfigManager.Instance.Item.GetConfigById(info.ItemId).ItemName);
        robName.text = info.PlayerName;
        robCargo.text = string.Format(LanUtil.GetLanStr(101506), info.Star, itemName);
        robLoot.text = string.Format(LanUtil.GetLanStr(101508), info.ItemCount, itemName);
        robTimes.text = string.Format(LanUtil.GetLanStr(101532), info.RobNumber, escortMgr.EscortMainDetailInfo.RobAllNumber);
        robInfo.SetActive(true);
    }

    /// <summary>
    /// Robs the checked cargo: its owner becomes the opponent, whose change opens the fight's
    /// preparation.
    /// </summary>
    public void OnClickRob()
    {
        // The details are hidden at once; the fight preparation opens only when EscortMgr raises
        // CurOpponentChanged.
        robInfo.SetActive(false);
        GameManager.Instance.EscortMgr.SelectOpponent(_robPlayerId);
    }

    void OnCurOpponentChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        GameManager gameMgr = GameManager.Instance;
        EscortMgr escortMgr = gameMgr.EscortMgr;
        // The preparation is reset with EscortMgr's fighting characters and opponent group before
        // the battle panel opens, and this panel's OpenClosePanel is passed along.
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Escort, escortMgr.FightingCharacterList, escortMgr.OpponetFightGroup, null);
        UIManager.Instance.OpenPanel(PanelType.MulitipleBattlePanel, false, null, _openClosePanel);
    }

    public void OnClickEscort()
    {
        cargoPanel.Open();
    }

    public void OnClickRefresh()
    {
        EscortMgr escortMgr = GameManager.Instance.EscortMgr;
        // Any result other than the two handled below gets no message here.
        EscortMgr.ChageCargoResult result = escortMgr.ReqChageCargo();
        if (result == EscortMgr.ChageCargoResult.NotEnoughTimes)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(101533), null);
        }
        else if (result == EscortMgr.ChageCargoResult.InCD)
        {
            string message = string.Format(LanUtil.GetLanStr(101535), escortMgr.EscortMainDetailInfo.ClearChargeTimeCost);
            // Confirming calls ClearRefreshTime with true; the message shows ClearChargeTimeCost.
            AlertMgr.Instance.OpenYesOrNoPanel(message, ClearRefreshTime, null, null, true);
        }
    }

    void ClearRefreshTime(bool yes)
    {
        if (!yes)
        {
            return;
        }
        // Only SoulNotEnough gets a message here; every other result passes silently.
        EscortMgr.ClearTimeResult result = GameManager.Instance.EscortMgr.ReqClearChageTime(EscortMgr.ClearTimeType.Change);
        if (result == EscortMgr.ClearTimeResult.SoulNotEnough)
        {
            AlertMgr.Instance.NoticeRechargeSoul();
        }
    }

    public void OnClickRecord()
    {
        // The record panel opens at once, and OnEscortRecord fills it when EscortRecordEvent
        // fires.
        recordPanel.Open();
        GameManager.Instance.EscortMgr.ReqEscortRecord();
    }

    void OnEscortRecord()
    {
        List<string> records = GameManager.Instance.EscortMgr.EscortRecord;
        noRecordLabel.gameObject.SetActive(records.Count == 0);
        // Rows are reused by index and cloned only past the end of the pool. For example, 3
        // records with a pool of 1 reuse the template for row 0 and clone rows 1 and 2; a later
        // reply with 1 record then hides rows 1 and 2 again.
        for (int i = 0; i < records.Count; i++)
        {
            UILabel row;
            if (i < _recordLabels.Count)
            {
                row = _recordLabels[i];
            }
            else
            {
                // Clones are parented under the grid and kept in the pool; this code never
                // destroys them.
                row = (UILabel)Instantiate(recordTemplet);
                row.transform.parent = recordGrid.transform;
                _recordLabels.Add(row);
            }
            row.text = records[i];
            row.gameObject.SetActive(true);
        }
        for (int i = records.Count; i < _recordLabels.Count; i++)
        {
            _recordLabels[i].gameObject.SetActive(false);
        }
        // Asks the UIGrid to lay out the changed set of visible rows.
        recordGrid.repositionNow = true;
    }

    public void OnClickClose()
    {
        MainSceneUIManager.Instance.ClosePanel(PanelType.EscortPanel);
    }

    /// <summary>
    /// null when the player has no cargo on the road; the marker shows only while there is one.
    /// </summary>
    public void SetSelfCargoFollow(Transform cargo)
    {
        _selfCargo = cargo;
        // selfCargoMark is null-checked here and in LateUpdate, so the panel still works when no
        // marker is assigned.
        if (selfCargoMark != null)
        {
            selfCargoMark.SetActive(cargo != null);
        }
    }

    /// <summary>
    /// LateUpdate runs after all Update calls, so the marker lands on the cargo's position as it
    /// was moved this frame.
    /// </summary>
    void LateUpdate()
    {
        if (_selfCargo != null && selfCargoMark != null)
        {
            selfCargoMark.transform.position = _selfCargo.position;
        }
    }

    /// <summary>
    /// Shows why a rob failed, with the texts the escort scene uses for the same results; other
    /// results are only logged.
    /// </summary>
    public static void ShowFailRobCargoNotice(EscortMgr.RobCargo result, EscortMgr.RobCargoType type)
    {
        int textId;
        // Only NoTeam and VitNotEnough map to a tip; any other result, Success included, is logged
        // with its type and shows nothing.
        switch (result)
        {
            case EscortMgr.RobCargo.NoTeam:
                textId = 101534;
                break;
            case EscortMgr.RobCargo.VitNotEnough:
                textId = 101521;
                break;
            default:
                Debug.Log(string.Format("Rob cargo failed: {0} ({1})", result, type));
                return;
        }
        Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(textId), null);
    }
}
