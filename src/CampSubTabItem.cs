/*
 * One tab in the camp sub-tab strip, backed by a CampVo. Init shows it and stores its main group,
 * sub group and panel type; Clear resets these and hides it. Presses on its CustomButton come out
 * as SelectEvent with those three values, and the reward marker shows when CampMgr.CanGetReward is
 * true for its groups.
 */
using UnityEngine;

public class CampSubTabItem : MonoBehaviour
{
    public UILabel labelName;
    public CustomButton select;
    public GameObject rewardNoticeRoot;

    public event Callback<int, int, CampSubPanelType> SelectEvent;

    private int _groupId;
    private int _mainGroup;
    private CampSubPanelType _campSubPanelType;
	
    private void Awake()
    {
        if (labelName == null || select == null || rewardNoticeRoot == null )
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("CampSubTabItem component not bind!");
            }
        }
        // The button event fires for any switch to true, so setting IsSelect in code reaches
        // Select the same way a click does.
        select.SelectEvent += Select;
    }

    private void OnDestroy()
    {
        if (select != null)
        {
            select.SelectEvent -= Select;
        }
    }

    public void Clear()
    {
        _groupId = 0;
        _mainGroup = 0;
        _campSubPanelType = CampSubPanelType.None;
        gameObject.SetActive(false);
    }

    public void Init(CampVo campVo)
    {
        gameObject.SetActive(true);
        // Starting off makes the next IsSelect = true a state change that fires the event.
        this.IsSelect = false;
        _groupId = campVo.SubGroup;
        _mainGroup = campVo.MainGroup;
        _campSubPanelType = campVo.CampSubPanelType;
        labelName.text = campVo.SubTab;
        UpdateRewardState();
    }

    public CampSubPanelType PanelType
    {
        get
        {
            return _campSubPanelType;
        }
    }

    public int Group
    {
        get
        {
            return _groupId;
        }
    }

    private void Select()
    {
        // Cleared items have panel type None, so presses on them are dropped.
        if (_campSubPanelType == CampSubPanelType.None)
        {
            return;
        }



        if (SelectEvent != null)
        {
            SelectEvent(_mainGroup, _groupId, _campSubPanelType);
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
            select.SetValue(value);
        }
    }

    public void UpdateRewardState()
    {
        bool isNeedNotice = Singleton<GameManager>.Instance.CampMgr.CanGetReward( _mainGroup, _groupId);
        rewardNoticeRoot.SetActive(isNeedNotice);
    }
}
