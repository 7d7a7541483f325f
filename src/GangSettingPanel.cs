/*
 * Gang settings menu: shows the captain-settings and apply-handling buttons only when GangManager
 * grants those rights, and each button closes this panel before opening its target. Visibility is
 * recomputed when the panel starts opening, and on gang-detail or own-job changes only while it is
 * open. Leaving the gang goes through a yes/no alert, and ExitGang is called only on yes.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangSettingPanel : MonoBehaviour
{
    public UIButton dealApplyBtn;
    public UIButton captainSettingBtn;
    public UIButton exitGangBtn;
    public UIGrid gangSettingGrid;
    
    private OpenClosePanel _openClosePanel;
    
    private void Awake()
    {
        if (dealApplyBtn == null || captainSettingBtn == null || exitGangBtn == null || gangSettingGrid == null)
        {
            if(Global.DEBUG)
                Debug.LogError("Components not bind properly!");
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // _openClosePanel stays null when Awake returns early, and OnDestroy checks it for that
        // case.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.OnGangDetailChangeEvent += OnGangDetailInfoChanged;
        gangMgr.OnSelfJobChangedEvent += OnSelfJobChanged;

        EventDelegate.Add(dealApplyBtn.onClick, OnDealApply);
        EventDelegate.Add(captainSettingBtn.onClick, OnCaptainSettingClick);
        EventDelegate.Add(exitGangBtn.onClick, OnExitGangClick);
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnGangDetailChangeEvent -= OnGangDetailInfoChanged;
            gameMgr.GangMgr.OnSelfJobChangedEvent -= OnSelfJobChanged;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        UpdateGangAuthority();
    }

    private void OnGangDetailInfoChanged()
    {
        // Changes while closed are skipped, and the next open recomputes both buttons anyway.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateGangAuthority();
    }

    private void OnSelfJobChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateGangAuthority();
    }

    private void UpdateGangAuthority()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // The grid is repositioned only if a button's visibility actually changed. Example: when
        // the player becomes captain, the captain button goes from inactive to active,
        // needReposition turns true and the grid lays out its children again.
        bool needReposition = false;

        GameObject captainBtn = captainSettingBtn.gameObject;
        bool isCaptainActive = captainBtn.activeSelf;
        bool captainPremisson = gangMgr.SelfIsCaptain();
        // Compares against activeSelf, so a button whose own flag is on counts as shown even under
        // an inactive parent.
        if (captainPremisson != isCaptainActive)
        {
            captainSettingBtn.gameObject.SetActive(captainPremisson);
            needReposition = true;
        }

        GameObject dealApplyNode = dealApplyBtn.gameObject;
        bool isDealApplyActive = dealApplyNode.activeSelf;
        bool dealApplyPremisson = gangMgr.CanDealApplyer();
        if (dealApplyPremisson != isDealApplyActive)
        {
            dealApplyBtn.gameObject.SetActive(dealApplyPremisson);
            needReposition = true;
        }

        if (needReposition)
        {
            gangSettingGrid.Reposition();
        }
    }

    private void OnDealApply()
    {
        _openClosePanel.Close();
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangApplyListPanel, false, null, null);
    }

    private void OnCaptainSettingClick()
    {
        _openClosePanel.Close();
        var uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.CaptainSettingPanel, false, null, null);
    }
    
    // 退出番队
    private void OnExitGangClick()
    {
        // The settings panel closes before the confirmation appears, so answering no leaves both
        // closed.
        _openClosePanel.Close();
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4626), OnExitGang, null, null, true);
    }

    private void OnExitGang(bool yesOrNo)
    {
        if(yesOrNo)
        {
            Singleton<GameManager>.Instance.GangMgr.ExitGang();
        }
    }
}
