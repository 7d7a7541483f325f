/*
 * Root of the exploration mission screen. Each time it opens, the main view is opened and the tips
 * and character selection sub-panels are closed. The home button closes the whole screen through
 * MainSceneUIManager when that manager exists.
 */
using UnityEngine;

public class ExplorationMissionPanel : MonoBehaviour
{
	public OpenClosePanel _mainPanel;

	public OpenClosePanel _tipsPanel;

	public OpenClosePanel _selectCharaterPanel;

	public GameObject _HomeBtn;

	private OpenClosePanel _openClosePanel;

	private void Start()
	{
		if (this._mainPanel == null || this._tipsPanel == null || this._selectCharaterPanel == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ExplorationMissionMainPanel bind error");
			}
			return;
		}
		this._openClosePanel = base.GetComponent<OpenClosePanel>();
		this._openClosePanel.OnOpenStartEvent += new Callback<object>(this.OnPanelStartOpen);
		// Assigning onClick replaces any handler already set on this listener.
		UIEventListener.Get(this._HomeBtn).onClick = new UIEventListener.VoidDelegate(this.OnHomeBtnClick);
	}

	private void OnPanelStartOpen(object param)
	{
		this._mainPanel.Open(false, null, null);
		this._tipsPanel.Close(false);
		this._selectCharaterPanel.Close(false);
	}

	private void OnHomeBtnClick(GameObject go)
	{
		MainSceneUIManager instance = SceneSingleton<MainSceneUIManager>.Instance;
		if (instance != null)
		{
			instance.ClosePanel(PanelType.ExplorationMisstionPanel);
		}
	}
}
