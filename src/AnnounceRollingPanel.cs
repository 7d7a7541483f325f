/*
 * Shows rolling announcements one after another. A new announcement from the chat manager opens
 * the panel, and opening loads the next announcement into the rolling title. Each finished roll
 * loads the next one, until none is left and the panel closes.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class AnnounceRollingPanel : MonoBehaviour
{
	public RollingTitle rollingTitle;

	OpenClosePanel _openClosePanel = null;

	private void Awake()
	{
		// Without a rolling title, no handler is bound, so the panel never reacts to
		// announcements.
		if (null == rollingTitle)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("AnnounceRollingPanel bind error");
			}
			return;
		}

		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenStart;

		GameManager tmpGameManager = Singleton<GameManager>.Instance;
		tmpGameManager.ChatMgr.OnNewRollingAnnouncementEvent += OnNewRollingAnnouncement;

		rollingTitle.OnFinishRolling += OnFinishRolling;
	}

	private void OnDestroy()
	{
		GameManager tmpGameManager = Singleton<GameManager>.Instance;
		if (null != tmpGameManager)
		{
			tmpGameManager.ChatMgr.OnNewRollingAnnouncementEvent -= OnNewRollingAnnouncement;
		}
	}

	private void OnOpenStart(object param)
	{
		ShowNewMsg();
	}

	private void OnNewRollingAnnouncement()
	{
		// An open panel already pulls each next announcement when a roll finishes, so no second
		// open is needed.
		if (_openClosePanel.IsOpened || !_openClosePanel.IsValidToOpen)
		{
			return;
		}

		_openClosePanel.Open(false, null, null);
	}

	private void OnFinishRolling()
	{
		ShowNewMsg();
	}

	private void ShowNewMsg()
	{
		RollingAnnouncement tmpRollingAnnouncement = Singleton<GameManager>.Instance.ChatMgr.GetRollingAnnouncement();
		if (null == tmpRollingAnnouncement)
		{
			_openClosePanel.Close(false);
		}
		else
		{
			rollingTitle.Add(tmpRollingAnnouncement.Content);
		}
	}
}
