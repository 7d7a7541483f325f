/*
 * Drives one row of an exchange campaign: Init stores the campaign's Id, MainGroup and SubGroup
 * and sets the name and description, then UpdateInfo refreshes the cost, button, counters, state
 * text and item slots from a CampVo. When the button is clicked, it fetches the current CampVo
 * from CampMgr using the stored keys and first checks whether the reward would fill an item slot.
 * If not, it asks for confirmation when the exchange costs the SoulJadeItemId item, or sends the
 * request straight away. _costSoulCount is shared by UpdateInfo and OnExchange, so UpdateInfo must
 * run before a click is handled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 兑换活动vo
/// </summary>
public class CampExchangeVoItem : CampBaseItem
{
    private const int SoulJadeItemId = 4;

    public UILabel labelCampName;
    public UILabel labelCampDescribe;

    public UIButton btnExchange;

    public UILabel labelTimesLeft;
    public UILabel labelState;

    public CampRewardItem reward;
    public CampRewardItem needItem;

    private int _costSoulCount; //本活动需要的魂玉数量

    private void Awake()
    {
        if(labelCampName == null || labelCampDescribe == null || btnExchange == null || labelTimesLeft == null || labelState == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampExchangeVoItem component not bind!");
        }

        // Subscribed once here; the handler reads the keys and cost stored by Init and UpdateInfo
        // at click time.
        EventDelegate.Add(btnExchange.onClick, OnExchange);
    }

    public override void Init(CampVo campVo)
    {
        _id = campVo.Id;
        _mainGroup = campVo.MainGroup;
        _group = campVo.SubGroup;

        labelCampName.text = campVo.Name;
        labelCampDescribe.text = campVo.Describe;


        UpdateInfo(campVo);
    }

    public override void UpdateInfo(CampVo campVo)
    {
        // Reset first so a campaign with no SoulJadeItemId entry ends at 0; only the first
        // matching entry counts, e.g. needs {id 7 ×3, id 4 ×50} give 50.
        _costSoulCount = 0;
        List<CampBaseReward> needList = campVo.GetNeedItemList();
        for (int i = 0; i < needList.Count; i++)
        {
            ItemInfo itemInfo = needList[i].ItemInfo;
            if (itemInfo.ItemId == SoulJadeItemId)
            {
                _costSoulCount = itemInfo.ItemCount;
                break;
            }
        }

        // The button is enabled only in the Reached state; the remaining-times text is chosen
        // separately and does not gate it.
        bool canExchange = campVo.RewardState == CampRewardState.Reached;
        btnExchange.isEnabled = canExchange;

        bool isNeedCostSoul = _costSoulCount > 0;
        string allStr = isNeedCostSoul ? LanUtil.GetLanStr(129525) : LanUtil.GetLanStr(129505);
        // A negative LeftRewardTimes is formatted with a fixed language string in place of a
        // number; otherwise the count is shown, and a count of 0 switches the state text.
        if (campVo.LeftRewardTimes < 0)
        {
            labelTimesLeft.text = string.Format(allStr, LanUtil.GetLanStr(2201));
            labelState.text = isNeedCostSoul ? LanUtil.GetLanStr(129524) : LanUtil.GetLanStr(3937);
        }
        else
        {
            labelTimesLeft.text = string.Format(allStr, campVo.LeftRewardTimes);
            if (isNeedCostSoul)
            {
                labelState.text = campVo.LeftRewardTimes > 0? LanUtil.GetLanStr(129524) : LanUtil.GetLanStr(129526);
            }
            else
            {
                labelState.text = campVo.LeftRewardTimes > 0? LanUtil.GetLanStr(3937) : LanUtil.GetLanStr(129507);
            }
        }

        if (reward != null)
        {
            reward.Init(campVo.GetRewardItemList(), false);
        }

        if (needItem != null)
        {
            // The second argument is true only when no SoulJadeItemId cost was found.
            needItem.Init(campVo.GetNeedItemList(), _costSoulCount == 0);
        }
    }

    //兑换
    private void OnExchange()
    {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        CampVo campVo = campMgr.GetCampVo(_id, _mainGroup, _group);

        // A non-null result names the item that would overflow; the tip shows that item's
        // configured name and the exchange stops there.
        ItemInfo itemInfo = CampMgr.GetFullItemAfterReward(campVo.GetRewardItemList());
        if(itemInfo != null) //会导致道具满
        {
            ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemInfo.ItemId);
            string str = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(itemConfig.ItemName));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(str, null);
        }
        else if(_costSoulCount > 0)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(129519), _costSoulCount), CallBack, null, null, true);
            return;
        }
        else
        {
            GetReward();
        }
    }

    /// <summary>
    /// Receives the yes/no panel's answer; only a yes reaches GetReward.
    /// </summary>
    private void CallBack(bool yesOrNo)
    {
        if(!yesOrNo) //不同意则直接return
        {
            return;
        }

        GetReward();
    }

    //向服务器请求兑换
    private void GetReward()
    {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        campMgr.ReqGetReward(_id, _mainGroup, _group);
    }


}
