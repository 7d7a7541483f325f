/*
 * Mail window with a recycled wrap list of MailItem rows and a MailContent view, driven by MailMgr
 * events. Rows are collected into _mailList as the wrap content creates them, and OnUpdateItem
 * binds the row at a wrap index to the mail at a real index. When the panel opens or MailMgr
 * reports a new list, the list is resized, scrolled back to the start and the first mail is read.
 * Read events refresh the content and the matching row. Reward, error and button handlers turn
 * MailMgr results into the reward panel or tips. Events are bound in Awake and unbound in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class MailPanel : MonoBehaviour
{
    public UIButton btnClose;
    public UIWrapContent wrapMail;
    public UILabel labNomail;

    public MailContent mailContentPanel;
    public UIScrollView scrollView;
    public UIButton btnGetAllAttch;
    public UIButton btnDelAll;

    /// <summary>
    /// Rows collected from the wrap content, indexed by the wrapIndex OnUpdateItem receives.
    /// </summary>
    private List<MailItem> _mailList = new List<MailItem>();

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if (btnClose == null ||
            wrapMail == null ||
            labNomail == null ||
            mailContentPanel == null ||
            scrollView == null ||
            btnGetAllAttch == null ||
            btnDelAll == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MailPanel component not bind!");
            }
        }
        BindEvent();
    }

    void OnDestroy()
    {
        UnBindEvent();
    }

    // 刷新所有列表
    void SetAllMailList()
    {
        MailMgr mailMgr = Singleton<GameManager>.Instance.MailMgr;
        List<MailInfo> mailList = mailMgr.MailInfo;
        // 显示无月没有邮件，一定要放在这
        labNomail.text = LanUtil.GetLanStr(3001);
        labNomail.gameObject.SetActive(mailList.Count == 0);
        // When the count is unchanged, the rows are redrawn with ForceUpdateItemList; otherwise
        // the new last index is assigned. An empty list gives MaxIndex −1.
        if (wrapMail.MaxIndex == mailList.Count - 1)
        {
            wrapMail.ForceUpdateItemList();
        }
        else
        {
            wrapMail.MaxIndex = mailList.Count - 1;
        }
        // Get All is enabled only while MailMgr reports mail with attachments.
        btnGetAllAttch.isEnabled = mailMgr.HasAttachMail;
    }

    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Ignores row updates while closed. wrapIndex picks the row, and realIndex picks the mail.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        List<MailInfo> mailList = Singleton<GameManager>.Instance.MailMgr.MailInfo;
        _mailList[wrapIndex].SetMailItem(realIndex, mailList[realIndex].MailId);
    }

    void OnInitItemList()
    {
        // Rebuilds _mailList from the wrap content's current rows in ItemList order.
        _mailList.Clear();

        List<Transform> creatItemList = wrapMail.ItemList;
        for (int i = 0; i < creatItemList.Count; i++)
        {
            Transform item = creatItemList[i];
            MailItem mailItem = item.GetComponent<MailItem>();
            _mailList.Add(mailItem);
        }
    }

    void OnAddItem(Transform item)
    {
        MailItem mailItem = item.GetComponent<MailItem>();
        _mailList.Add(mailItem);
    }

    void OnPanelStartOpen(object param)
    {
        OnUpdateMailList();
    }

    /// <summary>
    /// After a list refresh, an empty list clears the content; otherwise the first mail in the list
    /// is opened and its toggle selected.
    /// </summary>
    void OnUpdateMailList()
    {
        // Returns early while closed; this also covers the open-start event, since it calls in
        // here.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        SetAllMailList();
        
        scrollView.ResetPosition();

        if (Singleton<GameManager>.Instance.MailMgr.MailInfo.Count == 0)
        { 
            mailContentPanel.RefreshMailContent();
        }
        else
        { 
            // _mailList holds recycled wrap rows, not mails in list order, so the first mail's id
            // is matched across all rows.
            long firstMailId = Singleton<GameManager>.Instance.MailMgr.MailInfo[0].MailId; 
            // Finds the row currently showing the first mail. If no row shows it, nothing is
            // opened.
            for (int i = 0; i < _mailList.Count; i++)
            {     
                if(firstMailId == _mailList[i].MailId)
                {
                    // Only sends the read request; content is shown when MailMgr raises
                    // OnReadMailEvent, which reaches OnReadMail below.
                    _mailList[i].OnReadMail();
                    UIToggle uiToggle = _mailList[i].btnBack.GetComponent<UIToggle>();
                    uiToggle.Set(true);
                }
            }
        }
    }

    /// <summary>
    /// Runs from MailMgr's read event. It redraws the content for that mail and refreshes every row
    /// showing it, so its marker changes from new to viewed.
    /// </summary>
    void OnReadMail(long mailId)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // 阅读邮件
        mailContentPanel.RefreshMailContent(mailId);
        for (int j = 0; j < _mailList.Count; j++)
        {
            MailItem mailItem = _mailList[j];
            if (mailItem.MailId == mailId)
            {
                // 刷新剩余界面
                mailItem.Refresh();
            }
        }
    }

    void OnGetReward(List<ItemInfo> rewardList)
    {
        // Rewards are shown only if this panel is active in the hierarchy and the reward panel
        // exists with a RewardPanel component. The reward panel is opened before it is filled.
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        OpenClosePanel tempPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        if (tempPanel == null)
        {
            return;
        }
		RewardPanel rewardPanel = tempPanel.GetComponent<RewardPanel>();
        if (rewardPanel == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("RewardPanel is missing");
            }
            return; 
        }
		tempPanel.Open();
		rewardPanel.UpdateReward(rewardList, null);

    }

    public void OnOpenMainPanel()
    {
        // Closing goes through the scene UI manager; without one, the click does nothing.
        MainSceneUIManager sceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (sceneUIManager != null)
        {
            sceneUIManager.ClosePanel(PanelType.MailPanel);
        }
    }

    void OnGetAllAttach()
    {
        // An empty mail list shows a tip and sends no request. Of the results, only FullItem and
        // NoAttach show tips.
        if (Singleton<GameManager>.Instance.MailMgr.MailInfo.Count == 0)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160015));
            return;
        }
        ItemInfo errorItem;

        MailMgr.GetAttachResult result = Singleton<GameManager>.Instance.MailMgr.ReqGetAllMailAttachMessage(out errorItem);
        if (result == MailMgr.GetAttachResult.FullItem)
        {
            ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(errorItem.ItemId);
            string itemName = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(config.ItemName));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(itemName);
        }
        else if (result == MailMgr.GetAttachResult.NoAttach)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(200036));
        }
    }

    void OnDelAll()
    {
        // A false return shows the same tip used for a missing mail.
        bool result = Singleton<GameManager>.Instance.MailMgr.ReqBatchDeleteMailMessage();
        if (!result)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160015));
        }
    }
    // 错误提示
    private void OnError(int errorId)
    {
        // Only the five mail error codes below show tips; other codes and errors raised while the
        // panel is closed are ignored.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        MessageError messageError = (MessageError)errorId;

        if (messageError == MessageError.MAIL_NOT_EXIST)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160015));
        }
        else if (messageError == MessageError.MAIL_ATTACH_EXIST)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160016));
        }
        else if (messageError == MessageError.MAIL_ATTACH_NOT_EXIST)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160017));
        }
        else if (messageError == MessageError.MAIL_ATTACH_RECEIVIED)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160018));
        }
        else if (messageError == MessageError.MAIL_NOT_READ)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160019));
        }
    }

    private void BindEvent()
    {
        // _openClosePanel is set here, and OnUpdateItem, OnUpdateMailList, OnReadMail and OnError
        // need it, so BindEvent must run before they can be called.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        wrapMail.onInitializeItem += OnUpdateItem;
        wrapMail.OnInitItemList += OnInitItemList;
        wrapMail.OnAddItemEvent += OnAddItem;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MailMgr.OnUpdateMailListEvent += OnUpdateMailList;
        gameMgr.MailMgr.OnReadMailEvent += OnReadMail;
        gameMgr.MailMgr.OnGetRewardEvent += OnGetReward;
        gameMgr.MailMgr.OnErrorEvent += OnError;

        EventDelegate.Add(btnClose.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnGetAllAttch.onClick, OnGetAllAttach);
        EventDelegate.Add(btnDelAll.onClick, OnDelAll);
    }

    private void UnBindEvent()
    {

        // Each source is checked before unsubscribing, so teardown still works when a reference or
        // the GameManager singleton is gone.
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if (wrapMail != null)
        {
            wrapMail.onInitializeItem -= OnUpdateItem;
            wrapMail.OnInitItemList -= OnInitItemList;
            wrapMail.OnAddItemEvent -= OnAddItem;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MailMgr.OnUpdateMailListEvent -= OnUpdateMailList;
            gameMgr.MailMgr.OnReadMailEvent -= OnReadMail;
            gameMgr.MailMgr.OnGetRewardEvent -= OnGetReward;
            gameMgr.MailMgr.OnErrorEvent -= OnError;
        }

    }
}
