/*
 * Shows one day's login reward row: a scrollable icon list, a background colour that marks the
 * final day, and a claim button whose look follows the reward status. InitReward sets the title
 * and colour, then fills icons from a pool that grows by cloning the template icon. After a claim,
 * ReceiveReward plays an effect and blocks input with a mask panel. After effectTime of unscaled
 * time, it shows the reward panel with the day's items and removes the mask.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginRewardItem : MonoBehaviour
{
    public UILabel titleLab;
    public UIButton rewardBtn;
    public UILabel rewardLab;
    
    public OneTimeEffect rewardedEffect;
    /// <summary>
    /// Delay in seconds, counted in unscaled time, from the claim effect starting to the reward
    /// panel opening.
    /// </summary>
    public float effectTime;
    
    public UISprite backSpr;
    public GameObject specialCharacterSpr;

    public GameObject rewardedObj;
    
    public UIScrollView scrollView;
    //奖励
    public UIGrid rewardGrid;
    public LoginRewardItemIcon rewardIcon;

    /// <summary>
    /// Pending timer for ShowRewardPanel, or null when none is waiting.
    /// </summary>
    private TimerEvent _effectTimer;

    private RewardPanel _rewardPanel;

    private int _day;

    /// <summary>
    /// Reused buffer for the items handed to the reward panel. It is cleared before each fill.
    /// </summary>
    private List<RewardItem> _rewardedItemList = new List<RewardItem>();

    /// <summary>
    /// Pool of cloned icons. The template rewardIcon itself is not placed in it.
    /// </summary>
    private List<LoginRewardItemIcon> _rewardList = new List<LoginRewardItemIcon>();

    private void Awake()
    {
        if (null == titleLab ||
            null == rewardBtn ||
            null == rewardLab ||
            null == rewardedEffect ||
			null == specialCharacterSpr ||
            null == backSpr ||
            null == rewardedObj ||
            null == scrollView ||
            null == rewardGrid ||
            null == rewardIcon)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LoginRewardItem bind error");
            }
            return;
        }
    }

    public void InitReward(int day)
    {
        LoginNewcomerRewardsInfo curReward = Singleton<GameManager>.Instance.LoginRewardMgr.GetLoginRewardInfo(day);

        _day = day;
        titleLab.text = LanUtil.GetLanStr(curReward.Desc);
		specialCharacterSpr.SetActive(false);
        // The last day (MaxDay) gets the special background colour; every other day gets the
        // common one.
        backSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor(_day == Singleton<GameManager>.Instance.LoginRewardMgr.MaxDay 
            ? ColorConfig.SPECIAL_LOGIN_REWARD_COLOR : ColorConfig.COMMON_LOGIN_REWARD_COLOR);

        Init(day);
    }
    
    //奖励初始化
    private void Init(int day)
    {
        LoginNewcomerRewardsInfo curReward = Singleton<GameManager>.Instance.LoginRewardMgr.GetLoginRewardInfo(day);
        List<ItemInfo> items = curReward.GetRewards();
        // Both loops share i. After the icons are filled, i points at the first unused pooled
        // icon. For example, 3 rewards and 5 pooled icons hides icons 3 and 4.
        int i = 0;
        
        int count = items.Count;
        for (; i < count; i++)
        {
            LoginRewardItemIcon itemIcon = GetItemIcon(i);
            itemIcon.UpdateItem(items[i].ItemId, items[i].ItemCount);
        }

        count = _rewardList.Count;
        for (; i < count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        // The layout is applied at once, before the scroll view is reset to its start.
        rewardGrid.Reposition();

        if (null != scrollView)
        {
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Returns the pooled icon at index, cloning the template under the grid when the pool is too
    /// short, and activates it. Init asks for indices in increasing order from 0, so each call adds
    /// at most one clone.
    /// </summary>
    private LoginRewardItemIcon GetItemIcon(int index)
    {
        LoginRewardItemIcon itemIcon = null;

        if (index < _rewardList.Count)
        {
            itemIcon = _rewardList[index];
        }
        else
        {
            Transform trans = rewardIcon.transform;
            itemIcon = GameObject.Instantiate(rewardIcon, trans.position, trans.rotation) as LoginRewardItemIcon;

            itemIcon.transform.parent = rewardGrid.transform;
            itemIcon.transform.localScale = trans.localScale;

            _rewardList.Add(itemIcon);
        }

        itemIcon.gameObject.SetActive(true);
        return itemIcon;
    }

    public void UpdateRewardStatus(LoginRewardStatus status)
    {
        // NotReward enables the claim button. Any status other than NotReward or Rewarded shows a
        // disabled button with a days-left count.
        if (status == LoginRewardStatus.NotReward)
        {
            rewardedObj.gameObject.SetActive(false);
            rewardBtn.gameObject.SetActive(true);
            rewardBtn.isEnabled = true;
            rewardLab.text = LanUtil.GetLanStr(6810);
        }
        else if (status == LoginRewardStatus.Rewarded)
        {
            rewardBtn.gameObject.SetActive(false);
            rewardedObj.gameObject.SetActive(true);
        }
        else
        {
            rewardedObj.gameObject.SetActive(false);
            rewardBtn.gameObject.SetActive(true);
            rewardBtn.isEnabled = false;
            // For example, _day 7 with current login day 4 formats 3 into the localized text.
            rewardLab.text = string.Format(LanUtil.GetLanStr(6812), _day - Singleton<GameManager>.Instance.LoginRewardMgr.CurLoginDay);
        }
    }

    public void ReceiveReward()
    {
        // Cancelling a pending timer stops a repeated call from opening the reward panel twice.
        if (_effectTimer != null)
        {
            _effectTimer.Cancel();
            _effectTimer = null;
        }
        rewardedEffect.ForcePlayEffect();

        // The input mask opened here stays until ShowRewardPanel closes it when the timer fires.
        _effectTimer = Singleton<TimerEventMgr>.Instance.Add(effectTime, ShowRewardPanel, TimeType.Unscaled);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false, null, null);
    }

    private void ShowRewardPanel()
    {
        // The timer has fired, so its handle is dropped first.
        _effectTimer = null;

        rewardBtn.gameObject.SetActive(false);
        rewardedObj.gameObject.SetActive(true);

        UIManager uiManager = Singleton<UIManager>.Instance;
        if (true == uiManager.OpenPanel(PanelType.RewardPanel, false, null, null))
        {
            // The buffer is rebuilt from the current day's reward list each time.
            _rewardedItemList.Clear();
            List<ItemInfo> itemInfoList = Singleton<GameManager>.Instance.LoginRewardMgr.GetLoginRewardInfo(_day).GetRewards();
            for (int i = 0; i < itemInfoList.Count; ++i)
            {
                ItemInfo item = itemInfoList[i];
                _rewardedItemList.Add(new RewardItem { itemId = item.ItemId, itemCount = item.ItemCount });
            }

            if (_rewardPanel == null)
            {
                OpenClosePanel panel = uiManager.GetPanel(PanelType.RewardPanel);
                if (panel != null)
                {
                    _rewardPanel = panel.GetComponent<RewardPanel>();
                }

            }
            _rewardPanel.UpdateReward(_rewardedItemList, null, null, false);
        }
        // The mask is closed whether or not the reward panel opened.
        uiManager.ClosePanel(PanelType.InputMaskPanel, false);
    }

    public void GetReward()
    {
        LoginRewardMgr mgr = Singleton<GameManager>.Instance.LoginRewardMgr;
        if (mgr.CanGetReward(_day))
        {
            mgr.ReqLoginReward(_day);
        }
    }

    public int Day { get { return _day; } }
}
