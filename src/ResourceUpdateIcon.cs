/// <summary>
/// 资源更新提示挂件
/// </summary>
using UnityEngine;
using GameUpdate;

public class ResourceUpdateIcon : MonoBehaviour
{
	public GameObject UpdateNoticeObj;
	public UIButton openUpdatePanelBtn;
	public UILabel progressLab;
	public GameObject noticeTag;

	/// <summary>
	/// Records whether the ResourceUpdateManager handlers are attached; they are added on the first
	/// OnStartUpdate only, so Destroy removes them only in that case.
	/// </summary>
	private bool _isRegistEvent;

	/// <summary>
	/// All three indicators start hidden, then CheckReward may show the notice from the manager's
	/// current state.
	/// </summary>
	public void Awake()
	{
		//默认
		UpdateNoticeObj.gameObject.SetActive(false);
		noticeTag.gameObject.SetActive(false);
		progressLab.gameObject.SetActive(false);
		EventDelegate.Add(openUpdatePanelBtn.onClick, OnOpenResourceUpdatePanel);
		GameSubPackManager mgr = Singleton<GameSubPackManager>.Instance;
		mgr.OnStartUpdateEvent += OnStartUpdate;
		mgr.OnRewardNoticeEvent += OnRewardNotice;
		mgr.OnRewardStateEvent += OnRewardState;
		CheckReward();
	}

	/// <summary>
	/// Unsubscribes from whichever manager instances are returned and resets the flag so a later
	/// start can subscribe again.
	/// </summary>
	public void Destroy()
	{
		GameSubPackManager mgr = Singleton<GameSubPackManager>.Instance;
		if (mgr != null)
		{
			mgr.OnStartUpdateEvent -= OnStartUpdate;
			mgr.OnRewardNoticeEvent -= OnRewardNotice;
			mgr.OnRewardStateEvent -= OnRewardState;
		}
		if (_isRegistEvent)
		{
			ResourceUpdateManager manager = Singleton<ResourceUpdateManager>.Instance;
			if (manager != null)
			{
				manager.OnResourUpdateStateChangedEvent -= OnResourUpdateStateChanged;
				manager.OnResourceUpdateProgressEvent -= OnResourceUpdateProgress;
			}
		}
		_isRegistEvent = false;
	}

	private void CheckReward()
	{
		GameSubPackManager mgr = Singleton<GameSubPackManager>.Instance;
		if (mgr.HasReward)
		{
			UpdateNoticeObj.gameObject.SetActive(true);
			// The progress label stays visible only while not all resources have finished
			// updating.
			progressLab.gameObject.SetActive(!mgr.AllResourceUpdateSuccessed);
		}
	}

	//---------------------------奖励回调-------------------------
	private void OnRewardNotice()
	{
		GameSubPackManager mgr = Singleton<GameSubPackManager>.Instance;
		// With a reward the notice is forced on; without one, both the notice and the progress
		// label follow whether the update is still incomplete.
		if (mgr.HasReward)
		{
			UpdateNoticeObj.gameObject.SetActive(true);
			progressLab.gameObject.SetActive(!mgr.AllResourceUpdateSuccessed);
		}
		else
		{
			progressLab.gameObject.SetActive(!mgr.AllResourceUpdateSuccessed);
			UpdateNoticeObj.gameObject.SetActive(!mgr.AllResourceUpdateSuccessed);
		}
	}

	private void OnRewardState()
	{
		GameSubPackManager mgr = Singleton<GameSubPackManager>.Instance;
		// Uses the same rule as OnRewardNotice: the notice is forced on only when there is a
		// reward.
		if (mgr.HasReward)
		{
			UpdateNoticeObj.gameObject.SetActive(true);
			progressLab.gameObject.SetActive(!mgr.AllResourceUpdateSuccessed);
		}
		else
		{
			progressLab.gameObject.SetActive(!mgr.AllResourceUpdateSuccessed);
			UpdateNoticeObj.gameObject.SetActive(!mgr.AllResourceUpdateSuccessed);
		}
	}

	//---------------更新回调--------------------------
	private void OnStartUpdate(bool isForce)
	{
		UpdateNoticeObj.gameObject.SetActive(true);
		progressLab.gameObject.SetActive(true);
		// The label starts at zero, formatted as a whole percentage.
		progressLab.text = string.Format("{0:P0}", 0);
		// The flag keeps repeated start events from subscribing the same handlers twice.
		if (!_isRegistEvent)
		{
			ResourceUpdateManager manager = Singleton<ResourceUpdateManager>.Instance;
			manager.OnResourUpdateStateChangedEvent += OnResourUpdateStateChanged;
			manager.OnResourceUpdateProgressEvent += OnResourceUpdateProgress;
			_isRegistEvent = true;
		}
	}

	/// <summary>
	/// 资源更新状态回调
	/// </summary>
	/// <param name="state"></param>
	private void OnResourUpdateStateChanged(ResourceUpdateState state)
	{
		ResourceUpdateManager manager = Singleton<ResourceUpdateManager>.Instance;
		// On Finished, SuccessForced hides the whole notice and any other result shows noticeTag;
		// every non-finished state hides noticeTag.
		if (state == ResourceUpdateState.Finished)
		{
			ResourceUpdateResult result = manager.UpdateResult;
			if (result == ResourceUpdateResult.SuccessForced)
			{
				UpdateNoticeObj.SetActive(false);
			}
			else
			{
				noticeTag.SetActive(true);
			}
			return;
		}
		else
		{
			noticeTag.SetActive(false);
			return;
		}
	}

	/// <summary>
	/// 单个文件下载进度回调
	/// </summary>
	/// <param name="curDownloadByte">当前已下载大小</param>
	/// <param name="curLoadingCount">当前下载资源索引</param>
	private void OnResourceUpdateProgress(long curDownloadByte, int curLoadingCount)
	{
		// Both sizes are scaled to megabytes before dividing, so the ratio equals the byte ratio;
		// 52428800 of 104857600 bytes gives 0.5, shown as 50%.
		float curSize = (float)curDownloadByte / (1024 * 1024);
		ResourceUpdateManager manager = Singleton<ResourceUpdateManager>.Instance;
		float totalSize = (float)manager.NeedUpdateAllSize / (1024 * 1024);
		progressLab.text = string.Format("{0:P0}", curSize / totalSize);
	}

	private void OnOpenResourceUpdatePanel()
	{
		// Opens ResourceUpdatePanel with the second argument false.
		Singleton<UIManager>.Instance.OpenPanel(PanelType.ResourceUpdatePanel, false);
	}
}
