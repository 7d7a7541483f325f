/*
 * Drives the resource-download screen and its chest reward from two managers' events. Start
 * subscribes to ResourceUpdateManager state and progress events and to GameSubPackManager start,
 * reward and continue-game events; the public Destroy method removes them. Opening the panel
 * rebuilds the reward icons, sets the close button and applies the manager's current state. Every
 * state change goes through UpdateResourceUpdateState, which shows one sub-view (progress,
 * mobile-network prompt, failed-file list or simple notice) and hides the rest. Progress events
 * also start a repeating remaining-time timer, which is cancelled on any Finished state. The
 * buttons only forward requests to GameSubPackManager or close the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using GameUpdate;

/// <summary>
/// Awake reads this component with GetComponent, so the attribute makes sure it exists on the same
/// GameObject.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ResourceUpdatePanel : MonoBehaviour
{
    //-----------------奖励相关Start-----------------
    public GameObject rewardObj;
    public UIGrid rewardGrid;
    /// <summary>
    /// Scene instance used both as the first reward icon and as the prototype cloned for every
    /// further reward.
    /// </summary>
    public ItemIconInfo templateReward;
    public UIButton rewardBtn;
    public UISprite rewardSpr;
    //-----------------奖励相关End-----------------

    public UIButton closeBtn;
    public UILabel stateLab;

    //-------------------------资源下载提示-------------------------
    //简单提示
    public GameObject confirmObj;
    public UILabel confirmLab;
    public UIButton confirmBtn;

    //-------------------------资源下载功能-------------------------
    //根物体
    public GameObject resourceUpdateRoot;

    //下载显示相关
    public GameObject progressObj;
    public UISlider progressSlider;
    public UILabel progressDesLab;
    public UILabel waitNoticeLab;
    public UILabel pauseGameLab;

    //流量提示相关
    public GameObject noWifiObj;
    public UILabel updateSizeLab;

    public UIButton continueUpdateBtn;
    public UIButton openWifiBtn;

    //发生错误的文件相关
    public GameObject filesErrorObj;
    public UITextList filesContentLab;
    public UIButton reUpdateBtn;
    public UIButton copyBtn;


    /// <summary>
    /// These strings are format templates filled at runtime: downLoadProgress takes current and
    /// total megabytes, updateSizeDesc takes the total megabytes, and waitNoticeDesc takes a
    /// formatted time.
    /// </summary>
    public string resourceFileListFailed;
    public string updatePatchFailed;
    public string noFreeSpaceFailed;
    public string downLoadProgress;
    public string updateSizeDesc;
    public string waitNoticeDesc;
    public string waitDefaultNotice;
    public string continueGameNotice;
    public string pauseGameNotice;
    /// <summary>
    /// Indexed by the integer value of ResourceUpdateState, so it needs an entry for every state
    /// the manager can report.
    /// </summary>
    public List<string> resourceUpdateStateDes;

    //宝箱奖励列表
    private List<ItemIconInfo> _rewardItemList = new List<ItemIconInfo>();

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Non-null while the remaining-time refresh is scheduled; it doubles as the flag that stops a
    /// second timer from being created.
    /// </summary>
    private TimerEvent _timer;

    public void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        // The template becomes entry 0, so UpdateReward clones only for rewards beyond the first.
        _rewardItemList.Add(templateReward);

        EventDelegate.Add(closeBtn.onClick, ClosePanel);
        EventDelegate.Add(reUpdateBtn.onClick, ReResourceUpdate);
        EventDelegate.Add(confirmBtn.onClick, OnSimpleNoticeConfirm);
        EventDelegate.Add(continueUpdateBtn.onClick, OnContinueUpdate);
        EventDelegate.Add(openWifiBtn.onClick, OnOpenWifi);
        EventDelegate.Add(rewardBtn.onClick, OnGeReward);

        // Hidden until EnableCloseBtn or a finished update decides the player may leave.
        closeBtn.gameObject.SetActive(false);
    }

    private void Start()
    {
        ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
        if (resourUpdateMgr != null)
        {
            resourUpdateMgr.OnResourUpdateStateChangedEvent += OnResourUpdateStateChanged;
            resourUpdateMgr.OnResourceUpdateProgressEvent += OnResourceUpdateProgress;
        }
        else
        {
            Debug.LogWarning("resourUpdateMgr is null");
        }
        // Unlike the ResourceUpdateManager lookup above, this instance is used without a null
        // check.
        GameSubPackManager gameSubPackMgr = Singleton<GameSubPackManager>.Instance;
        gameSubPackMgr.OnStartUpdateEvent += OnStartUpdate;
        gameSubPackMgr.OnReceiveRewardEvent += OnReceiveReward;
        gameSubPackMgr.OnRewardStateEvent += OnRewardState;
        gameSubPackMgr.OnContinueGameEvent += OnContinueGame;
    }

    /// <summary>
    /// Destroy is a public method, not Unity's OnDestroy, so it runs only when some caller invokes
    /// it. Every event subscribed in Start is removed here.
    /// </summary>
    public void Destroy()
    {
        ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
        if (resourUpdateMgr != null)
        {
            resourUpdateMgr.OnResourUpdateStateChangedEvent -= OnResourUpdateStateChanged;
            resourUpdateMgr.OnResourceUpdateProgressEvent -= OnResourceUpdateProgress;
        }

        GameSubPackManager gameSubPackMgr = Singleton<GameSubPackManager>.Instance;
        if (gameSubPackMgr != null)
        {
            gameSubPackMgr.OnStartUpdateEvent -= OnStartUpdate;
            gameSubPackMgr.OnReceiveRewardEvent -= OnReceiveReward;
            gameSubPackMgr.OnRewardStateEvent -= OnRewardState;
            gameSubPackMgr.OnContinueGameEvent -= OnContinueGame;
        }

        if(_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Rewards are refreshed first, then the close button, then the download view, which reads
        // the manager's current state rather than waiting for the next event.
        UpdateReward();

        EnableCloseBtn();

        ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
        UpdateResourceUpdateState(resourUpdateMgr.UpdateState);
    }

    private void OnStartUpdate(bool isForce)
    {
        if (!_openClosePanel.IsOpened)
            return;

        EnableCloseBtn();
    }

    private void OnReceiveReward()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateRewardState();

        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(Singleton<GameSubPackManager>.Instance.RewardList, null, null);
        }
    }

    private void OnRewardState()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateRewardState();
    }

    private void UpdateReward()
    {
        List<ItemInfo> chestRewardList = Singleton<GameSubPackManager>.Instance.RewardList;

        // Starts at the current pool size, so only the missing icons are cloned. Example: 3
        // rewards and a pool of 1 clones 2 icons; a later list of 2 rewards clones none.
        for(int i = _rewardItemList.Count, count = chestRewardList.Count; i < count; ++i)
        {
            Transform templateTransform = templateReward.transform;
            ItemIconInfo itemIcon = UnityEngine.Object.Instantiate(templateReward, templateTransform.position, templateTransform.rotation) as ItemIconInfo;
            Transform itemTF = itemIcon.transform;
            // The clone keeps the template's rotation and gets unit scale after being moved under
            // the grid.
            itemTF.localRotation = templateTransform.localRotation;
            itemTF.parent = rewardGrid.transform;
            itemTF.localScale = Vector3.one;
            _rewardItemList.Add(itemIcon);
        }

        // Fills the first RewardList.Count icons and hides the rest; with 2 rewards and a pool of
        // 3, the third icon is deactivated.
        for(int i = 0, count = _rewardItemList.Count; i < count; ++i)
        {
            ItemIconInfo itemIconInfo = _rewardItemList[i];
            if(i < chestRewardList.Count)
            {
                ItemInfo itemInfo = chestRewardList[i];
                itemIconInfo.SetItem(itemInfo.ItemId, itemInfo.ItemCount);
                itemIconInfo.gameObject.SetActive(true);
            }
            else
            {
                itemIconInfo.gameObject.SetActive(false);
            }
        }

        // Asks the grid to re-lay out the newly shown or hidden icons.
        rewardGrid.repositionNow = true;

        UpdateRewardState();
    }

    private void UpdateRewardState()
    {
        GameSubPackManager gameSubPackMgr = Singleton<GameSubPackManager>.Instance;
        List<ItemInfo> chestRewardList = gameSubPackMgr.RewardList;
        // The reward area is shown only when there are rewards and HasReward is true; in every
        // other case it is hidden.
        if (chestRewardList.Count > 0)
        {
            if (!gameSubPackMgr.HasReward)
            {
                rewardObj.SetActive(false);
            }
            else
            {
                rewardObj.SetActive(true);
                // The chest stays visible but cannot be clicked, and its sprite uses the
                // desaturated material, until every resource has been updated.
                rewardBtn.enabled = gameSubPackMgr.AllResourceUpdateSuccessed;
                rewardSpr.CustomMaterial = gameSubPackMgr.AllResourceUpdateSuccessed ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
            }
        }
        else
        {
            rewardObj.SetActive(false);
        }
    }

    private void ClosePanel()
    {
        _openClosePanel.Close();
    }

    private void EnableCloseBtn()
    {
        GameSubPackManager gameSubPackMgr = Singleton<GameSubPackManager>.Instance;
        bool isForce = gameSubPackMgr.IsForceUpdate;
        if (isForce)
        {
            // A forced update keeps the player on this panel until all resources succeed or the
            // player chose to continue playing; an optional update can always be closed.
            if (gameSubPackMgr.AllResourceUpdateSuccessed || gameSubPackMgr.ContinueGame)
                closeBtn.gameObject.SetActive(true);
            else
                closeBtn.gameObject.SetActive(false);
        }
        else
            closeBtn.gameObject.SetActive(true);

        pauseGameLab.text = gameSubPackMgr.ContinueGame ? continueGameNotice : pauseGameNotice;
    }

    private void OnResourUpdateStateChanged(ResourceUpdateState state)
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateResourceUpdateState(state);
    }

    private void OnResourceUpdateProgress(long curDownloadByte, int curLoadingCount)
    {
        // Bytes become megabytes by dividing by 1024 twice. Example: 5,242,880 of 20,971,520 bytes
        // shows 5 and 20 and sets the slider to 0.25.
        float curSize = curDownloadByte / 1024f / 1024f;

        ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
        float allSize = resourUpdateMgr.NeedUpdateAllSize / 1024f / 1024f;
        progressDesLab.text = string.Format(downLoadProgress, curSize, allSize);
        progressSlider.value = curSize / allSize;

        // The first progress event schedules UpdateRemainTime on unscaled time with one-second
        // values; later events reuse the same timer.
        if (_timer == null)
        {
            _timer = Singleton<TimerEventMgr>.Instance.Add(1f, UpdateRemainTime, 0, 1f, TimeType.Unscaled);
        }
    }

    private void OnContinueGame(bool continueGame)
    {
        // Follows the continue-game flag directly, without the forced-update rule applied in
        // EnableCloseBtn.
        closeBtn.gameObject.SetActive(continueGame);
        if (pauseGameLab != null)
            pauseGameLab.text = continueGame ? continueGameNotice : pauseGameNotice;
    }

    private void UpdateResourceUpdateState(ResourceUpdateState state)
    {
        // The label text is taken from resourceUpdateStateDes before any sub-view is chosen.
        stateLab.text = resourceUpdateStateDes[(int)state];
        // While idle or verifying the file list, only the root is shown and every sub-view stays
        // hidden.
        if (state == ResourceUpdateState.None || state == ResourceUpdateState.ReourceListVerifying)
        {
            resourceUpdateRoot.SetActive(true);

            progressObj.SetActive(false);
            noWifiObj.SetActive(false);
            filesErrorObj.SetActive(false);
            confirmObj.SetActive(false);
        }
        else if (state == ResourceUpdateState.Updating)
        {
            resourceUpdateRoot.SetActive(true);
            
            noWifiObj.SetActive(false);
            filesErrorObj.SetActive(false);
            confirmObj.SetActive(false);

            progressObj.SetActive(true);
            ShowResourceUpdateProgress();
        }
        else if (state == ResourceUpdateState.Finished)
        {
            resourceUpdateRoot.SetActive(true);
            
            // On Finished the manager's UpdateResult picks the sub-view; each branch hides the
            // views it does not use.
            ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
            ResourceUpdateResult updateResult = resourUpdateMgr.UpdateResult;
            //补丁失败
            if (updateResult == ResourceUpdateResult.NetworkNotReachable)
            {
                noWifiObj.SetActive(false);
                filesErrorObj.SetActive(false);
                ShowSimpleNoticeConfirm(updatePatchFailed);
            }//需要开启wifi提示
            else if (updateResult == ResourceUpdateResult.NetworkOnlyReachableViaWWAN)
            {
                filesErrorObj.SetActive(false);
                confirmObj.SetActive(false);
                ShowWifiNotice();
            }//存储空间不足
            else if (updateResult == ResourceUpdateResult.NoFreeSpace)
            {
                noWifiObj.SetActive(false);
                filesErrorObj.SetActive(false);
                ShowSimpleNoticeConfirm(noFreeSpaceFailed);
            }//下载文件列表失败
            else if (updateResult == ResourceUpdateResult.ReourceListVerifyFailed)
            {
                noWifiObj.SetActive(false);
                filesErrorObj.SetActive(false);
                ShowSimpleNoticeConfirm(resourceFileListFailed);
            }//下载过程出错
            else if(updateResult == ResourceUpdateResult.UpdatingResourceFailed)
            {
                noWifiObj.SetActive(false);
                confirmObj.SetActive(false);
                ShowFileErrorList();
            }//下载完成
            else if (updateResult == ResourceUpdateResult.None)
            {
                closeBtn.gameObject.SetActive(true);

                progressObj.SetActive(false);
                noWifiObj.SetActive(false);
                filesErrorObj.SetActive(false);
                confirmObj.SetActive(false);

                UpdateRewardState();
            }

            // The timer is cancelled for every finished result, including results not matched by
            // the branches above.
            if(_timer != null)
            {
                _timer.Cancel();
                _timer = null;
            }
        }
    }

    //显示简单提示
    private void ShowSimpleNoticeConfirm(string notice)
    {
        confirmObj.SetActive(true);
        confirmLab.text = notice;
    }

    //需要流量提示
    private void ShowWifiNotice()
    {
        noWifiObj.SetActive(true);

        ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
        float size = resourUpdateMgr.NeedUpdateAllSize / 1024f / 1024f;
        updateSizeLab.text = string.Format(updateSizeDesc, size);
    }

    //显示发生错误的文件名列表
    private void ShowFileErrorList()
    {
        filesErrorObj.SetActive(true);
        System.Text.StringBuilder infoSb = Global.defaultStringBuilder;
        infoSb.Clear();

        List<string> errFileMsgList = Singleton<ResourceUpdateManager>.Instance.FileErrorMsgList;
        filesContentLab.Clear();
        // Each failed-file message becomes its own line in the text list, which is cleared first
        // so a retry does not append to the old list.
        for (int i = 0, count = errFileMsgList.Count; i < count; ++i)
        {
            filesContentLab.Add(string.Format("{0}\n",errFileMsgList[i]));
        }
    }

    //显示正在下载的资源的大小
    private void ShowResourceUpdateProgress()
    {
        progressObj.SetActive(true);

        ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
        // Fills the bar from the manager's running totals, so reopening mid-download shows the
        // current progress before the next progress event arrives.
        float curSize = resourUpdateMgr.CurrentUpdateAllSize / 1024f / 1024f;
        float allSize = resourUpdateMgr.NeedUpdateAllSize / 1024f / 1024f;
        progressDesLab.text = string.Format(downLoadProgress, curSize, allSize);
        progressSlider.value = curSize / allSize;

        waitNoticeLab.text = waitDefaultNotice;
    }

    //刷新下载剩余时间
    private void UpdateRemainTime()
    {
        ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
        // A return of 0 falls back to the default wait text instead of showing a time.
        int remainSecond = resourUpdateMgr.GetRemaintTime();
        //为0代表无法知道时间
        if (remainSecond == 0)
        {
            waitNoticeLab.text = waitDefaultNotice;
        }
        else
        {
            waitNoticeLab.text = string.Format(waitNoticeDesc, StringBuilderExtension.TimeToString2(remainSecond));
        }
    }

    //确认提示消息
    private void OnSimpleNoticeConfirm()
    {
        ResourceUpdateManager resourUpdateMgr = Singleton<ResourceUpdateManager>.Instance;
        ResourceUpdateState state = resourUpdateMgr.UpdateState;
        // Acts only while the update is Finished: network or file-list failures start the update
        // again, lack of storage quits the application, and other results do nothing.
        if (state == ResourceUpdateState.Finished)
        {
            ResourceUpdateResult updateResult = resourUpdateMgr.UpdateResult;
            //补丁失败 或者 文件列表下载出错
            if (updateResult == ResourceUpdateResult.NetworkNotReachable || updateResult == ResourceUpdateResult.ReourceListVerifyFailed)
            {
                Singleton<GameSubPackManager>.Instance.StartResouceUpdate();
            }//存储空间不足
            else if (updateResult == ResourceUpdateResult.NoFreeSpace)
            {
                UnityEngine.Application.Quit();
            }
        }
    }

    private void OnContinueUpdate()
    {
        // Continues the download over the mobile network after the player accepts the size shown
        // by ShowWifiNotice.
        Singleton<GameSubPackManager>.Instance.ContinueStartUpdateByVia();
    }

    private void OnOpenWifi()
    {
        Singleton<GameSubPackManager>.Instance.StartResouceUpdate();
    }

    private void ReResourceUpdate()
    {
        Singleton<GameSubPackManager>.Instance.StartResouceUpdate();
    }

    private void OnGeReward()
    {
        // Reward handling goes on in OnReceiveReward once the manager raises its event.
        Singleton<GameSubPackManager>.Instance.ReqReward();
    }
}
