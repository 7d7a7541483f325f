/*
 * Runs a chain of panels. When this panel starts opening, it opens propertyPanel. When
 * propertyPanel finishes closing, it opens either the mission-clean reward panel (in ten-bath
 * mode) or rewardIconPanel. When that second panel finishes closing, this panel closes itself.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SpaConfirmPanel : MonoBehaviour 
{
	public OpenClosePanel propertyPanel;
	public OpenClosePanel rewardIconPanel;
	
	private OpenClosePanel _openClosePanel;
	
	void Start()
	{
		if(null == propertyPanel
		   || null == rewardIconPanel)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("SpringConfirmPanel component not bind!");
			}
		}
		
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		
		propertyPanel.OnCloseFinishedEvent += OnPropertyPanelCloseFinished;
		rewardIconPanel.OnCloseFinishedEvent += OnRewardIconPanelCloseFinished;
	}
	
	void OnDestroy()
	{
		if(null != _openClosePanel)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
		
		if(null != propertyPanel)		
		{
			propertyPanel.OnCloseFinishedEvent -= OnPropertyPanelCloseFinished;
		}
		
		if(null != rewardIconPanel)
		{
			rewardIconPanel.OnCloseFinishedEvent -= OnRewardIconPanelCloseFinished;
		}
	}
	
	void OnPanelStartOpen(object param)
	{
		propertyPanel.OpenPanel();
	}
	
	void OnPropertyPanelCloseFinished()
	{
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		if(springMgr.CurTakeBathMode == HotSpringMgr.TakeBathMode.Ten)
		{
			UIManager uiMgr = Singleton<UIManager>.Instance;
			// The close hook is added only when UIManager reports that the panel opened, and the
			// handler removes it again, so each pass adds a single subscription.
			var finish = uiMgr.OpenPanel(PanelType.MissionCleanRewardPanel,false,SystemType.HotSpring);
			if(finish)
			{
				OpenClosePanel openClosePanel = uiMgr.GetPanel(PanelType.MissionCleanRewardPanel);
				openClosePanel.OnCloseFinishedEvent += OnMissionCleanRewardPanelCloseFinished;
			}
		}
		else
		{
			rewardIconPanel.OpenPanel();
		}
	}
	
	void OnRewardIconPanelCloseFinished()
	{
		_openClosePanel.ClosePanel();
	}
	
	void OnMissionCleanRewardPanelCloseFinished()
	{
		OpenClosePanel missionCleanRewardPanel  = Singleton<UIManager>.Instance.GetPanel(PanelType.MissionCleanRewardPanel);
		// Unsubscribing here keeps repeated passes from stacking handlers on the shared panel.
		missionCleanRewardPanel.OnCloseFinishedEvent -= OnMissionCleanRewardPanelCloseFinished;
		
		_openClosePanel.ClosePanel();
	}
}
