/*
 * Builds one gang-bag row: the owner's name, how many copies have been claimed against the
 * configured total, the time left, an icon and a single action button. SetGangBag fills the row
 * and stores the bag id and tag; UpdateRemainTime later uses that stored pair to look the bag up
 * again in GangBagMgr. SetButton asks the manager whether the bag or its health can be claimed and
 * records a button state. OnButtonClick dispatches on that state to a claim request, a health
 * request or a request for the bag's receive details. Failed claims are reported as simple tips.
 */
using UnityEngine;

public class BagInfoInstance : MonoBehaviour {

    #region 成员变量

    /// <summary>
    /// Set only by SetGangBag, and only once a config is found; read by UpdateRemainTime and the
    /// three click handlers.
    /// </summary>
    private long _bagId;

    private GangBagTag _tag;

    /// <summary>
    /// Which action the single button performs, chosen by SetButton and read by OnButtonClick.
    /// </summary>
    private enum ButtonState
    {
        GetGangBag,
        GetHealth,
        ViewDetail,
    }
    private ButtonState _curButtonState;

    #endregion
    #region 脚本工具生成的代码
    public UILabel bagNameLabel;
    public UILabel receiveProgressLabel;
    public UILabel remainTimeLabel;
    public UISprite bagIconSprite;
    public UIButton getBtn;
    public UILabel getBtnLabel;
    #endregion
    #region 属性
    public long BagId { get { return _bagId; } }
    #endregion

    /// <summary>
    /// If any binding is missing, the click handler is never attached, so the button does nothing.
    /// </summary>
    void Awake () {
        if(bagNameLabel == null||receiveProgressLabel == null||remainTimeLabel == null
            ||bagIconSprite == null||getBtn == null||getBtnLabel == null)
        {
        	if (Global.DEBUG)
        	{
                Debug.LogError("Bind Error: bind objects can not be null.");
        	}
        	return;
        }
        EventDelegate.Add(getBtn.onClick, OnButtonClick);
	}

    /// <summary>
    /// An unknown bag type returns before any label or the stored id and tag change, so the row
    /// keeps showing whatever it showed before.
    /// </summary>
    public void SetGangBag(GangBagTimeInfo info, GangBagTag tag)
    {
        GangBagInfo bagInfo = info.BagInfo;
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById(bagInfo.Type);
        if (config == null)
        {
            return;
        }

        bagNameLabel.text = string.Format(LanUtil.GetLanStr(4825), bagInfo.OwnerName);

        // Stored before the button and time are set, because UpdateRemainTime reads these fields
        // rather than its caller's arguments.
        _bagId = info.BagId;
        _tag = tag;

        receiveProgressLabel.text = string.Format(LanUtil.GetLanStr(4826), bagInfo.ReceivedCopy, config.BagCopy);

        int iconID = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.BigGangBagType, bagInfo.Type);
        ResourceConfig resourceConfig = null;
        ResourceConfig.Resource iconRes = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconID, out resourceConfig);
        // Without a resolved icon resource, the sprite keeps its previous atlas and name.
        if (iconRes != null)
        {
            bagIconSprite.atlas = resourceConfig.IconAtlas;
            bagIconSprite.spriteName = iconRes.iconSprite;
        }


        SetButton(bagInfo, tag);
        UpdateRemainTime();
    }

    /// <summary>
    /// Another gang's bag offers a claim; the player's own gang's bag offers health. Any other
    /// result falls back to viewing details. A tag that is neither value leaves the label empty and
    /// keeps the previous button state.
    /// </summary>
    void SetButton(GangBagInfo bagInfo, GangBagTag tag)
    {
        string buttonStr = string.Empty;

        GangBagMgr mgr = GameManager.Instance.GangMgr.GangBagMgr;
        if(tag == GangBagTag.OtherGangBag)
        {
            GangBagGetBagResult getBagResult = mgr.IsCanReceiveGangBag(bagInfo.BagId);
            // The quit-gang penalty still shows the claim button, so the click reaches
            // RequestReceiveGangBag and the penalty tip is shown there.
            if(getBagResult == GangBagGetBagResult.Success || getBagResult == GangBagGetBagResult.QuitGangTimePenalty)
            {
                buttonStr = LanUtil.GetLanStr(4822);
                _curButtonState = ButtonState.GetGangBag;
            }
            else
            {
                buttonStr = LanUtil.GetLanStr(4823);
                _curButtonState = ButtonState.ViewDetail;
            }
        }
        else if (tag == GangBagTag.SelfGangBag)
        {
            GangBagGetHealthResult getHealthResult = mgr.IsCanReceiveHealth(bagInfo.BagId);
            if (getHealthResult == GangBagGetHealthResult.Success)
            {
                buttonStr = LanUtil.GetLanStr(4824);
                _curButtonState = ButtonState.GetHealth;
            }
            else
            {
                buttonStr = LanUtil.GetLanStr(4823);
                _curButtonState = ButtonState.ViewDetail;
            }
        }

        getBtnLabel.text = buttonStr;
    }

    /// <summary>
    /// Returns silently when the manager no longer has time info for the stored bag, leaving the
    /// old text.
    /// </summary>
    public void UpdateRemainTime()
    {
        GangBagMgr mgr = GameManager.Instance.GangMgr.GangBagMgr;
        GangBagTimeInfo timeInfo = mgr.GetGangBagTimeInfo(_bagId, _tag);
        if (timeInfo == null)
        {
            return;
        }

        // Splits seconds into hours and leftover minutes. For example, 5430 gives 1 hour, and 1830
        // remaining seconds give 30 minutes.
        int hour = Mathf.FloorToInt(timeInfo.BagRemainTime / 3600);
        int minute = Mathf.FloorToInt(timeInfo.BagRemainTime % 3600 / 60);
        // Shows at least one minute. With 30 seconds left, 0 hours and 0 minutes become 0 hours 1
        // minute.
        minute = Mathf.Max(minute, 1);

        remainTimeLabel.text = string.Format(LanUtil.GetLanStr(4827),hour,minute);
    }

    void OnButtonClick()
    {
        if(_curButtonState == ButtonState.GetGangBag)
        {
            OnGetGangBagClick();
        }
        else if(_curButtonState == ButtonState.GetHealth)
        {
            OnGetGangBagHealthClick();
        }
        else if(_curButtonState == ButtonState.ViewDetail)
        {
            OnViewGangBagGetInfoClick();
        }
    }

    void OnGetGangBagClick()
    {
        GangBagMgr mgr = GameManager.Instance.GangMgr.GangBagMgr;
        // Only the listed failures produce a tip; success and any other result show nothing here.
        GangBagGetBagResult result = mgr.RequestReceiveGangBag(_bagId);
        if(result == GangBagGetBagResult.AlreadyGetGangBag)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4829));
        }
        else if(result == GangBagGetBagResult.GangBagNotExist)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4831));
        }
        else if(result == GangBagGetBagResult.NoGangBagCopy)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4830));
        }
        else if(result == GangBagGetBagResult.NoTimeLeft)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4832));
        }
        else if(result == GangBagGetBagResult.QuitGangTimePenalty)
        {
            GangSetting config = ConfigManager.Instance.GangSetting;
            // The setting's LimitTime is divided by 24 and floored for the message, so 72 becomes
            // 3.
            AlertMgr.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4842),Mathf.FloorToInt(config.LimitTime / 24)));
        }
    }

    void OnGetGangBagHealthClick()
    {
        GangBagMgr mgr = GameManager.Instance.GangMgr.GangBagMgr;
        GangBagGetHealthResult result = mgr.RequestReceiveGangBagHealth(_bagId);
        if(result == GangBagGetHealthResult.GangBagNotExist)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4831));
        }
        else if(result == GangBagGetHealthResult.NoHealthCanGet)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4833));
        }
        else if(result == GangBagGetHealthResult.NoTimeLeft)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4832));
        }
    }

    /// <summary>
    /// Only sends the request; nothing is opened here.
    /// </summary>
    void OnViewGangBagGetInfoClick()
    {
        GangBagMgr mgr = GameManager.Instance.GangMgr.GangBagMgr;
        mgr.RequestGangBagGetInfo(_bagId);
    }
}
