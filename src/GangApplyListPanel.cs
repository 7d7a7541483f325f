/*
 * Shows the gang's pending join applications as a pooled list of rows, with a count label, a close
 * button and a refuse-all button. It redraws when the panel starts opening and when GangApplyerMgr
 * reports that its list changed. Both handlers do nothing while the panel is closed. Results of
 * handling an application come back through GangApplyerMgr and are shown as tips. Subscriptions to
 * the panel and the manager are added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangApplyListPanel : MonoBehaviour {

    #region 成员变量
    /// <summary>
    /// Stays null if Awake returned early; OnDestroy checks for that.
    /// </summary>
    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// Row pool. Slot 0 is the template itself, so the first application reuses the scene object.
    /// The pool only grows; surplus rows are hidden.
    /// </summary>
    private List<GangApplyerInfoPanel> _applyerInfoPanelList = new List<GangApplyerInfoPanel>();
    #endregion

    #region 脚本工具生成的代码
    public GangApplyerInfoPanel template_Info;
    public UIGrid grid;
    public UIScrollView scrollView;
    public UIButton closeBtn;
    public UIButton allRefuseBtn;
    public UILabel maxCountLbl;
    #endregion

    void Awake()
        
    {

        if(template_Info == null||grid == null||scrollView == null||closeBtn == null||allRefuseBtn == null||maxCountLbl == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GangApplyerMgr mgr = GameManager.Instance.GangMgr.GangApplyerMgr;
        mgr.OnDealApplyResultEvent += OnDealApplyResult;
        mgr.OnApplyerListChangeEvent += UpdateApplyerList;

        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
        EventDelegate.Add(allRefuseBtn.onClick, OnRefuseAllClick);
        _applyerInfoPanelList.Add(template_Info);
    }

    void OnDestroy()
    {
        if(_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        // The manager may already be gone during shutdown, so unsubscribing is skipped then.
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            GangApplyerMgr mgr = gameMgr.GangMgr.GangApplyerMgr;
            mgr.OnDealApplyResultEvent -= OnDealApplyResult;
            mgr.OnApplyerListChangeEvent -= UpdateApplyerList;
        }
    }

    void OnPanelStartOpen(object param)
    {
        UpdateApplyerList();
    }

    void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    void OnRefuseAllClick()
    {
        AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4716),OnRefuseAllConfirm);
    }

    /// <summary>
    /// Declining the dialog does nothing. Confirming asks the manager to reject every applicant at
    /// once through DealApplyer(false).
    /// </summary>
    void OnRefuseAllConfirm(bool isYes)
    {
        if(isYes)
        {
            GangApplyerMgr mgr = GameManager.Instance.GangMgr.GangApplyerMgr;
            mgr.DealApplyer(false);
        }
    }

    void OnDealApplyResult(GangOperationResult result,long gangId)
    {
        // Results arriving while the panel is closed are dropped without a tip.
        if(!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        switch(result)
        {
            case GangOperationResult.Success:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
                break;
            case GangOperationResult.NoLimit:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4603));
                // On this result the panel closes itself after showing the tip.
                _selfOpenClosePanel.ClosePanel();
                break;
            case GangOperationResult.PlayerNotExist:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4604));
                break;
            case GangOperationResult.MemberCountExceeded:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4605));
                break;
            case GangOperationResult.AlreadyHasGang:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4606));
                break;
            case GangOperationResult.PlayerLevelNotEnough:
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4614));
                break;
        }
        // Results not listed show no tip but still re-lay out the grid.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    void UpdateApplyerList()
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        GangApplyerMgr mgr = GameManager.Instance.GangMgr.GangApplyerMgr;
        List<GangApplyerInfo> applyerInfoList = mgr.ApplyerInfoList;

        // Pool size captured before the loop, so rows added inside it are not hidden by the second
        // loop.
        int instanceCount = _applyerInfoPanelList.Count;
        GangApplyerInfoPanel applyerPanel;

        // The cap comes from the config entry with id 1. For example, 3 applications against a cap
        // of 50 fill the count text with 3 and 50.
        GangSetting gangConfig = ConfigManager.Instance.GangSettings.FindConfigById(1);
        maxCountLbl.text = string.Format(LanUtil.GetLanStr(1004), applyerInfoList.Count,gangConfig.MaxGangCount);
        int i = 0;
        // Reuses pooled rows by index and clones the template only past the pool's end. For
        // example, with a pool of 2 and 5 applications, 3 clones are added; a later list of 1
        // hides rows 1 and 2.
        for(; i < applyerInfoList.Count; i++)
        {
            GangApplyerInfo applyerInfo = applyerInfoList[i];
            if(i < instanceCount)
            {
                applyerPanel = _applyerInfoPanelList[i];
            }
            else
            {
                applyerPanel = Instantiate(template_Info) as GangApplyerInfoPanel;

                Transform trans = applyerPanel.transform;
                trans.parent = grid.transform;
                // The local scale is copied from the template, so clones match it after
                // reparenting under the grid.
                trans.localScale = template_Info.transform.localScale;

                _applyerInfoPanelList.Add(applyerPanel);
            }
            applyerPanel.gameObject.SetActive(true);
            applyerPanel.UpdateInfo(applyerInfo);
        }
        for(; i < instanceCount; i++)
        {
            _applyerInfoPanelList[i].gameObject.SetActive(false);
        }

        // Refuse-all is disabled when there are no applications.
        allRefuseBtn.isEnabled = applyerInfoList.Count > 0;
        grid.Reposition();
        scrollView.ResetPosition();
    }
}
