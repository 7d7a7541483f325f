/*
 * Coordinates the girls screen: each time it starts opening, it shows the main list panel and
 * closes the detail panel. It can also close itself through the scene UI manager and open the
 * assist skill panel, passing its own panel control along.
 */
using UnityEngine;

/// <summary>
/// 女孩面板
/// </summary>
public class GirlsPanel : MonoBehaviour
{
    // 主面板
    public OpenClosePanel mainPanel;

    // 详细信息面板
    public OpenClosePanel detailedPanel;

    // 自己的界面控件
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        // Without a main panel, Awake returns before subscribing, so opening the panel changes no
        // child panels.
        if (mainPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GirlsPanel init miss!");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void OnPanelStartOpen(object param)
    {
        mainPanel.Open(false, null, null);
        detailedPanel.Close(false);
    }

    /// <summary>
    /// 打开主面板
    /// </summary>
    public void OnOpenMainPanel()
    {
        MainSceneUIManager uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // When no scene UI manager exists, nothing closes.
        if (uiMgr != null)
        {
            uiMgr.ClosePanel(PanelType.GirlsPanel);
        }
    }

    /// <summary>
    /// 打开女孩协战技面板
    /// </summary>
    public void ShowAssistSkillPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.AssistSkillPanel, false, null, _openClosePanel);
    }
}
