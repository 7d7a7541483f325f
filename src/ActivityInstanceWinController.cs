/*
 * Listens for the activity-instance finished event. When it fires, it opens this container, then
 * either the win panel with portrait and rewards or the loss panel with portrait, and finally the
 * button area after stopping screen recording. The subscription is made in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;

[RequireComponent (typeof(OpenClosePanel))]
public class ActivityInstanceWinController : MonoBehaviour {

	public ActivityInstaceWinPanel winPanel;
	public ActivityInstaceLosePanel losePanel;
	public ButtonAreaPanel buttonAreaPanel;
	
	private OpenClosePanel _selfOpenClosePanel;

	void Awake ()
	{
		// Returning here leaves the finished event unsubscribed, so this object never shows a
		// result.
		if (winPanel == null || buttonAreaPanel == null )
		{
			if(Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			return;
		}
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		GameManager gm = Singleton<GameManager>.Instance;
		
		gm.ActivityInstanceMgr.ActivityInstanceFinishedEvent += OnActivityInstanceFinished;

	}

	void OnDestroy ()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;
		
		if (gameManager != null)
		{
			gameManager.ActivityInstanceMgr.ActivityInstanceFinishedEvent -= OnActivityInstanceFinished;
		}
	}
	
	private void OnActivityInstanceFinished (bool isSuccess)
	{		
		_selfOpenClosePanel.OpenPanel ();
		
		if (isSuccess)
		{
			winPanel.ShowAvatar ();
			// Rewards are read from the manager's RewardList at the moment the event fires and
			// passed on as an array.
			winPanel.UpdateReward(Singleton<GameManager>.Instance.ActivityInstanceMgr.RewardList.ToArray());
			winPanel.OpenClosePanel.OpenPanel ();
		}
		else
		{
			losePanel.ShowAvatar ();
			losePanel.OpenClosePanel.OpenPanel ();
		}
		
		OpenButtonAreaPanel ();
		
	}

	private void OpenButtonAreaPanel ()
	{
		Singleton<ScreenRecordMgr>.Instance.StopRecording();
		buttonAreaPanel.SetButtons(false, true, SystemType.ActivityInstance, false);
		buttonAreaPanel.OpenClosePanel.OpenPanel ();
	}
}
