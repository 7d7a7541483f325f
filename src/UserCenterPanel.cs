/*
 * When this panel finishes opening, it closes the game settings panel if the main-scene UI manager
 * exists, then opens the platform user center.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class UserCenterPanel : MonoBehaviour
{
	private OpenClosePanel _openClosePanel;

	private void Awake()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();

		_openClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
	}

	private void OnOpenPanelFinished()
	{
		MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;

		if(mainSceneUIManager != null)
		{
			mainSceneUIManager.ClosePanel(PanelType.GameSettingPanel);
		}

		PlatformUtil.ShowUserCenter();
	}
}
