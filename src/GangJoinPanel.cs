/*
 * Drives the join-gang panel. When its OpenClosePanel starts opening, it opens the guild list; the
 * create button opens the contact panel. Join results from GangJoinMgr are shown as tips, but only
 * while this panel is open.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangJoinPanel : MonoBehaviour
{
    public OpenClosePanel guildListPanel;
    public OpenClosePanel createPanel;
    public UIButton createBtn;

    private OpenClosePanel openClosePanel;

    private void Awake()
    {
        // If any binding is missing, Awake returns before caching openClosePanel or subscribing,
        // and OnDestroy's null check covers that case.
        if (guildListPanel == null ||
            createPanel == null ||
            createBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangJoinPanel Bind Error: bind objects can not be null.");
            }
            return;
        }
        openClosePanel = GetComponent<OpenClosePanel>();

        openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        // Subscribed for the component's whole lifetime, whether or not the panel is open, and
        // removed in OnDestroy.
        Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.OnJoinGangResultEvent += OnJoinGangResult;

        EventDelegate.Add(createBtn.onClick, OnCreateClick);
    }

    private void OnDestroy()
    {
        if (openClosePanel != null)
        {
            openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.GangJoinMgr.OnJoinGangResultEvent -= OnJoinGangResult;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        guildListPanel.Open();
    }

    private void OnJoinGangResult(GangOperationResult result)
    {
        // Results that arrive while the panel is closed are dropped without a tip.
        if (!openClosePanel.IsOpened) return;

        switch (result)
        {
            case GangOperationResult.Success:
                // Success picks between two tips by the selected gang's ApplyFlag: 1 selects one
                // message, and any other value selects the other.
                GangInfo gangInfo = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.CurSelectedGang;
                if (gangInfo.ApplyFlag == 1)
                {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4713));
                }
                else
                {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4695));
                }

                break;

            case GangOperationResult.AlreadyHasGang:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4606));

                break;

            case GangOperationResult.AlreadyApplyed:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4557));

                break;

            case GangOperationResult.MemberCountExceeded:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4605));

                break;

            case GangOperationResult.PlayerLevelNotEnough:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4614));

                break;

            case GangOperationResult.ApplyerCountExceeded:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4615));

                break;

            case GangOperationResult.GangNotExist:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4558));

                break;

            // Any result not listed above shows nothing.
            default:
                break;
        }
    }

    //帮会创建按钮逻辑
    private void OnCreateGang()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The create panel is opened before this panel is closed.
        uiMgr.OpenPanel(PanelType.CreateGangPanel, false);
        uiMgr.ClosePanel(PanelType.GangJoinPanel);
    }

    //加入帮会界面“查找”按钮
    private void OnSearchClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.JoinGangSearchPanel, false);
    }

    //点击创建按钮后弹出的“联系会长”界面
    private void OnCreateClick()
    {
        createPanel.Open();
    }
}
