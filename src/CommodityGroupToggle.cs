/*
 * Wraps one UIToggle for a recharge commodity group: SetCommodityGroupInfo stores the type id and
 * sets the label from that setting's string id, and when the toggle turns on the id goes to
 * RechargePanel.UpdateGroupToggle.
 */
using UnityEngine;

public class CommodityGroupToggle : MonoBehaviour
{
    //bind数据
    public UIToggle groupToggle;
    public UILabel groupNameLab;
    public RechargePanel rechargePanel;


    //内部数据
    int _commodityTypeId;


    // Use this for initialization
    void Awake ()
    {
        EventDelegate.Add(groupToggle.onChange, OnChangeToggle);
    }
    

    //刷新列表信息
    public void SetCommodityGroupInfo(int type)
    {
        _commodityTypeId = type;

        RechargeCommoditySetting commoditySetting = RechargeMgr.GetRechargeCommoditySetting(_commodityTypeId);
        groupNameLab.text = LanUtil.GetLanStr(commoditySetting.StringID);
    }

    //点击按钮
    void OnChangeToggle()
    {
        // onChange also fires when the toggle turns off, so only the newly selected group notifies
        // the panel.
        if (UIToggle.current.value)
        {
            rechargePanel.UpdateGroupToggle(_commodityTypeId);
        }
    }

    //外部获取type
    public int GetCommodityTypeId()
    {
        return _commodityTypeId;
    }

    //让此按键被点击
    public void EnableSelect()
    {
        groupToggle.value = true;
    }
}
