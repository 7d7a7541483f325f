/*
 * Shows the receive details of one gang bag: its owner, claim progress, time left, icon and a list
 * of the players who took a share. Opening passes a GangBagParam holding the bag id and tag.
 * UpdateDetail looks up the bag's receive records and time info in GangBagMgr and the bag's
 * config, then fills a pooled list of receiver rows ordered by index. UpdateRemainTime is public
 * and repeats the same bag lookup to refresh the name, progress and time labels.
 */
#region using


using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

[RequireComponent(typeof(OpenClosePanel))]
public class GangBagDetailPanel : MonoBehaviour {

    #region 脚本工具生成的代码
    public GangBagReceiverInstance receiverTemplate;
    public UIGrid grid;
    public UIScrollView scrollView;
    public GameObject noTakerDescription;
    public UILabel bagNameLabel;
    public UILabel receiveProgressLabel;
    public UILabel remainTimeLabel;
    public UISprite bagIcon;
    #endregion
    #region 成员变量
    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// Holds only clones; the template is hidden in Awake and never used as a row.
    /// </summary>
    private List<GangBagReceiverInstance> _receiverInstanceList = new List<GangBagReceiverInstance>();
    #endregion
    void Awake () {
	    if(receiverTemplate == null||grid == null ||scrollView == null ||noTakerDescription == null 
            || bagNameLabel == null || receiveProgressLabel == null || remainTimeLabel == null || bagIcon == null)
	    {
	    	if (Global.DEBUG)
	    	{
                Debug.LogError("Bind Error: bind objects can not be null.");
	    	}
	    	return;
	    }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort += SortBagReceiver;
        receiverTemplate.gameObject.SetActive(false);
	}

    void OnDestroy()
    {
        if(_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    void OnPanelOpenStart(object param)
    {
        // The open parameter must be a GangBagParam.
        GangBagParam p = (GangBagParam)param;
        UpdateDetail(p);

        scrollView.ResetPosition();
    }

    /// <summary>
    /// Orders rows by the index passed to SetReceiverInfo, so the grid follows the order of the
    /// receive list.
    /// </summary>
    static int SortBagReceiver(Transform a, Transform b)
    {
        GangBagReceiverInstance aBag = a.GetComponent<GangBagReceiverInstance>();
        GangBagReceiverInstance bBag = b.GetComponent<GangBagReceiverInstance>();

        return (aBag.Index < bBag.Index) ? -1 : 1;
    }

    void UpdateDetail(GangBagParam bagParam)
    {
        GangBagMgr mgr = GameManager.Instance.GangMgr.GangBagMgr;
        GangBagGetInfo getInfo = mgr.FindGangBagGetInfoById(bagParam.bagId);
        // Without receive records for this bag, nothing on the panel changes.
        if(getInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Cannot find viewDetail, bagId: {0}", bagParam.bagId));
            }
            return;
        }

        GangBagTimeInfo gangBagInfo = mgr.GetGangBagTimeInfo(bagParam.bagId, bagParam.tag);
        if(gangBagInfo == null)
        {
            return;
        }

        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById(gangBagInfo.BagInfo.Type);
        if(config == null)
        {
            return;
        }
        // The bag counts as full when claimed copies equal the configured total, for example 10 of
        // 10. Each row receives this flag.
        bool bagIsFull = gangBagInfo.BagInfo.ReceivedCopy == config.BagCopy;

        // The icon below uses the bag type from the receive records, not the one on the time info.
        int bagType = getInfo.BagType;

        List<GangBagReceiveInfo> takerList = getInfo.InfoList;
        // The placeholder is shown only when nobody has taken a share yet.
        noTakerDescription.SetActive(takerList.Count <= 0);

        int count = takerList.Count;
        int instanceCount = _receiverInstanceList.Count;
        // Only the shortfall is cloned. With 3 rows and 5 receivers, 2 are added; later, with 1
        // receiver, rows 1 to 4 are hidden.
        if (instanceCount < count)
        {
            Transform template = receiverTemplate.transform;
            Transform parent = grid.transform;
            for (int i = instanceCount; i < count; i++)
            {
                GangBagReceiverInstance instance = (GangBagReceiverInstance)GameObject.Instantiate(receiverTemplate);
                Transform trans = instance.transform;
                trans.parent = parent;
                trans.localScale = template.localScale;
                _receiverInstanceList.Add(instance);
            }
        }
        // Re-read after cloning, so the loop covers every row, both to fill and to hide.
        instanceCount = _receiverInstanceList.Count;
        for (int i = 0; i < instanceCount; i++)
        {
            GangBagReceiverInstance instance = _receiverInstanceList[i];
            if (i < count)
            {
                instance.SetReceiverInfo(i,bagType, takerList[i],bagIsFull);
                instance.gameObject.SetActive(true);
            }
            else
            {
                instance.gameObject.SetActive(false);
            }
        }
        grid.Reposition();

        UpdateRemainTime(bagParam);

        // 背包icon
        int iconID = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.BigGangBagType,bagType);
        ResourceConfig resourceConfig = null;
        ResourceConfig.Resource iconRes = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconID, out resourceConfig);
        if (iconRes != null)
        {
            bagIcon.atlas = resourceConfig.IconAtlas;
            bagIcon.spriteName = iconRes.iconSprite;
        }
    }

    public void UpdateRemainTime(GangBagParam bagParam)
    {
        GangBagMgr mgr = GameManager.Instance.GangMgr.GangBagMgr;
        GangBagTimeInfo timeInfo = mgr.GetGangBagTimeInfo(bagParam.bagId, bagParam.tag);
        if (timeInfo == null)
        {
            return;
        }
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById(timeInfo.BagInfo.Type);
        if (config == null)
        {
            return;
        }

        bagNameLabel.text = string.Format(LanUtil.GetLanStr(4825), timeInfo.BagInfo.OwnerName);
        receiveProgressLabel.text = string.Format(LanUtil.GetLanStr(4826), timeInfo.BagInfo.ReceivedCopy, config.BagCopy);

        // Same split as the list row: for example, 7260 seconds shows 2 hours, with the zero
        // minutes raised to 1.
        int hour = Mathf.FloorToInt(timeInfo.BagRemainTime / 3600);
        int minute = Mathf.FloorToInt(timeInfo.BagRemainTime % 3600 / 60);
        minute = Mathf.Max(minute, 1);

        remainTimeLabel.text = string.Format(LanUtil.GetLanStr(4827),hour,minute);
    }
}
