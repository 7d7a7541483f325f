/*
 * Displays one main campaign tab with its name, icon, active period, a can-claim marker and an
 * all-claimed marker, and forwards clicks on its CustomButton as SelectEvent carrying the tab's
 * main group.
 */
using UnityEngine;

public class CampMainTabItem : MonoBehaviour
{
    public CustomButton select;
    public UISprite iconSpr;
    public UILabel nameLab;
    public UILabel timeLab;

    public GameObject canGetReward;
    public GameObject imgGetted;

    private bool _canGetReward;
    private int _mainGroup;
    private int _index;

    public event Callback<int> SelectEvent;

    public int MainGroup
    {
        get
        {
            return _mainGroup;
        }
    }

    public bool IsSelect
    {
        get
        {
            return select.GetValue();
        }
        set
        {
            // Every tab except the one built from position 0 of MainCampList passes showLock as
            // true.
            bool showLock = _index == 0 ? false : true;
            select.SetValue(value, showLock);
        }
    }

    public bool CanGetReward
    {
        get
        {
            return _canGetReward;
        }
    }

    private void Awake()
    {
        if (iconSpr == null || nameLab == null || timeLab == null || select == null || 
            canGetReward == null || imgGetted == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampMainTabItem component not bind!");
            // With a missing binding the button event is never hooked, so clicks on this tab raise
            // nothing.
            return;
        }

        select.SelectEvent += Select;
    }

    private void OnDestroy()
    {
        if (select != null)
        {
            select.SelectEvent -= Select;
        }
    }

    public void Init(CampVo campVo, int index)
    {
        // _index is set before IsSelect so that the setter uses this tab's new position.
        _index = index;
        IsSelect = false;
        _mainGroup = campVo.MainGroup;
        nameLab.text = campVo.MainTab;

        //时间戳为0---长期有效
        if(campVo.StartTime == 0)
        {
            timeLab.text = LanUtil.GetLanStr(129502);
        }
        else
        {
            // A nonzero start time shows both start and end, formatted with GetTimeFormat.
            string startTime = campVo.StartTime.GetTimeFormat();
            string endTime = campVo.OverTime.GetTimeFormat();
            timeLab.text = string.Format(LanUtil.GetLanStr(129504), startTime, endTime);
        }

        iconSpr.spriteName = campVo.TabImg;
        iconSpr.MakePixelPerfect();

        UpdateRewardStatus();
    }

    private void Select()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_mainGroup);
        }
    }

    public void UpdateRewardStatus()
    {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;

        //tab是否有红点
        bool havReward = campMgr.CanGetReward(_mainGroup, 0);
        // The result is cached for the CanGetReward property as well as driving the marker;
        // CampMgr is queried with sub-group 0.
        _canGetReward = havReward;
        canGetReward.SetActive(havReward);

        //获取1活动组中的所有奖励，如果已经全部领取，imgGetted显示，否则隐藏
        bool allRewarded = campMgr.IsGetAllRewardByMainGroupId(_mainGroup);
        imgGetted.SetActive(allRewarded);
    }
}
