/*
 * Shows the gang's event log in a text list, walking from the last entry backwards up to a
 * configured maximum count. The list is rebuilt when the panel starts opening and whenever the log
 * manager raises its change event while the panel is open. The close button closes the panel
 * through its OpenClosePanel.
 */
using UnityEngine;

/// <summary>
/// 帮派动态面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangLogPanel : MonoBehaviour
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton closeBtn;

    /// <summary>
    /// 信息列表
    /// </summary>
    public UITextList textList;

    /// <summary>
    /// 自身的开关面板控件
    /// </summary>
    private OpenClosePanel _selfOpenClosePanel;

    #region MonoBehaviour Callback

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        // 绑定检查
        if (closeBtn == null ||
            textList == null)
        {
            if (Global.DEBUG)
            {
                // On a missing binding the panel subscribes to nothing and wires no button.
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        // 开关面板
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;

        // 帮派动态更新
        GangLogMgr gangLogMgr = Singleton<GameManager>.Instance.GangMgr.GangLogMgr;
        // Log changes rebuild the list only while the panel is open; see UpdateLog.
        gangLogMgr.OnGangLogChangeEvent += UpdateLog;

        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
    }

    /// <summary>
    /// 析构
    /// </summary>
    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (null != gameManager)
        {
            gameManager.GangMgr.GangLogMgr.OnGangLogChangeEvent -= UpdateLog;
        }
    }

    /// <summary>
    /// 当面板开始打开
    /// </summary>
    /// <param name="param">传入参数</param>
    private void OnOpenPanelStart(System.Object param)
    {
        // paragraphHistory comes from the gang settings on each opening and also serves as the
        // display cap in UpdateLog.
        textList.paragraphHistory = Singleton<ConfigManager>.Instance.GangSetting.MaxLogCount;
        // The scroll value returns to 0 on each opening.
        textList.scrollValue = 0;

        UpdateLog();
    }

    #endregion

    #region UI Callback

    /// <summary>
    /// 当关闭按钮点击时
    /// </summary>
    private void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    #endregion

    /// <summary>
    /// 更新帮派日志
    /// </summary>
    private void UpdateLog()
    {
        // A closed panel ignores log changes, and the next opening rebuilds the list anyway.
        if (!this._selfOpenClosePanel.IsOpened)
        {
            return;
        }

        // 取日志，并显示最新的
        GangLogMgr gangLogMgr = Singleton<GameManager>.Instance.GangMgr.GangLogMgr;
        System.Collections.Generic.List<GangEventInfo> gangLogList = gangLogMgr.GangLogList;

        // The whole list is cleared and rebuilt rather than appended to.
        this.textList.Clear();
        int shownCount = 0;
        // The loop walks from the last entry backwards and stops once paragraphHistory entries are
        // shown; with 50 entries and a cap of 20 it starts at index 49 and stops after 20
        // non-empty strings.
        for (int i = gangLogList.Count - 1; i >= 0 && shownCount < this.textList.paragraphHistory; i--)
        {
            string gangLog = gangLogMgr.GetLogString(gangLogList[i]);
            // Entries that format to a null or empty string are skipped and do not count toward
            // the cap.
            if (!string.IsNullOrEmpty(gangLog))
            {
                this.textList.Add(gangLog);
                shownCount++;
            }
        }
    }
}
