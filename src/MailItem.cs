/*
 * One row of the mail list. It shows a mail's title, send time, new or read marker and attachment
 * flag, and asks MailMgr to read its mail when clicked. The row keeps its mail id and list index
 * so Refresh can redraw it from current MailMgr data after the mail's status changes.
 */
using UnityEngine;

public class MailItem : MonoBehaviour
{
    public UILabel labTitle;
    public UILabel labTime;
    public GameObject attachSign;

    public UISprite newMail;
    public UISprite viewMail;

    public UIButton btnBack;


    private long _mailId;
    public long MailId
    {
        get
        {
            return _mailId;
        }
    }

    /// <summary>
    /// Index of the mail in MailMgr's list, stored so Refresh can pass it back unchanged.
    /// </summary>
    private int _realIndex;


    private void Awake()
    {
        if (labTitle == null ||
            labTime == null ||
            attachSign == null ||
            newMail == null ||
            viewMail == null ||
            btnBack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MailItem component not bind!");
            }
        }
        EventDelegate.Add(btnBack.onClick, OnReadMail);
    }

    public void OnReadMail()
    {
        // Zero means no mail is assigned yet, so no request is sent.
        if (_mailId != 0)
        {
            Singleton<GameManager>.Instance.MailMgr.ReqReadMailMessage(_mailId);
        }
    }

    public void Refresh()
    {
        SetMailItem(_realIndex, _mailId);
    }

    public void SetMailItem(int realIndex, long mailId)
    {
        _mailId = mailId;
        _realIndex = realIndex;

        MailInfo mail = Singleton<GameManager>.Instance.MailMgr.GetMailInfoById(mailId);
        bool needParse = MailMgr.IsNeedParse(mail);
        labTitle.text = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(mail.Subject)) : mail.Subject;
        labTime.text = mail.SendTime.GetTimeFormat2();

        // New mails show the new marker, and every other status shows the viewed marker.
        bool newFlag = mail.Status == (int) MailInfo.MailStatus.New;
        newMail.gameObject.SetActive(newFlag);
		viewMail.gameObject.SetActive(mail.Status != (int)MailInfo.MailStatus.New);
        attachSign.gameObject.SetActive(mail.GetAttachInfo().Count > 0);
    }

    // 返回道具表的配置id
    private int GetConfigId(int itemId)
    {
        // Returns itemId itself when it appears in the id list of icon config 1, and 0 otherwise.
        IconConfig iconConfig = Singleton<ConfigManager>.Instance.IconConfig.GetConfigById(1);
        foreach (IdPair id in iconConfig.IdList)
        {
            int configId = id.id;
            if (configId == itemId)
            {
                return configId;
            }
        }
        return 0;
    }

}
