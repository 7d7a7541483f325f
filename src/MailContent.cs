/*
 * Displays one mail: its title, sender, body with format parameters, send and expiry times, its
 * unclaimed attachments split into item rewards and currency, and the pick and delete buttons.
 * Icons are pooled. The active children found under each grid in Awake form the first pool, and
 * the first of each list is the template for clones, so each grid needs at least one icon.
 * RefreshMailContent(0) hides the content; any other id loads that mail from MailMgr and rebuilds
 * the view. The button handlers send requests to MailMgr for the stored _mailId.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MailContent : MonoBehaviour
{
    public GameObject backConent;

    public UILabel labTitle;

    public UILabel labContent;

    public UILabel labSender;

    public UILabel labTime;

    public UILabel lblRemainingTime;

    public UIButton btnPick;

    public UIButton btnDel;

    public UITable table;

    public UIGrid gridReward;

    public UIGrid gridCurrency;

    public UIWidget reward;

    public UIWidget currency;

	// 奖励的物品共用一个资源
    private List<ItemIconInfo> _rewardIcons;

    private ItemIconInfo _templateIcon;

    private List<IconController> _currencyIcons;

    /// <summary>
    /// Clone template for currency icons, taken from the first currency icon in the list.
    /// </summary>
    IconController _currencyIcon;

    /// <summary>
    /// Set only when a non-zero id is shown, so after RefreshMailContent(0) it still holds the
    /// previous mail.
    /// </summary>
    private long _mailId;
    /// <summary>
    /// True when the mail has any attachment, whether or not it has been received. OnPickRewards
    /// checks it.
    /// </summary>
    private bool _hasAttach = false;
    private List<ItemInfo> _itemList = new List<ItemInfo>();
    private List<ItemInfo> _currencyList = new List<ItemInfo>();

    private void Awake()
    {
        if (backConent == null ||
            labTitle == null ||
            labContent == null ||
            labSender == null ||
            labTime == null ||
            lblRemainingTime == null ||
            btnPick == null ||
            btnDel == null ||
            table == null ||
            gridReward == null ||
            gridCurrency == null ||
            reward == null ||
            currency == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MailContent component not bind");
            }
        }

        _currencyIcons = new List<IconController>();

        // The list overload fills _currencyIcons with the active IconController children, and
        // index 0 is then used as the template.
        gridCurrency.GetComponentsInChildren<IconController>(_currencyIcons);

        _currencyIcon = _currencyIcons[0];

        _rewardIcons = new List<ItemIconInfo>();
        gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardIcons);
        _templateIcon = _rewardIcons[0];

		EventDelegate.Add(btnPick.onClick, OnPickRewards);
		EventDelegate.Add(btnDel.onClick, OnDelBtnClick);
    }

    private void OnDestroy()
    {
    }

    public void RefreshMailContent()
    {
        RefreshMailContent(0);
    }

    public void RefreshMailContent(long mailId)
    {
        // Zero is the "no mail" id, used by the parameterless overload.
        if (mailId == 0)
        {
            backConent.SetActive(false);
            return;
        }
        backConent.SetActive(true);

        _mailId = mailId;
        MailInfo mailInfo = Singleton<GameManager>.Instance.MailMgr.GetMailInfoById(mailId);
        _hasAttach = (mailInfo.GetAttachInfo().Count > 0);

        bool needParse = MailMgr.IsNeedParse(mailInfo);
        // When needParse is true, subject, sender and content hold numeric language keys. They are
        // converted with ParseInt and then looked up with GetLanStr.
        labTitle.text = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(mailInfo.Subject)) : mailInfo.Subject;
        labSender.text = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(mailInfo.SenderName)) : mailInfo.SenderName;
        var valuelist = mailInfo.GetMailParams();
        labContent.text = GetContentString(mailInfo.Content, valuelist, needParse);

        labTime.text = mailInfo.SendTime.GetTimeFormat2();
            
        // Expiry is the send time plus the validity span, both in the units GetTimeFormat2
        // formats.
        long remainTime = mailInfo.SendTime + mailInfo.ValidTime;
        lblRemainingTime.text = string.Format(LanUtil.GetLanStr(160020), remainTime.GetTimeFormat2());
            
        // The lists are cleared first so the previous mail's attachments do not carry over. A
        // received mail leaves both lists empty, which hides both sections.
        _itemList.Clear();
        _currencyList.Clear();
        if (mailInfo.Status != (int)MailInfo.MailStatus.Received)
        {
            List<ItemInfo> attachList = mailInfo.GetAttachInfo();
            for (int i = 0; i < attachList.Count; i++)
            {
                if (attachList[i].ItemId >= Global.ITEM_MIN_ID)
                {
						// 附加物品id不小于1000:说明是道具        
                    _itemList.Add(attachList[i]);
                }
                else
                {
						// 否则是货币      

                    _currencyList.Add(attachList[i]);
                }
            }

        }

        // Both sections update their visibility and layout before the table repositions them
        // vertically.
        UpdateCurrency(_currencyList);
        UpdateRewardsInfo(_itemList);

        table.sorting = UITable.Sorting.Vertical;
       
        table.Reposition();

        // A mail with attachments shows Pick until they are received and Delete afterwards. A mail
        // without attachments shows only Delete.
        if (mailInfo.GetAttachInfo().Count > 0)
        {
            btnPick.gameObject.SetActive(mailInfo.Status != (int)MailInfo.MailStatus.Received);
            btnDel.gameObject.SetActive(mailInfo.Status == (int)MailInfo.MailStatus.Received);
        }
        else
        {
            btnPick.gameObject.SetActive(false);
            btnDel.gameObject.SetActive(true);
        }
    }

    private string GetContentString(string des, List<string> paramsList, bool needParse)
    {
        string detail = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(des)) : des;
        // Format is skipped when there are no parameters, so text containing braces is shown as
        // is. For example, "{0} won {1}" with ["Ann", "3"] becomes "Ann won 3".
        return paramsList.Count == 0 ? detail : string.Format(detail, paramsList.ToArray());
    }

    private void UpdateCurrency(List<ItemInfo> currencyList)
    {
        currency.gameObject.SetActive(currencyList.Count > 0);

        IconController tempIcon;
        int i;
        for (i = 0; i < currencyList.Count; i++)
        {
            ItemInfo info = currencyList[i];

           
            // Existing icons are reused by index; past the pool, the template is cloned under the
            // same parent with its pose and scale.
            if (i < _currencyIcons.Count)
            {
                tempIcon = _currencyIcons[i];
            }
            else
            {
                Transform trans = _currencyIcon.transform;
                tempIcon = (IconController)Instantiate(_currencyIcon, trans.position, trans.rotation);
                tempIcon.transform.parent = trans.parent;
                tempIcon.transform.localScale = trans.localScale;

                _currencyIcons.Add(tempIcon);
            }

            tempIcon.SetIcon(info);
            // Alphabetic sorting orders icons by these names, so ids compare as text. For example,
            // "12" sorts before "3".
            tempIcon.gameObject.name = info.ItemId.ToString();

            tempIcon.gameObject.SetActive(true);
        }

        for (int j = i; j < _currencyIcons.Count; j++)
        {
            _currencyIcons[j].gameObject.SetActive(false);
        }

        gridCurrency.sorting = UIGrid.Sorting.Alphabetic;
        gridCurrency.Reposition();
    }

    private void UpdateRewardsInfo(List<ItemInfo> itemList)
    {
        reward.gameObject.SetActive(itemList.Count > 0);

        ItemIconInfo tempItemInfo;
        int i;
        for (i = 0; i < itemList.Count; i++)
        {
            ItemInfo info = itemList[i];

            if (i < _rewardIcons.Count)
            {
                tempItemInfo = _rewardIcons[i];
            }
            else
            {
                Transform trans = _templateIcon.transform;
                tempItemInfo = (ItemIconInfo)Instantiate(_templateIcon, trans.position, trans.rotation);
                tempItemInfo.transform.parent = trans.parent;
                tempItemInfo.transform.localScale = trans.localScale;
                _rewardIcons.Add(tempItemInfo);
            }

            // Reward icons are filled with id, count and validity, and null is passed as the third
            // argument.
            tempItemInfo.SetItem(info.ItemId, info.ItemCount, null, info.Validity);
            tempItemInfo.gameObject.SetActive(true);
        }
        for (int j = i; j < _rewardIcons.Count; j++)
        {
            _rewardIcons[j].gameObject.SetActive(false);
        }
        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
    }

    /// <summary>
    /// A false return from the delete request shows a tip. Success is reported through MailMgr
    /// events, not here.
    /// </summary>
    void OnDelBtnClick()
    {
        bool result = Singleton<GameManager>.Instance.MailMgr.ReqDeleteMailMessage(_mailId);
        if (!result)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160015));
        }
    }

    void OnPickRewards()
    {
        // Sends the attachment request only when the mail has attachments. Only a FullItem result
        // shows a tip, naming the item that did not fit; other results show nothing here.
        if (_hasAttach)
        {
            ItemInfo item;
            if (Singleton<GameManager>.Instance.MailMgr.ReqGetMailAttachMessage(_mailId, out item) == MailMgr.GetAttachResult.FullItem)
            {
                ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(item.ItemId);
                string itemName = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(config.ItemName));
                Singleton<AlertMgr>.Instance.OpenSimpleTips(itemName);
            }
        }
    }
}
