/*
 * Shows one gift item per login reward day, keeps the item states in step with the login reward
 * manager, and centres the view on the relevant day. Awake builds the item list once from MaxDay,
 * using the template as day 1 and cloning it for the rest. When the panel starts opening, or when
 * rewards change while it is open, every item is given its day again, then its received status
 * from the manager's list, and the view is refocused. A single reward event updates only the item
 * for that day.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class LoginRewardPanel : MonoBehaviour
{
    public UIGrid uiGrid;
    public LoginGiftItem templateRewardItem;
    public UICenterOnChild centerOnChild;
    /// <summary>
    /// Vertical offset used when centring the view on a day's item.
    /// </summary>
    public float centerOffsetY = -5.0f;
    public float rewardItemDistance;
    private List<LoginGiftItem> _rewardList;
    OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (uiGrid == null ||
            templateRewardItem == null ||
            centerOnChild == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LoginRewardPanel bind error");
            }
            return;
        }
        InitReward();
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        var gameManager = Singleton<GameManager>.Instance;
        gameManager.LoginRewardMgr.OnLoginRewardedEvent += OnLoginReward;
        gameManager.LoginRewardMgr.OnLoginRewardChangeEvent += OnLoginRewardChange;
    }

    void OnDestroy()
    {
        var gameObject = Singleton<GameManager>.Instance;
        if (gameObject != null)
        {
            gameObject.LoginRewardMgr.OnLoginRewardedEvent -= OnLoginReward;
            gameObject.LoginRewardMgr.OnLoginRewardChangeEvent -= OnLoginRewardChange;
        }
    }

    private void InitReward()
    {
        var maxDay = Singleton<GameManager>.Instance.LoginRewardMgr.MaxDay;
        _rewardList = new List<LoginGiftItem>();

        // The template becomes day 1, so the list holds MaxDay items. With MaxDay 7, that is the
        // template plus six clones named 2 to 7.
        templateRewardItem.name = "1";
        _rewardList.Add(templateRewardItem);
        Transform baseRewardItemTransform = templateRewardItem.transform;
        for (int i = 2; i <= maxDay; i++)
        {
            LoginGiftItem newLoginRewardItem = (LoginGiftItem)Instantiate(templateRewardItem, baseRewardItemTransform.position,
                baseRewardItemTransform.rotation);
            Transform trans = newLoginRewardItem.transform;
            trans.parent = uiGrid.transform;
            trans.localScale = Vector3.one;
            trans.localRotation = baseRewardItemTransform.localRotation;
            newLoginRewardItem.name = i.ToString();
            _rewardList.Add(newLoginRewardItem);
        }
    }

    private void InitRewardList()
    {
        var maxDay = Singleton<GameManager>.Instance.LoginRewardMgr.MaxDay;
        // Indexes start at 0 and days start at 1, so index 0 gets day 1. This relies on the list
        // still holding MaxDay entries.
        for (var i = 0; i < maxDay; ++i)
        {
            _rewardList[i].InitReward(i + 1);
        }
    }

    private void OnOpenStart(object param)
    {
        UpdateAllReward();
        UpdateScrollViewPos();
    }

    private void OnLoginRewardChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateAllReward();
        UpdateScrollViewPos();
    }

    private void OnLoginReward(LoginRewardInfo info)
    {
        // Matches by Day, not by index, and stops at the first match. A day with no item is
        // ignored.
        for (int i = 0; i < _rewardList.Count; i++)
        {
            if (_rewardList[i].Day == info.Day)
            {
                _rewardList[i].ReceiveReward();
                _rewardList[i].UpdateRewardStatus((LoginRewardStatus) info.Received);
                break;
            }
        }
    }


    private void UpdateAllReward()
    {
        // Every item is initialised again before statuses are applied. Days missing from
        // RewardList get only that InitReward state.
        InitRewardList();
        var rewardInfoList = Singleton<GameManager>.Instance.LoginRewardMgr.RewardList;
        for (int i = 0; i < rewardInfoList.Count; i++)
        {
            UpdateReward(rewardInfoList[i]);
        }
    }

    private void UpdateReward(LoginRewardInfo rewardInfo)
    {
        for (int i = 0; i < _rewardList.Count; i++)
        {
            if (_rewardList[i].Day == rewardInfo.Day)
            {
                // The raw Received value is cast straight to LoginRewardStatus.
                _rewardList[i].UpdateRewardStatus((LoginRewardStatus) rewardInfo.Received);
                break;
            }
        }
    }

    private void UpdateScrollViewPos()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        var loginRewardMgr = gameMgr.LoginRewardMgr;
        // A day whose reward can be claimed comes first; -1 means there is none, and the current
        // login day is used. For example, CurCanRewardDay 3 focuses day 3; -1 with CurLoginDay 5
        // focuses day 5.
        var Day = loginRewardMgr.CurCanRewardDay != -1 ? loginRewardMgr.CurCanRewardDay : loginRewardMgr.CurLoginDay;
        LoginGiftItem loginRewardItem = GetRewardItem(Day);
        centerOnChild.FocusOn(loginRewardItem.transform, new Vector3(0, centerOffsetY, 0), true);
    }

    private LoginGiftItem GetRewardItem(int day)
    {
        for (int i = 0; i < _rewardList.Count; ++i)
        {
            LoginGiftItem rewardItem = _rewardList[i];
            if (rewardItem.Day == day)
            {
                return rewardItem;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find LoginRewardItem:{0}", day));
        }
        // Returns null when no item has the requested day.
        return null;
    }

    /// <summary>
    /// Asks the main scene UI manager to close this panel. Does nothing when that manager is
    /// absent.
    /// </summary>
    public void ClosePanel()
    {
        var mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIManager != null)
        {
            mainSceneUIManager.ClosePanel(PanelType.LoginRewardPanel);
        }
    }
}
