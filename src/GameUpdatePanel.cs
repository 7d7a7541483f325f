/*
 * Drives the update screen from two singleton managers. It listens to GameUpdateManager for
 * app-update state, download progress, restart and missing-config events. Once the app update
 * finishes with Success, it also subscribes to ResourceUpdateManager for resource state and
 * progress. Each state change goes through UpdateGameUpdateState or UpdateResourceUpdateState,
 * which toggle the confirm, progress, no-wifi and file-error sub-objects and fill labels from the
 * inspector strings. State, restart and missing-config events are ignored while the OpenClosePanel
 * is closed, and opening the panel re-reads the managers so the view catches up.
 * OnSimpleNoticeConfirm picks the follow-up action from the two flags and the managers' current
 * results.
 */
using System.Collections.Generic;
using GameUpdate;
using UnityEngine;

/// <summary>
/// Awake fetches OpenClosePanel with GetComponent and subscribes to its open event, so the
/// attribute guarantees that component exists.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GameUpdatePanel : MonoBehaviour
{
    public UILabel stateLab;
    public GameObject confirmObj;
    public UILabel confirmLab;
    public UIButton confirmBtn;

    public GameObject resourceUpdateRoot;
    public GameObject progressObj;
    public UISlider progressSlider;
    public UILabel progressDesLab;
    public UILabel waitNoticeLab;

    public GameObject noWifiObj;
    public UILabel updateSizeLab;

    public UIButton continueUpdateBtn;
    public UIButton openWifiBtn;

    public GameObject filesErrorObj;
    public UITextList filesContentLab;
    public UIButton reUpdateBtn;
    public UIButton copyBtn;

    /// <summary>
    /// Failure notices placed in the confirm box by UpdateGameUpdateState and
    /// UpdateResourceUpdateState according to the reported result.
    /// </summary>
    public string versionTooOldNotice;
    public string gameInitFailed;
    public string gameServerVerionFailed;
    public string resourceFileListFailed;
    public string updatePatchFailed;
    public string noFreeSpaceFailed;

    /// <summary>
    /// downLoadProgress is a format string that receives current MB as {0} and total MB as {1};
    /// updateSizeDesc receives the total MB as {0}.
    /// </summary>
    public string downLoadProgress;
    public string updateSizeDesc;

    /// <summary>
    /// waitNoticeDesc receives the remaining time, formatted with TimeToString2, as {0}.
    /// waitDefaultNotice is shown when the remaining time is 0 and whenever the progress view is
    /// first filled.
    /// </summary>
    public string waitNoticeDesc;
    public string waitDefaultNotice;

    public string notSupportUpdateDll;
    public string restartGameNotice;

    /// <summary>
    /// Both lists are indexed by the enum's integer value, so their entries must follow the
    /// declaration order of GameUpdateState and ResourceUpdateState.
    /// </summary>
    public List<string> gameUpdateStateDes;
    public List<string> resourceUpdateStateDes;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Prevents a second subscription, because the Success branch of UpdateGameUpdateState runs
    /// again on every panel open.
    /// </summary>
    private bool _isRegisteResourceEvent;
    private ResourceUpdateManager _resourceUpdateMgr;
    /// <summary>
    /// Shared by both progress handlers: the first progress event of either kind creates it. It is
    /// cancelled only when the resource update reaches Finished or when the component is destroyed.
    /// </summary>
    private TimerEvent _timer;
    /// <summary>
    /// These two flags make the confirm button restart the app or start the game instead of acting
    /// on update results. Both are reset on each panel open.
    /// </summary>
    private bool _isRestartGame;
    private bool _isCfgLDNotFund;

	private void Awake()
    {
		// This check only logs, and only in debug builds; Awake continues either way.
		if (
               resourceUpdateRoot == null
            || confirmLab == null
            || confirmBtn == null
            || confirmObj == null
            || progressObj == null
            || progressSlider == null
            || progressDesLab == null
            || updateSizeLab == null
            || noWifiObj == null
            || updateSizeLab == null
            || continueUpdateBtn == null
            || openWifiBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("GameUpdatePanel not bind properly!");
        }

        // Subscriptions are made in Awake, so they stay attached while the object is inactive, and
        // they are removed in OnDestroy.
        GameUpdateManager mgr = GameUpdateManager.Instance;

        mgr.OnGameUpdateStateChangedEvent += OnGameUpdateStateChanged;
        mgr.OnAppUpdateProgressEvent += OnAppUpdateProgress;

        mgr.OnRestartGameEvemt += OnRestartGame;
        mgr.OnCfgLDNotFundEvent += OnCfgLDNotFund;

        _openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

		EventDelegate.Add(confirmBtn.onClick, OnSimpleNoticeConfirm);
		EventDelegate.Add(continueUpdateBtn.onClick, OnContinueUpdate);
		EventDelegate.Add(openWifiBtn.onClick, OnOpenWifi);
		EventDelegate.Add(reUpdateBtn.onClick, ReResourceUpdate);

		// Sub-views start hidden, so only the state label is visible until a state is applied.
		confirmObj.SetActive(false);
		resourceUpdateRoot.SetActive(false);
		filesErrorObj.SetActive(false);

        _isRestartGame = false;
        _isCfgLDNotFund = false;
    }

    private void OnDestroy()
    {
        GameUpdateManager gameMgr = GameUpdateManager.Instance;

        // Unsubscribing is skipped when the manager instance is null at teardown.
        if (gameMgr != null)
        {
            gameMgr.OnGameUpdateStateChangedEvent -= OnGameUpdateStateChanged;
            gameMgr.OnAppUpdateProgressEvent -= OnAppUpdateProgress;

            gameMgr.OnRestartGameEvemt -= OnRestartGame;
            gameMgr.OnCfgLDNotFundEvent -= OnCfgLDNotFund;
        }

		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
		}

		// Resource events are removed only if the Success branch of UpdateGameUpdateState
		// subscribed them.
		if (_resourceUpdateMgr != null && _isRegisteResourceEvent)
        {
			_resourceUpdateMgr.OnResourUpdateStateChangedEvent -= OnResourUpdateStateChanged;
			_resourceUpdateMgr.OnResourceUpdateProgressEvent -= OnResourceUpdateProgress;
        }
		_isRegisteResourceEvent = false;

        // Cancelling the timer stops the remaining-time callback from writing to this panel's
        // labels after destruction.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }
	
	
    /// <summary>
    /// Replays the manager's current state, so a panel opened in the middle of an update shows the
    /// matching view instead of waiting for the next change event.
    /// </summary>
    private void OnPanelOpenStart(object param)
	{
        _isRestartGame = false;
        _isCfgLDNotFund = false;

        GameUpdateManager gameMgr = GameUpdateManager.Instance;
        GameUpdateState state = gameMgr.UpdateState;
		UpdateGameUpdateState(state);
	}

	private void OnGameUpdateStateChanged(GameUpdateState state)
    {
		if (_openClosePanel.IsOpened == false) { return; }
        UpdateGameUpdateState(state);
	}

    private void OnCfgLDNotFund()
    {
        if (_openClosePanel.IsOpened == false) { return; }

        // The notice is followed by a newline, a colon and the persistent data path, giving
        // "<notSupportUpdateDll>\n:<path>".
        string data = Application.persistentDataPath;
        string msg = string.Format("{0}\n:{1}", notSupportUpdateDll,data);

        // With this flag set, confirming calls GameSubPackManager.StartGame instead of the
        // result-based handling.
        _isCfgLDNotFund = true;
        ShowSimpleNoticeConfirm(msg,GameUpdateResult.Success);
    }

    private void OnRestartGame()
    {
        if (_openClosePanel.IsOpened == false) { return; }
        Debug.Log("OnRestartGame-----");
        _isRestartGame = true;
        ShowSimpleNoticeConfirm(restartGameNotice, GameUpdateResult.Success); 
    }

    private void UpdateGameUpdateState(GameUpdateState state)
    {
        // Only the first five GameUpdateState values have descriptions; for higher values the
        // label keeps its previous text.
        if ((int)state < 5)
        {
            stateLab.text = gameUpdateStateDes[(int)state];
        }

        GameUpdateManager gameMgr = GameUpdateManager.Instance;
        // Start and Verifying hide every sub-view except the file-error list, leaving only the
        // state label.
        if (state == GameUpdateState.Start || state == GameUpdateState.Verifying){
			resourceUpdateRoot.SetActive(false);
			confirmObj.SetActive(false);
			progressObj.SetActive(false);
			noWifiObj.SetActive(false);
        }
        else if (state == GameUpdateState.Updating)
        {
            ShowUpdateProgress(true);
        }
        else if (state == GameUpdateState.Finished)
        {
            // At Finished, each failure result puts a notice in the confirm box, and WWAN-only
            // shows the mobile-data prompt with the app size. Success hands off to the resource
            // update.
            GameUpdateResult result = gameMgr.UpdateResult;
            
			if (result == GameUpdateResult.NeedFullUpdate){
				ShowSimpleNoticeConfirm(versionTooOldNotice,result);
			}else  if (result == GameUpdateResult.InitFailed){
				ShowSimpleNoticeConfirm(gameInitFailed, result);
			}else  if (result == GameUpdateResult.VerifyFailed){
				ShowSimpleNoticeConfirm(gameServerVerionFailed, result);
            }
            else if (result == GameUpdateResult.NetworkNotReachable)
            {
				ShowSimpleNoticeConfirm(gameServerVerionFailed, result);
            }
            else if (result == GameUpdateResult.NetworkOnlyReachableViaWWAN)
            {
                ShowWifiNotice(true);
            }
			else  if (result == GameUpdateResult.NoFreeSpace){
				ShowSimpleNoticeConfirm(noFreeSpaceFailed, result);
            }
			else  if (result == GameUpdateResult.ReleaseAssetsFailed){
				ShowSimpleNoticeConfirm(gameServerVerionFailed, result);
            }
			else  if (result == GameUpdateResult.UpdatingFailed){
				ShowSimpleNoticeConfirm(gameServerVerionFailed, result);
            }
            else if(result == GameUpdateResult.Success)
            {
                // The resource manager's current state is applied right after subscribing, so the
                // view reflects it without waiting for its next change event.
                _resourceUpdateMgr = ResourceUpdateManager.Instance;

                if (_isRegisteResourceEvent == false)
                {
                    _resourceUpdateMgr.OnResourUpdateStateChangedEvent += OnResourUpdateStateChanged;
                    _resourceUpdateMgr.OnResourceUpdateProgressEvent += OnResourceUpdateProgress;
                    _isRegisteResourceEvent = true;
                }

                ResourceUpdateState resourceState = _resourceUpdateMgr.UpdateState;
                UpdateResourceUpdateState(resourceState);    
            }
        }
    }

    private void OnResourUpdateStateChanged(ResourceUpdateState state)
    {
		if (_openClosePanel.IsOpened == false) { return; }
        UpdateResourceUpdateState(state);
    }

    private void OnResourceUpdateProgress(long curDownloadByte, int curLoadingCount)
    {
        // Bytes are converted to MB by dividing by 1024 twice; 5,242,880 bytes gives 5.0. The
        // slider gets the ratio, so 5 of 20 MB sets 0.25.
        float curMB = curDownloadByte/1024f/1024f;
        ResourceUpdateManager mgr = ResourceUpdateManager.Instance;
        float totalMB = mgr.NeedUpdateAllSize/1024f/1024f;
	
        progressDesLab.text = string.Format(downLoadProgress, curMB, totalMB);
        progressSlider.value = curMB / totalMB;

        if (_timer == null)
        {
            // Only the first progress event creates the timer; later events reuse it to refresh
            // the remaining resource time.
            _timer = TimerEventMgr.Instance.Add(1f, UpdateRemainTime, 0, 1f, TimeType.Unscaled);
        }
    }

    private void OnAppUpdateProgress(long curDownloadByte)
    {
        float curMB = curDownloadByte/1024f/1024f;
        GameUpdateManager mgr = GameUpdateManager.Instance;
        float totalMB = mgr.UpdateAppSize/1024f/1024f;
	
        progressDesLab.text = string.Format(downLoadProgress, curMB, totalMB);
        progressSlider.value = curMB / totalMB;

        if (_timer == null)
        {
            // Same as the resource handler, but the timer reads the app download's remaining time
            // through UpdateAppRemainTime.
            _timer = TimerEventMgr.Instance.Add(1f, UpdateAppRemainTime, 0, 1f, TimeType.Unscaled);
        }
    }

    private void UpdateResourceUpdateState(ResourceUpdateState state)
    {
        ResourceUpdateManager mgr = ResourceUpdateManager.Instance;
        ResourceUpdateResult result = mgr.UpdateResult;

        // States before Finished always set the label. At Finished the label changes only on
        // Success, so a failure leaves the previous text while a notice or list explains it. This
        // depends on Finished being declared after the in-progress states.
        if (state < ResourceUpdateState.Finished)
        {
            stateLab.text = resourceUpdateStateDes[(int)state];
        } 
        else if (result == ResourceUpdateResult.Success)
        {
            stateLab.text = resourceUpdateStateDes[(int)state];
        }

        // Start and list verification show the resource root with every sub-view hidden.
        if (state == ResourceUpdateState.Start || state == ResourceUpdateState.ReourceListVerifying)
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
            ShowUpdateProgress(false);
        }
        else if (state == ResourceUpdateState.Finished)
        {
            // At Finished, exactly one sub-view is chosen by result: the confirm notice, the
            // mobile-data prompt, the failed-file list, or nothing on Success.
            resourceUpdateRoot.SetActive(true);
            if (result == ResourceUpdateResult.NetworkNotReachable)
            {
                noWifiObj.SetActive(false);
                filesErrorObj.SetActive(false);
				ShowSimpleNoticeConfirm(updatePatchFailed, GameUpdateResult.Success, result);
            }
            else if (result == ResourceUpdateResult.NetworkOnlyReachableViaWWAN)
            {
				filesErrorObj.SetActive(false);
				confirmObj.SetActive(false);
                ShowWifiNotice(false);
            }
			else if (result == ResourceUpdateResult.NoFreeSpace)
			{
				noWifiObj.SetActive(false);
				filesErrorObj.SetActive(false);
				ShowSimpleNoticeConfirm(noFreeSpaceFailed, GameUpdateResult.Success, result);
			}
			else if (result == ResourceUpdateResult.ReourceListVerifyFailed)
			{
				noWifiObj.SetActive(false);
				filesErrorObj.SetActive(false);
				ShowSimpleNoticeConfirm(resourceFileListFailed, GameUpdateResult.Success, result);
			}
			else if (result == ResourceUpdateResult.UpdatingResourceFailed)
			{
				noWifiObj.SetActive(false);
				confirmObj.SetActive(false);
                ShowFileErrorList();
			}
			else if (result == ResourceUpdateResult.Success)
            {
                progressObj.SetActive(false);
            }

            // The timer is cancelled for every Finished result, so the wait label stops updating.
            if (_timer != null)
            {
                _timer.Cancel();
                _timer = null;
            }

        }
    }

    /// <summary>
    /// Only fills and shows the confirm box. What the button does afterwards is decided by
    /// OnSimpleNoticeConfirm, which reads the flags and the managers' current results.
    /// </summary>
    private void ShowSimpleNoticeConfirm(string notice, GameUpdateResult updateState = GameUpdateResult.Success, ResourceUpdateResult resourceState = ResourceUpdateResult.Success) {
        confirmObj.SetActive(true);

        confirmLab.text = notice;
    }

    private void ShowWifiNotice(bool isGameUpdate)
    {
        noWifiObj.SetActive(true);

        // Picks the size source: the total resource size for resource updates, or the app package
        // size for app updates. For example, 52,428,800 bytes becomes 50 MB in updateSizeDesc.
        float totalMB = 0;
        if (isGameUpdate == false)
        {
            ResourceUpdateManager mgr = ResourceUpdateManager.Instance;
            totalMB = mgr.NeedUpdateAllSize/1024f/1024f;
        }
        else
        {
            GameUpdateManager mgr = GameUpdateManager.Instance;
            totalMB = mgr.UpdateAppSize/1024f/1024f;
        }
        updateSizeLab.text = string.Format(updateSizeDesc, totalMB);
    }

    private void ShowFileErrorList()
    {
		filesErrorObj.SetActive(true);
        var stringBuilder = Global.defaultStringBuilder;
		stringBuilder.Clear();
		
        var errorList = ResourceUpdateManager.Instance.FileErrorMsgList;
        // The list is cleared before refilling so repeated failures do not pile up; each message
        // gets its own line.
        filesContentLab.Clear();
        for (int i = 0; i < errorList.Count; i++)
        {
        	filesContentLab.Add(string.Format("{0}\n", errorList[i]));
        }
    }

    /// <summary>
    /// Reads the current totals straight from the manager instead of waiting for a progress event,
    /// so a reopened panel shows its position at once. It also resets the wait label.
    /// </summary>
    private void ShowUpdateProgress(bool isGameUpdate)
    {
        progressObj.SetActive(true);

        float curMB = 0;
        float totalMB = 1;

        if (isGameUpdate == false)
        {
            ResourceUpdateManager mgr = ResourceUpdateManager.Instance;
            curMB = mgr.CurrentUpdateAllSize/1024f/1024f;
            totalMB = mgr.NeedUpdateAllSize/1024f/1024f;
        }
        else
        {
            GameUpdateManager mgr = GameUpdateManager.Instance;
            curMB = mgr.CurrentUpdateSize/1024f/1024f;
            totalMB = mgr.UpdateAppSize/1024f/1024f;
        }
        progressDesLab.text = string.Format(downLoadProgress, curMB, totalMB);
        progressSlider.value = curMB / totalMB;

        waitNoticeLab.text = waitDefaultNotice;

    }

    private void UpdateRemainTime()
    {
        ResourceUpdateManager resourceMgr = ResourceUpdateManager.Instance;
        int remainTime = resourceMgr.GetRemaintTime();
        // A remaining time of 0 shows the default wait text instead of a formatted duration.
        if (remainTime == 0)
        {
            waitNoticeLab.text = waitDefaultNotice;
        }
        else
        {
            waitNoticeLab.text = string.Format(waitNoticeDesc, remainTime.TimeToString2());
        }
    }

    private void UpdateAppRemainTime()
    {
        GameUpdateManager mgr = GameUpdateManager.Instance; 
        int remainTime = mgr.GetRemaintTime();
        if (remainTime == 0)
        {
            waitNoticeLab.text = waitDefaultNotice;
        }
        else
        {
            waitNoticeLab.text = string.Format(waitNoticeDesc, remainTime.TimeToString2());
        }
    }
	
	/// <summary>
	/// Precedence: the restart flag wins, then the missing-config flag, then the update results.
	/// </summary>
	private void OnSimpleNoticeConfirm()
    {
        if (_isRestartGame)
        {
            Debug.Log("Application.Quit-----");

            RestartUtil.Restart(); 

            return;
        }

        if (_isCfgLDNotFund)
        {
            GameSubPackManager.StartGame(); 

            return;
        }

        GameUpdateManager mgr = GameUpdateManager.Instance;
        GameUpdateState gameUpdateState = mgr.UpdateState;
        // Outside the Finished state, pressing confirm does nothing.
        if (gameUpdateState == GameUpdateState.Finished)
        {
            GameUpdateResult updateResult = mgr.UpdateResult;
			// NeedFullUpdate opens the new app URL, VerifyFailed restarts the update with
			// FirstPackage, and NoFreeSpace quits the application; the other failures call
			// DownloadNewApp or StartUpdateNewApp.
			if (updateResult == GameUpdateResult.NeedFullUpdate)
			{
				Application.OpenURL(GameUpdateManager.Instance.NewAppUrl);
			}else if (updateResult == GameUpdateResult.VerifyFailed){
                mgr.StartGameUpdate(AvengersGameUpdateConfig.FirstPackage);

			}
            else if(updateResult == GameUpdateResult.NetworkNotReachable)
            {
                mgr.DownloadNewApp();
            }
            else if(updateResult == GameUpdateResult.NetworkOnlyReachableViaWWAN)
            {
                mgr.StartUpdateNewApp(true);
            }
            else if(updateResult == GameUpdateResult.NoFreeSpace)
            {
                Application.Quit();
            }
            else if(updateResult == GameUpdateResult.ReleaseAssetsFailed)
            {
                mgr.DownloadNewApp();
            }
            else if(updateResult == GameUpdateResult.UpdatingFailed)
            {
                mgr.DownloadNewApp();
            }
            else if(updateResult == GameUpdateResult.Success)
            {
                ResourceUpdateManager resourceMgr = ResourceUpdateManager.Instance;
                ResourceUpdateState resourceState = resourceMgr.UpdateState;
                // Only a finished resource update is acted on: network and list-verification
                // failures retry through StartResourceUpdate, NoFreeSpace quits, and any other
                // result does nothing.
                if (resourceState == ResourceUpdateState.Finished)
                {
                    ResourceUpdateResult result = resourceMgr.UpdateResult;
                    if (result == ResourceUpdateResult.NetworkNotReachable
                        || result == ResourceUpdateResult.ReourceListVerifyFailed)
                    {
                        GameUpdateManager.Instance.StartResourceUpdate();
                    }
                    else if (result == ResourceUpdateResult.NoFreeSpace)
                    {
                        Application.Quit();
                    }
                }
            }
        }
    }

	private void OnContinueUpdate()
	{
        // Continuing over mobile data is handed to
        // GameSubPackManager.Instance.ContinueStartUpdateByVia.
        GameSubPackManager.Instance.ContinueStartUpdateByVia();
	}

	private void OnOpenWifi()
    {
        // Both this button and the re-update button on the file-error list restart the resource
        // update through GameUpdateManager.
        GameUpdateManager.Instance.StartResourceUpdate();
    }

	private void ReResourceUpdate()
	{
		GameUpdateManager.Instance.StartResourceUpdate();
	}


}
