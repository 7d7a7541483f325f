/*
 * Lets the player lend a character to the gang as support, and lists the gang's support characters
 * sorted by fighting power. Opening refreshes the list and subscribes to character-selection
 * events; closing unsubscribes, so picks are only handled while the panel is up. The send button
 * opens the character selector. A pick asks for confirmation, and confirming calls StartSupport;
 * the outcome arrives through GangManager events and is shown as tips. UpdateCurrentAssist
 * switches between showing the player's current support entry and the send button.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangAssistPanel : MonoBehaviour {
    #region 成员变量
    /// <summary>
    /// The character to send. It defaults to the first character when the selector opens and is
    /// overwritten by each confirmed-unlocked pick.
    /// </summary>
    private int _selfCharacterId;

    /// <summary>
    /// Tracks whether OnCharacterSelected is subscribed, so opening twice does not subscribe twice
    /// and unsubscribing happens at most once.
    /// </summary>
    private bool _isRegisterSelectEvent;

    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// Row pool with the hidden template at slot 0. It grows as needed and surplus rows are hidden,
    /// never destroyed.
    /// </summary>
    private List<AssistCharacterInfo> _assistCharacterInfoList = new List<AssistCharacterInfo>();
    #endregion

    #region 脚本工具生成代码
    public UIButton closeBtn;
    public UIButton sendAssistBtn;
    public UIGrid grid;
    public UIScrollView scrollView;
    public AssistCharacterInfo template_assitInfo;
    public OpenClosePanel myAssistInfoPanel;
    #endregion

    void Awake()
    {
        if(closeBtn == null||sendAssistBtn == null||grid == null ||scrollView == null || template_assitInfo == null||myAssistInfoPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnStartOpenPanel;
        _selfOpenClosePanel.OnCloseStartEvent += OnStarClosePanel;

        GangManager manager = GameManager.Instance.GangMgr;
        manager.OnSupportCharacterInfoChangedEvent += UpdatePanel;
        manager.OnSingleSupportCharacterChangedEvent += OnSingleSupportCharacterChanged;
        manager.OnStartSupportResultEvent += OnStartSupportResult;
        manager.OnStopSupportResultEvent += OnStopSupportResult;
        manager.OnSelfInfoChangedEvent += UpdateCurrentAssist;

        EventDelegate.Add(closeBtn.onClick, OnCloseBtnClick);
        EventDelegate.Add(sendAssistBtn.onClick, OnSendAssistBtnClick);

        // The template is hidden here but stays in the pool, so UpdateAssistCharacters reactivates
        // it as the first row when there is data.
        template_assitInfo.gameObject.SetActive(false);
        _assistCharacterInfoList.Add(template_assitInfo);

        // Rows are ordered by SortAssistCharacter whenever the grid repositions.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort += SortAssistCharacter;
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnStartOpenPanel;
        }
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnSupportCharacterInfoChangedEvent -= UpdatePanel;
            gameMgr.GangMgr.OnSingleSupportCharacterChangedEvent -= OnSingleSupportCharacterChanged;
            gameMgr.GangMgr.OnStartSupportResultEvent -= OnStartSupportResult;
            gameMgr.GangMgr.OnStopSupportResultEvent -= OnStopSupportResult;
            gameMgr.GangMgr.OnSelfInfoChangedEvent -= UpdateCurrentAssist;

            if(_isRegisterSelectEvent)
            {
                // Clears a selection subscription still active if the panel is destroyed while
                // open.
                gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
                _isRegisterSelectEvent = false;
            }
        }
    }

    /// <summary>
    /// The panel is refreshed first, then scrolled back to its start.
    /// </summary>
    void OnStartOpenPanel(object param)
    {
        UpdatePanel();
        scrollView.ResetPosition();

        if(!_isRegisterSelectEvent)
        {
            GameManager.Instance.SelectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
            _isRegisterSelectEvent = true;
        }
    }

    void OnStarClosePanel()
    {
        if(_isRegisterSelectEvent)
        {
            GameManager.Instance.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
            _isRegisterSelectEvent = false;
        }
    }

    void OnSingleSupportCharacterChanged(SupportCharacterChangeType type, long playerId)
    {
        UpdatePanel();
    }

    void OnCloseBtnClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    /// <summary>
    /// The selector is configured through SelectCharacterMgr.Init before being opened; picks come
    /// back through OnCharacterSelected.
    /// </summary>
    void OnSendAssistBtnClick()
    {
        _selfCharacterId = GameManager.Instance.MainPlayer.CharacterList[0].Info.CharId;
        SelectCharacterMgr manager = GameManager.Instance.SelectCharacterMgr;
        manager.Init(SelectCharacterShowType.ShowUnlockUsedLimit, 0, null, true, false, 3);

        UIManager.Instance.OpenPanel(PanelType.CharacterSelectPanel, false);
    }

    void OnCharacterSelected(int id, SelectState state)
    {
        // Ignores events while this panel is closed and any state other than Select, such as
        // deselection.
        if (!_selfOpenClosePanel.IsOpened || state != SelectState.Select)
            return;

        // Locked characters are ignored without feedback.
        bool isUnlock = GameManager.Instance.MainPlayer.IsCharacterUnlocked(id);
        if (isUnlock)
        {
            _selfCharacterId = id;
            // The id is kept so the confirmation callback knows which character to send or to
            // unselect.
            AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4688), OnSelectConfirmClose);
        }
    }
    void OnSelectConfirmClose(bool isTrue)
    {
        if(isTrue)
        {
            // The selector is closed before the request is sent. Only SupportUsing is reported
            // here as an immediate tip.
            UIManager.Instance.ClosePanel(PanelType.CharacterSelectPanel, false);
            GangManager manager = GameManager.Instance.GangMgr;
            SupportOperationResult result = manager.StartSupport(_selfCharacterId);
            if(result == SupportOperationResult.SupportUsing)
            {
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4613));
            }
        }
        else
        {
            // Declining undoes the pick in the selector so it stays open with nothing selected.
            GameManager.Instance.SelectCharacterMgr.UnselectCharacter(_selfCharacterId);
        }
    }

    void OnStartSupportResult(GangOperationResult result)
    {
        switch(result)
        {
            case GangOperationResult.Success:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
                // After a successful start, the current-support display is refreshed.
                UpdateCurrentAssist();
                break;
            case GangOperationResult.SupportInCD:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4813));
                break;
            case GangOperationResult.CharacterNotExist:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4612));
                break;
            case GangOperationResult.AlreadySupport:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4611));
                break;
            case GangOperationResult.SystemError:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616));
                break;
            case GangOperationResult.InvalidParam:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617));
                break;
            default:
                if (Global.DEBUG)
                {
                    Debug.LogWarning("StartAssistError result: " + result + " ");
                }
                break;
        }
    }

    void OnStopSupportResult(GangOperationResult result)
    {
        switch(result)
        {
            // A successful stop shows no tip here.
            case GangOperationResult.Success:
                break;
            case GangOperationResult.SupportInCD:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4813));
                break;
            case GangOperationResult.AlreadySupport:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4611));
                break;
            case GangOperationResult.SystemError:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616));
                break;
            case GangOperationResult.InvalidParam:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617));
                break;
            default:
                if (Global.DEBUG)
                {
                    Debug.LogWarning("StartAssistError result: " + result + " ");
                }
                break;
        }
    }

    /// <summary>
    /// The list and the current-support state are refreshed together; both return early while the
    /// panel is closed.
    /// </summary>
    void UpdatePanel()
    {
        UpdateAssistCharacters();
        UpdateCurrentAssist();
    }

    void UpdateAssistCharacters()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        List<GangSupportCharacterInfo> supportCharacterList = GameManager.Instance.GangMgr.SupportCharacterList;
        int instanceCount = _assistCharacterInfoList.Count;
        AssistCharacterInfo assistCharacter;
        int i = 0;
        // Same index-based pooling as the applicant list. Rows up to the old pool size are reused,
        // clones are created past it, and leftover rows are deactivated.
        for (i = 0; i < supportCharacterList.Count; i++)
        {
            if (i < instanceCount)
            {
                assistCharacter = _assistCharacterInfoList[i];
            }
            else
            {
                assistCharacter = Instantiate(template_assitInfo) as AssistCharacterInfo;

                Transform trans = assistCharacter.transform;
                trans.parent = grid.transform;
                trans.localScale = template_assitInfo.transform.localScale;

                _assistCharacterInfoList.Add(assistCharacter);
            }
            assistCharacter.gameObject.SetActive(true);
            assistCharacter.SetInstance(supportCharacterList[i]);
        }
        for (; i < instanceCount; i++)
        {
            _assistCharacterInfoList[i].gameObject.SetActive(false);
        }
        // Reposition also applies the custom sort.
        grid.Reposition();
    }

    void UpdateCurrentAssist()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        GangManager manager = GameManager.Instance.GangMgr;
        // While supporting, the player's support entry is shown and the send button hidden;
        // otherwise the reverse.
        if (manager.IsSupporting)
        {
            myAssistInfoPanel.Open();
            sendAssistBtn.gameObject.SetActive(false);
        }
        else
        {
            myAssistInfoPanel.Close(false);
            sendAssistBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sorts by descending fighting power, then descending level. For example, fighting 500 against
    /// 300 returns -1, so a comes first. With equal fighting and levels 20 against 25, it returns
    /// 1, so b comes first.
    /// </summary>
    static int SortAssistCharacter(Transform a, Transform b)
    {
        long aPlayerId = a.GetComponent<AssistCharacterInfo>().PlayerId;
        long bPlayerId = b.GetComponent<AssistCharacterInfo>().PlayerId;

        GangManager mananger = GameManager.Instance.GangMgr;

        // Every row's player id must resolve to support info and member info, or these lookups
        // would be dereferenced on null.
        int aFighting = mananger.GetGangSupportCharacterInfo(aPlayerId).BaseInfo.Fighting;
        int bFighting = mananger.GetGangSupportCharacterInfo(bPlayerId).BaseInfo.Fighting;

        if (aFighting != bFighting)
        {
            return (aFighting > bFighting) ? -1 : 1;
        }

        int aLevel = mananger.GetGangMemberInfoByPlayerID(aPlayerId).Level;
        int bLevel = mananger.GetGangMemberInfoByPlayerID(bPlayerId).Level;

        return (aLevel > bLevel) ? -1 : 1;
    }
}
