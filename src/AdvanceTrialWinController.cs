/*
 * Drives the advance-trial result screens. On success it chains three panels through open-finished
 * events: the win panel opens after delayOpenTime, its finish opens the reward panel, and that
 * finish opens the button area. On failure the lose and increase panels open together, and the
 * lose panel's finish opens the button area. Chain handlers are added for each result and removed
 * once the button area opens or the object is destroyed, so repeated results do not stack
 * subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(OpenClosePanel))]
public class AdvanceTrialWinController : MonoBehaviour {

	public MissionWinPanel winPanel;
	public RewardItemPanel rewardItemPanel;
	public ButtonAreaPanel buttonAreaPanel;
	public List<EventDelegate> BeforePanelOpenEvent;
	public List<EventDelegate> FirstPanelOpenEvent;
	public LosePanel losePanel;
	public IncreaseApproachPanel increasePanel;

	public float delayOpenTime;
	
	private OpenClosePanel _selfOpenClosePanel;
	
	private List<RewardItem> _rewardList = new List<RewardItem>();
	
	void Awake ()
	{
		if (winPanel == null || rewardItemPanel == null || buttonAreaPanel == null||losePanel==null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			return;
		}
		
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		GameManager gm = Singleton<GameManager>.Instance;
		

		gm.AdvanceTrialMgr.AdvanceTrialFinishedEvent += OnAdvanceTrialFinished;
	}

	void OnDestroy()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;

		UnsubscribePanelEvent();

		if (gameManager != null)
		{
			gameManager.AdvanceTrialMgr.AdvanceTrialFinishedEvent -= OnAdvanceTrialFinished;
		}
	}

	private void UnsubscribePanelEvent()
	{
		if(winPanel != null)
		{
			winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
		}
		if(rewardItemPanel != null && rewardItemPanel.OpenClosePanel != null)
		{
			rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
		}
		if(losePanel != null)
		{
			losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
		}
		
	}
	
	private void OnAdvanceTrialFinished (bool isSuccess)
	{		
		_selfOpenClosePanel.OpenPanel ();
		
		if (isSuccess)
		{
			// The handlers are subscribed before OpenWinPanel, so the chain is in place when the
			// win panel finishes opening.
			winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
			rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            rewardItemPanel.EnableCloseTrigger = false;
			OpenWinPanel();
		}
		else
		{
			losePanel.ShowAvatar();
			losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
			losePanel.OpenClosePanel.OpenPanel();
			increasePanel.OpenClosePanel.OpenPanel();
		}
		
	}
	
	private void OpenWinPanel()
	{
		winPanel.ShowAvatar();	
		// The win panel opens on an unscaled-time timer after delayOpenTime, while
		// BeforePanelOpenEvent runs right away, before that open happens.
		Singleton<TimerEventMgr>.Instance.Add (delayOpenTime, new Callback (winPanel.OpenClosePanel.OpenPanel), TimeType.Unscaled);
		EventDelegate.Execute(BeforePanelOpenEvent);
	}
	
	private void OpenRewardItemPanel ()
	{
		// Rewards come from the config of PreAdvanceTrialId and are copied into a list that is
		// reused between calls.
		int advanceTrialId = Singleton<GameManager>.Instance.AdvanceTrialMgr.PreAdvanceTrialId;
		RewardItem[] rewardId = AdvanceTrialMgr.GetAdvanceTrialConfig(advanceTrialId).RewardItemId;
		_rewardList.Clear ();
		_rewardList.AddRange (rewardId);
		rewardItemPanel.SetReward (_rewardList, LanUtil.GetLanStr(103204));
		rewardItemPanel.OpenClosePanel.OpenPanel ();
	}

	private void OpenButtonAreaPanel ()
	{
        buttonAreaPanel.SetButtons(false, true, SystemType.AdvanceTrial, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Removing every chain handler here means the next finished event starts from a clean set.
        UnsubscribePanelEvent();
	}
}
