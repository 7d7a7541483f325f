/*
 * Represents one special-camp sub-tab button. Init copies a CampVoExtend's groups, panel type and
 * label into the item and shows it; Clear zeroes them and hides it. The CustomButton's select
 * event becomes a SelectEvent carrying main group, sub group and panel type. The reward marker
 * follows CampSpecialMgr.CanGetReward for the item's groups.
 */
using UnityEngine;

public class CampSpecialSubTabItem : MonoBehaviour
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
        // Any SetValue(true) on the button reaches Select, including one made in code through
        // IsSelect.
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

    public void Init(CampVoExtend campVo)
    {
        gameObject.SetActive(true);
        // Clearing the selection first lets a later IsSelect = true register as a change and raise
        // the event.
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
        // A cleared item carries panel type None and raises nothing when pressed.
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
        bool isNeedNotice = Singleton<GameManager>.Instance.CampSpecialMgr.CanGetReward( _mainGroup, _groupId);
        rewardNoticeRoot.SetActive(isNeedNotice);
    }
}
