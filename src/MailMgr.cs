/*
 * Keeps the client's copy of the mailbox and turns panel actions into server requests. The list
 * arrives whole in ResAllMailInfo, sorted newest first, and after that changes only through server
 * responses: new mails go to the front, confirmed reads and claims change Status in place, and
 * confirmed deletes remove entries. Request methods check the local list first and send nothing
 * when there is nothing to do. Responses report back through the events.
 */
using System.Collections.Generic;

/// <summary>
/// 邮件系统: keeps the mail list the server sends at login and pushes afterwards, and sends the
/// read, claim and delete requests of the mail panel. System mails carry language ids in place of
/// their subject, sender and content (IsNeedParse).
/// </summary>
public class MailMgr : GameSystem
{
    /// <summary>
    /// Success means only that the request was sent, not that the server granted it; the outcome
    /// arrives later in ResGetMailAttach or ResGetAllMailAttach.
    /// </summary>
    public enum GetAttachResult
    {
        Success,
        NoAttach,
        FullItem,
    }

    /// <summary>
    /// Replaced outright by ResAllMailInfo with the message's own list, so code must not hold on to
    /// this list object across logins.
    /// </summary>
    private List<MailInfo> _mailInfo = new List<MailInfo>();

    public event Callback OnUpdateMailListEvent;                 //邮件列表刷新
    public event Callback<long> OnReadMailEvent;                 //阅读邮件(或邮件状态改变)
    public event Callback<List<ItemInfo>> OnGetRewardEvent;      //领取附件获得的奖励
    public event Callback<int> OnErrorEvent;                     //错误码(MessageError)
    public event Callback OnNewMailStateChangedEvent;            //新邮件状态改变

    /// <summary>
    /// Subscribes to the protocol at construction, and Destroy removes the same seven handlers; a
    /// handler added here must be removed there too, or it outlives the manager.
    /// </summary>
    public MailMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResAllMailInfoMessage += ResAllMailInfo;
        protocol.OnResNewMailMessage += ResNewMail;
        protocol.OnResReadMailMessage += ResReadMail;
        protocol.OnResGetMailAttachMessage += ResGetMailAttach;
        protocol.OnResGetAllMailAttachMessage += ResGetAllMailAttach;
        protocol.OnResDeleteMailMessage += ResDeleteMail;
        protocol.OnResBatchDeleteMailMessage += ResBatchDeleteMail;
    }

    public override void Init()
    {
        // ErrorMgr is made after this manager, so its event is joined here.
        Singleton<GameManager>.Instance.ErrorMgr.OnErrorEvent += OnSystemError;
    }

    /// <summary>
    /// The mailbox has no unlock condition: its city button shows from the first start.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Mail, true);
        }
    }

    public override void OnLogout()
    {
        // Emptied so that HasNewMail and HasAttachMail report nothing for the old account until
        // the next full list arrives.
        _mailInfo.Clear();
    }

    public override void Destroy()
    {
        // Both singletons are null-checked before unsubscribing, so Destroy still completes when
        // either is already gone.
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        if (netWork != null)
        {
            Protocol protocol = netWork.Protocol;
            protocol.OnResAllMailInfoMessage -= ResAllMailInfo;
            protocol.OnResNewMailMessage -= ResNewMail;
            protocol.OnResReadMailMessage -= ResReadMail;
            protocol.OnResGetMailAttachMessage -= ResGetMailAttach;
            protocol.OnResGetAllMailAttachMessage -= ResGetAllMailAttach;
            protocol.OnResDeleteMailMessage -= ResDeleteMail;
            protocol.OnResBatchDeleteMailMessage -= ResBatchDeleteMail;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null && gameMgr.ErrorMgr != null)
        {
            gameMgr.ErrorMgr.OnErrorEvent -= OnSystemError;
        }
    }

    /// <summary>
    /// 邮件列表(新的在前)
    /// </summary>
    public List<MailInfo> MailInfo
    {
        // Exposes the live list; a caller that edits it directly bypasses the events the panels
        // rely on.
        get { return _mailInfo; }
    }

    public bool HasNewMail
    {
        // Only mails still in the New state count; a read mail with unclaimed attachments does
        // not, and HasAttachMail covers that case.
        get { return _mailInfo.Exists(mail => mail.Status == (int)global::MailInfo.MailStatus.New); }
    }

    /// <summary>
    /// True while some mail still has attachments to claim.
    /// </summary>
    public bool HasAttachMail
    {
        // Uses HasAttach, so a read but unclaimed mail counts and a Received one never does.
        get { return _mailInfo.Exists(HasAttach); }
    }

    public MailInfo GetMailInfoById(long mailId)
    {
        // Linear search that returns null when the id is not in the list; every caller checks for
        // null.
        return _mailInfo.Find(mail => mail.MailId == mailId);
    }

    /// <summary>
    /// System mails write language ids in place of the subject, sender and content.
    /// </summary>
    public static bool IsNeedParse(MailInfo mail)
    {
        int id;
        // A subject that parses as an int marks a system mail: "1203" gives true, "Welcome" gives
        // false, and a null mail or a null subject gives false.
        return mail != null && int.TryParse(mail.Subject, out id);
    }

    public static int ParseInt(string value)
    {
        int id;
        // TryParse leaves id at 0 on failure, so a non-numeric or null value gives 0 instead of
        // throwing.
        int.TryParse(value, out id);
        return id;
    }

    /// <summary>
    /// A new mail is marked read by the server first; one already read is shown at once.
    /// </summary>
    public void ReqReadMailMessage(long mailId)
    {
        MailInfo mail = GetMailInfoById(mailId);
        // A null mail falls through and the request is still sent, so an unknown id reaches the
        // server, comes back as -1 and is reported through CheckState.
        if (mail != null && mail.Status != (int)global::MailInfo.MailStatus.New)
        {
            if (OnReadMailEvent != null)
            {
                OnReadMailEvent(mailId);
            }
            return;
        }
        ReqReadMailMessage message = new ReqReadMailMessage();
        message.MailId = mailId;
        UnityNetWork.Instance.SendMessage(message);
    }

    /// <summary>
    /// Nothing is sent when the mail has nothing to claim or an item would go past its maximum;
    /// the item is given back for the tip.
    /// </summary>
    public GetAttachResult ReqGetMailAttachMessage(long mailId, out ItemInfo item)
    {
        item = null;
        MailInfo mail = GetMailInfoById(mailId);
        // Checks run cheapest first: a missing or already claimed mail returns NoAttach before the
        // inventory is consulted, and item is filled only by the full-item check.
        if (mail == null || !HasAttach(mail))
        {
            return GetAttachResult.NoAttach;
        }
        if (HasFullItem(mail.GetAttachInfo(), out item))
        {
            return GetAttachResult.FullItem;
        }
        ReqGetMailAttachMessage message = new ReqGetMailAttachMessage();
        message.MailId = mailId;
        UnityNetWork.Instance.SendMessage(message);
        return GetAttachResult.Success;
    }

    public GetAttachResult ReqGetAllMailAttachMessage(out ItemInfo item)
    {
        item = null;
        List<ItemInfo> attachList = new List<ItemInfo>();
        // Gathers the attachments of every claimable mail so that the full-item check sees them
        // together, not one mail at a time.
        for (int i = 0; i < _mailInfo.Count; i++)
        {
            if (HasAttach(_mailInfo[i]))
            {
                attachList.AddRange(_mailInfo[i].GetAttachInfo());
            }
        }
        if (attachList.Count == 0)
        {
            return GetAttachResult.NoAttach;
        }
        if (HasFullItem(attachList, out item))
        {
            return GetAttachResult.FullItem;
        }
        // The request names no mails; the server answers in ResGetAllMailAttach with the ids it
        // handled.
        UnityNetWork.Instance.SendMessage(new ReqGetAllMailAttachMessage());
        return GetAttachResult.Success;
    }

    /// <summary>
    /// False when the mail is not in the list.
    /// </summary>
    public bool ReqDeleteMailMessage(long mailId)
    {
        // Only the local list is checked here; whether the mail may be deleted is left to the
        // server's answer.
        if (GetMailInfoById(mailId) == null)
        {
            return false;
        }
        ReqDeleteMailMessage message = new ReqDeleteMailMessage();
        message.MailId = mailId;
        UnityNetWork.Instance.SendMessage(message);
        return true;
    }

    /// <summary>
    /// Deletes every read mail with nothing left to claim; false when there is none.
    /// </summary>
    public bool ReqBatchDeleteMailMessage()
    {
        List<long> mailIds = new List<long>();
        for (int i = 0; i < _mailInfo.Count; i++)
        {
            MailInfo mail = _mailInfo[i];
            // A New mail stays, a read mail with unclaimed attachments stays, and a Received mail
            // is picked, so no mail with something left to claim is ever sent for deletion.
            if (mail.Status != (int)global::MailInfo.MailStatus.New && !HasAttach(mail))
            {
                mailIds.Add(mail.MailId);
            }
        }
        if (mailIds.Count == 0)
        {
            return false;
        }
        ReqBatchDeleteMailMessage message = new ReqBatchDeleteMailMessage();
        message.SetMailIdList(mailIds);
        UnityNetWork.Instance.SendMessage(message);
        return true;
    }

    private static bool HasAttach(MailInfo mail)
    {
        // Received means the attachments were taken, so a mail counts only while its list is
        // non-empty and it has not reached that state; a read mail that still has items counts.
        return mail.GetAttachInfo().Count > 0 && mail.Status != (int)global::MailInfo.MailStatus.Received;
    }

    /// <summary>
    /// Only items (id 1000 and up) have a maximum; lower ids are currencies.
    /// </summary>
    private static bool HasFullItem(List<ItemInfo> attachList, out ItemInfo item)
    {
        // Currencies below Global.ITEM_MIN_ID are dropped before ItemMgr sees the list, and
        // ItemMgr's answer and out item are passed straight back.
        List<ItemInfo> items = attachList.FindAll(info => info.ItemId >= Global.ITEM_MIN_ID);
        return Singleton<GameManager>.Instance.ItemMgr.HasFullItem(items, out item);
    }

    private void ResAllMailInfo(Message message)
    {
        ResAllMailInfoMessage msg = message as ResAllMailInfoMessage;
        // Takes the message's list itself and sorts it newest first by SendTime: send times 100,
        // 300, 200 become 300, 200, 100.
        _mailInfo = msg.GetMailInfos();
        _mailInfo.Sort((a, b) => b.SendTime.CompareTo(a.SendTime));
        OnMailListChanged();
    }

    private void ResNewMail(Message message)
    {
        ResNewMailMessage msg = message as ResNewMailMessage;
        // Inserted at the front on the rule that a pushed mail is the newest, which keeps the
        // order ResAllMailInfo set.
        _mailInfo.Insert(0, msg.MailInfo);
        OnMailListChanged();
    }

    private void ResReadMail(Message message)
    {
        ResReadMailMessage msg = message as ResReadMailMessage;
        // On a failed state the mail keeps its status and no read event fires.
        if (!CheckState(msg.State))
        {
            return;
        }
        MailInfo mail = GetMailInfoById(msg.MailId);
        if (mail == null)
        {
            return;
        }
        // Only a New mail changes, so a Received mail keeps its state and a read never undoes a
        // claim.
        if (mail.Status == (int)global::MailInfo.MailStatus.New)
        {
            // Set from the global MailStatus, because MailInfo.MailStatus has no read-only value.
            mail.Status = (int)global::MailStatus.Readed;
        }
        if (OnReadMailEvent != null)
        {
            OnReadMailEvent(mail.MailId);
        }
        if (OnNewMailStateChangedEvent != null)
        {
            OnNewMailStateChangedEvent();
        }
    }

    private void ResGetMailAttach(Message message)
    {
        ResGetMailAttachMessage msg = message as ResGetMailAttachMessage;
        // -2: the mail has no attachment; -3: the attachment cannot be taken yet.
        if (msg.State == -2 || msg.State == -3)
        {
            SendError(MessageError.MAIL_ATTACH_NOT_EXIST);
            return;
        }
        // -2 and -3 are handled before CheckState, because CheckState would only log them in debug
        // builds and tell the panel nothing.
        if (!CheckState(msg.State))
        {
            return;
        }
        MailInfo mail = GetMailInfoById(msg.MailId);
        if (mail == null)
        {
            return;
        }
        // Marked Received before the events fire, so listeners that read HasAttach or
        // HasAttachMail already see the claim.
        mail.Status = (int)global::MailInfo.MailStatus.Received;
        if (OnGetRewardEvent != null)
        {
            // Hands out the mail's own attachment list, not a copy.
            OnGetRewardEvent(mail.GetAttachInfo());
        }
        if (OnReadMailEvent != null)
        {
            OnReadMailEvent(mail.MailId);
        }
        if (OnNewMailStateChangedEvent != null)
        {
            OnNewMailStateChangedEvent();
        }
    }

    private void ResGetAllMailAttach(Message message)
    {
        ResGetAllMailAttachMessage msg = message as ResGetAllMailAttachMessage;
        // Here -1 means there was nothing to claim, unlike the single-mail replies, where -1 means
        // no such mail; any other state that is not 1 is dropped without a message.
        if (msg.State == -1)
        {
            SendError(MessageError.MAIL_ATTACH_NOT_EXIST);
            return;
        }
        if (msg.State != 1)
        {
            return;
        }
        List<ItemInfo> rewardList = new List<ItemInfo>();
        List<long> sucIds = msg.GetSucIdList();
        for (int i = 0; i < sucIds.Count; i++)
        {
            MailInfo mail = GetMailInfoById(sucIds[i]);
            // HasAttach stops a repeated id or an already Received mail from adding its items to
            // the reward list twice.
            if (mail != null && HasAttach(mail))
            {
                rewardList.AddRange(mail.GetAttachInfo());
                mail.Status = (int)global::MailInfo.MailStatus.Received;
            }
        }
        if (rewardList.Count > 0 && OnGetRewardEvent != null)
        {
            OnGetRewardEvent(rewardList);
        }
        // One full list refresh takes the place of the per-mail read events that the single claim
        // sends.
        OnMailListChanged();
    }

    private void ResDeleteMail(Message message)
    {
        ResDeleteMailMessage msg = message as ResDeleteMailMessage;
        if (!CheckState(msg.State))
        {
            return;
        }
        // An id not in the list removes nothing, yet the list events still fire.
        _mailInfo.RemoveAll(mail => mail.MailId == msg.MailId);
        OnMailListChanged();
    }

    private void ResBatchDeleteMail(Message message)
    {
        ResBatchDeleteMailMessage msg = message as ResBatchDeleteMailMessage;
        if (!CheckState(msg.State))
        {
            return;
        }
        List<long> sucIds = msg.GetSucIdList();
        // Only ids the server confirmed are removed, so a mail it refused stays in the list.
        _mailInfo.RemoveAll(mail => sucIds.Contains(mail.MailId));
        OnMailListChanged();
    }

    /// <summary>
    /// 1 is success; -1 (no such mail) is told to the panel, 0 (failed) only logged.
    /// </summary>
    private bool CheckState(int state)
    {
        if (state == 1)
        {
            return true;
        }
        if (state == -1)
        {
            SendError(MessageError.MAIL_NOT_EXIST);
        }
        else if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning("mail request failed, state: " + state);
        }
        // Returning false makes every caller stop before touching the list, so local state changes
        // only on success.
        return false;
    }

    private void OnSystemError(SystemType system, int errorType, int errorId)
    {
        // Passes on only errors for the Mail system; errorType is not used, and errorId is taken
        // as a MessageError code.
        if (system == SystemType.Mail)
        {
            SendError((MessageError)errorId);
        }
    }

    private void SendError(MessageError error)
    {
        if (OnErrorEvent != null)
        {
            OnErrorEvent((int)error);
        }
    }

    /// <summary>
    /// Every response that changes the list ends here, so the list view and the new-mail marker
    /// refresh together.
    /// </summary>
    private void OnMailListChanged()
    {
        if (OnUpdateMailListEvent != null)
        {
            OnUpdateMailListEvent();
        }
        if (OnNewMailStateChangedEvent != null)
        {
            OnNewMailStateChangedEvent();
        }
    }
}
