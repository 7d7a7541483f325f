/*
 * Drives the discovery screen between its two states: before a discovery starts, character
 * selection is shown; once it has started, the progress view is shown behind an open door in the
 * 3D scene. Rewards flow from the progress panel's request, through a wait panel, to the
 * DiscoveryMgr result event and the shared reward panel. Once the reward panel has opened, the
 * header is hidden and the door closes. _isShowingReward holds back status redraws until the close
 * animation finishes. _isDoorOpened records the door state so that reopening can force it shut.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class DiscoveryPanel : MonoBehaviour
{
    public DiscoverySelectCharacter selectCharacter;
    public DiscoveryLevelNameBack levelNameBack;
    public DiscoveryProgress progressPanel;

    public UIButton btnReturn;
    public UIButton btnHome;
    public UISprite discoveryHead;

    public string baseRewardEffect;
    public string boxRewardEffect;
    public OneTimeEffect effectLevelUp;

    public UIPlayTween openAnimation;
    public UIPlayTween closeAnimation;

    /// <summary>
    /// 3d场景的Transform
    /// </summary>
    public Transform threeDScene;

    public List<EventDelegate> openDoor = new List<EventDelegate>();
    public List<EventDelegate> forceOpenDoor = new List<EventDelegate>();
    public List<EventDelegate> closeDoor = new List<EventDelegate>();
    public List<EventDelegate> forceCloseDoor = new List<EventDelegate>();

    /// <summary>
    /// 领取奖励的时候正在等待服务器响应面板
    /// </summary>
    public OpenClosePanel getRewardWaitResponsePanel;

    private OpenClosePanel _openClosePanel;
    private OpenClosePanel _rewardOpenClose;

    /// <summary>
    /// 是否应该播放开门动画（在开始探索的时候设为true，其它地方设为fase）
    /// </summary>
    private bool _shouldPlayOpenDoorAnimation = false;
    private string[] _discoveryEffectList;

    private bool _isLevelUp = false;
    private bool _isShowingReward = false;
    private bool _isDoorOpened = false;

    private void Start()
    {
        // When a binding is missing, the method returns before any subscription is made, so the
        // panel reacts to nothing.
        if (selectCharacter == null || levelNameBack == null || progressPanel == null || btnReturn == null
            || btnHome == null || discoveryHead == null || openAnimation == null || closeAnimation == null
            || threeDScene == null || getRewardWaitResponsePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("DiscoveryPanel not bind properly!");
            }
            return;
        }

        progressPanel.OnGetRewardEvent += OnRequestGetReward;
        // The order is base effect, then box effect, and it is passed as-is to
        // RewardPanel.UpdateReward.
        _discoveryEffectList = new string[] {baseRewardEffect, boxRewardEffect};

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        DiscoveryMgr discoveryMgr = Singleton<GameManager>.Instance.DiscoveryMgr;
        discoveryMgr.OnDiscoveryStatusChangedEvent += OnDiscoveryStatusChanged;
        discoveryMgr.OnDiscoveryTimeUpdateEvent += OnDiscoveryTimeUpdate;
        discoveryMgr.OnDiscoveryResultReceivedEvent += OnDiscoveryRewardReceived;
        discoveryMgr.OnDiscoveryLevelUpgradeEvent += OnDiscoveryLevelUpgrade;
        discoveryMgr.OnDiscoveryResetEvent += OnDiscoveryReset;

        //event
        EventDelegate.Add(selectCharacter.btnRandom.onClick, OnRandomClick);
        EventDelegate.Add(selectCharacter.btnDiscovery.onClick, OnDiscoveryButtonClick);
        EventDelegate.Add(openAnimation.onFinished, OnOpenAnimationFinish);
        EventDelegate.Add(closeAnimation.onFinished, OnCloseAnimationFinish);
    }

    /// <summary>
    /// The reward panel is fetched from UIManager and subscribed to once, on first use. Until then
    /// _rewardOpenClose stays null, which is why OnDestroy checks it before unsubscribing.
    /// </summary>
    private OpenClosePanel RewardOpenClose
    {
        get
        {
            if (_rewardOpenClose == null)
            {
                _rewardOpenClose = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
                _rewardOpenClose.OnOpenFinishedEvent += OnRewardPanelStartClose;
            }
            return _rewardOpenClose;
        }
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
        }

        if(_rewardOpenClose != null)
        {
            _rewardOpenClose.OnOpenFinishedEvent -= OnRewardPanelStartClose;
        }

        if (progressPanel != null)
        {
            progressPanel.OnGetRewardEvent -= OnRequestGetReward;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            DiscoveryMgr discoveryMgr = gameMgr.DiscoveryMgr;
            discoveryMgr.OnDiscoveryStatusChangedEvent -= OnDiscoveryStatusChanged;
            discoveryMgr.OnDiscoveryTimeUpdateEvent -= OnDiscoveryTimeUpdate;
            discoveryMgr.OnDiscoveryResultReceivedEvent -= OnDiscoveryRewardReceived;
            discoveryMgr.OnDiscoveryLevelUpgradeEvent -= OnDiscoveryLevelUpgrade;
            discoveryMgr.OnDiscoveryResetEvent -= OnDiscoveryReset;
        }
    }

    /// <summary>
    /// This only sets a flag. UpdateDiscoveryStatus uses it and clears it the next time the status
    /// is not started.
    /// </summary>
    private void OnDiscoveryLevelUpgrade()
    {
        _isLevelUp = true;
    }

    private void OnDiscoveryReset()
    {
        if (!_openClosePanel.IsOpened)
            return;
        selectCharacter.InitSelectCharacterManager();
    }

    /// <summary>
    /// Each open clears any pending reward state and shows the 3D scene. A door left open from a
    /// discovery that has since ended is shut at once. The walk-in animation flag is cleared so
    /// that reopening never replays it.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        _isShowingReward = false;
        getRewardWaitResponsePanel.Close(false);
        threeDScene.gameObject.SetActive(true);
        DiscoveryStatus status = Singleton<GameManager>.Instance.DiscoveryMgr.CurDiscoveryStatus;
        if (status == DiscoveryStatus.DS_NotStart && _isDoorOpened)
        {
            CloseDoor(true);
        }
        _shouldPlayOpenDoorAnimation = false;
        UpdateDiscoveryStatus();
        levelNameBack.UpdateLevelNamePanel();
    }

    /// <summary>
    /// A character select panel opened from this screen is closed together with it.
    /// </summary>
    private void OnPanelStartClose()
    {
        threeDScene.gameObject.SetActive(false);
        UIManager uimanager = Singleton<UIManager>.Instance;
        if (uimanager != null
            && uimanager.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            uimanager.ClosePanel(PanelType.CharacterSelectPanel, false);
        }
    }

    private void OnOpenAnimationFinish()
    {
        UpdateDiscoveryBasicState(true, true);
    }

    private void OnCloseAnimationFinish()
    {
        _isShowingReward = false;
        UpdateDiscoveryBasicState(true, false);
        UpdateDiscoveryStatus();
        levelNameBack.UpdateLevelNamePanel();
    }

    /// <summary>
    /// Subscribed to the reward panel's OnOpenFinishedEvent. It hides the header and the character
    /// selection, then plays the animated door close.
    /// </summary>
    private void OnRewardPanelStartClose()
    {
        if (!_openClosePanel.IsOpened)
            return;
        UpdateDiscoveryBasicState(false, false);
        CloseDoor(false);
    }

    /// <summary>
    /// Both lists empty means there is nothing to show, so the reward panel is closed and status
    /// redraws are allowed again.
    /// </summary>
    private void OnDiscoveryRewardReceived(List<ItemInfo> rewards, List<ItemInfo> boxRewards)
    {
        getRewardWaitResponsePanel.Close(false);
        if (rewards.Count == 0 && boxRewards.Count == 0)
        {
            Singleton<UIManager>.Instance.ClosePanel(PanelType.RewardPanel, false);
            _isShowingReward = false;
            return;
        }

        OpenClosePanel rewardOpenClose = RewardOpenClose;
        RewardPanel rewardPanel = rewardOpenClose.GetComponent<RewardPanel>();
        if (rewardPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RewardPanel is missing.");
            }
            return;
        }

        rewardOpenClose.Open();
        rewardPanel.UpdateReward(rewards, boxRewards, _discoveryEffectList, false);
    }

    private void OnDiscoveryTimeUpdate()
    {
        if (!_openClosePanel.IsOpened)
            return;

        progressPanel.UpdateDiscoveryProgress();
    }

    /// <summary>
    /// While a reward is being requested or shown, status changes are skipped.
    /// OnCloseAnimationFinish redraws once the reward flow is over.
    /// </summary>
    private void OnDiscoveryStatusChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;
        if (_isShowingReward)
            return;
        UpdateDiscoveryStatus();
    }

    /// <summary>
    /// The header always follows isShow, and isOpenFinish picks the second area. For example,
    /// (true, true) shows the header and progress, and (false, false) hides the header and
    /// selection.
    /// </summary>
    private void UpdateDiscoveryBasicState(bool isShow, bool isOpenFinish)
    {
        levelNameBack.gameObject.SetActive(isShow);
        btnHome.gameObject.SetActive(isShow);
        btnReturn.gameObject.SetActive(isShow);
        discoveryHead.gameObject.SetActive(isShow);
        if (isOpenFinish)
        {
            progressPanel.gameObject.SetActive(isShow);
        }
        else
        {
            selectCharacter.gameObject.SetActive(isShow);
        }
    }

    private void UpdateDiscoveryStatus()
    {
        // Both sub-areas are hidden first, so that only the one matching the current status is
        // shown afterwards.
        selectCharacter.gameObject.SetActive(false);
        progressPanel.gameObject.SetActive(false);
        levelNameBack.gameObject.SetActive(true);

        DiscoveryMgr discoveryMgr = Singleton<GameManager>.Instance.DiscoveryMgr;
        DiscoveryInfo discoveryInfo = discoveryMgr.CurDiscoveryInfo;
        DiscoveryStatus curStatus = discoveryMgr.CurDiscoveryStatus;

        if (curStatus == DiscoveryStatus.DS_NotStart)
        {
            selectCharacter.gameObject.SetActive(true);
            selectCharacter.InitDiscoveryCharacterStatus();
            if(_isLevelUp)
            {
                _isLevelUp = false;
                // The previous level is taken to be one below the current id. For example,
                // DiscoveryId 5 formats the message with 4 and 5.
                int originalLevel = discoveryInfo.DiscoveryId - 1;
                string levelUpMsg = string.Format(LanUtil.GetLanStr(3603), originalLevel, discoveryInfo.DiscoveryId);
                Singleton<AlertMgr>.Instance.OpenSimpleTips(levelUpMsg);

                if(effectLevelUp != null)
                {
                    effectLevelUp.PlayEffect();
                }
            }
        }
        else
        {
            progressPanel.InitDiscoveryProgress();
            // Right after the start button, the door opens with a delay and an animation. In every
            // other case, such as reopening during a running discovery, it is forced open at once
            // and the progress header is shown.
            if (_shouldPlayOpenDoorAnimation)
            {
                StartCoroutine(LateOpenDoor());
            }
            else
            {
                OpenDoor(true);
                UpdateDiscoveryBasicState(true, true);
            }
        }
    }

    /// <summary>
    /// 延迟打开大门，用于放人物走入大门动画
    /// </summary>
    /// <returns></returns>
    IEnumerator<float> LateOpenDoor()
    {
        // The flag is cleared first, so a status redraw during the wait takes the immediate path.
        // The loop yields once per frame until one second of game time has passed.
        _shouldPlayOpenDoorAnimation = false;
        float waitUntil = Time.time + 1f;
        while (Time.time < waitUntil)
        {
            yield return 0f;
        }
        UpdateDiscoveryBasicState(false, false);
        OpenDoor(false);
    }

    //打开大门
    private void OpenDoor(bool isForce)
    {
        // Runs the delegate lists set in the inspector. The force lists are for jumping straight
        // to the end state, and the flag records the result for OnPanelStartOpen.
        if (isForce)
        {
            EventDelegate.Execute(forceOpenDoor);
        }
        else
        {
            EventDelegate.Execute(openDoor);
        }
        _isDoorOpened = true;
    }

    //关闭大门
    private void CloseDoor(bool isForce)
    {
        if (isForce)
        {
            EventDelegate.Execute(forceCloseDoor);
        }
        else
        {
            EventDelegate.Execute(closeDoor);
        }
        _isDoorOpened = false;
    }

    //随机出征卡关卡
    private void OnRandomClick()
    {
        DiscoveryMgr discoveryMgr = Singleton<GameManager>.Instance.DiscoveryMgr;
        // A false return from RandomSelect2Discovery shows tip 3601 and leaves the selection view
        // as it is.
        if (discoveryMgr.RandomSelect2Discovery())
        {
            selectCharacter.InitDiscoveryCharacterStatus();
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3601));
        }
    }

    //出征卡开始探险
    private void OnDiscoveryButtonClick()
    {
        DiscoveryMgr discoveryMgr = Singleton<GameManager>.Instance.DiscoveryMgr;
        List<int> discoveryCharacters = discoveryMgr.CurDiscoveryInfo.GetDiscoveryCharacters();
        // Exactly three characters are required, which matches the three head icons in
        // DiscoveryProgress.
        if (discoveryCharacters.Count != 3)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3602));
            return;
        }

        bool isStarted = discoveryMgr.StartDiscovery();
        if (isStarted)
        {
            // _shouldPlayOpenDoorAnimation is read by UpdateDiscoveryStatus on its next run, which
            // then plays the delayed door open.
            Singleton<UIManager>.Instance.ClosePanel(PanelType.CharacterSelectPanel, false);
            _shouldPlayOpenDoorAnimation = true;
        }
    }

    /// <summary>
    /// 返回按钮点击响应
    /// </summary>
    public void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.DiscoveryPanel);
        }
    }

    //从服务器领取探险奖励
    private void OnRequestGetReward()
    {
        // The flag and the wait panel are set only when the request was actually sent.
        // OnDiscoveryRewardReceived closes the wait panel, and so does the next panel open.
        bool isSent = Singleton<GameManager>.Instance.DiscoveryMgr.RequestReward();
        if (isSent)
        {
            _isShowingReward = true;
            getRewardWaitResponsePanel.Open();
        }
    }
}
