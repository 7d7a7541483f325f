/*
 * Keeps two child panels in step with whether the main scene is the battle scene, and hands off to
 * the single-battle panel when a level is being prepared. Start subscribes to the panel's own open
 * and close events and to scene-change and level-prepare events on global managers. OnDestroy
 * removes each subscription, checking each source for null first. Opening the panel re-runs the
 * scene check so the matching child panel shows.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BattleScenePanel : MonoBehaviour {
    public OpenClosePanel levelPrevPanel;
    public OpenClosePanel levelPanel;

    private OpenClosePanel _openClosePanel;

    private void Start() {
        // Every handler below reads _openClosePanel, so it has to be set before any event is
        // subscribed.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        SceneSingleton<MainSceneManager>.Instance.OnBattleSceneChangedEvent += OnBattleSceneChanged;
        Singleton<GameManager>.Instance.Mission.OnPrepareLevelEvent += OnPrepareLevel;
    }

    private void OnDestroy() {
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
        }

        MainSceneManager sceneMgr = SceneSingleton<MainSceneManager>.Instance;
        if (sceneMgr != null) {
            sceneMgr.OnBattleSceneChangedEvent -= OnBattleSceneChanged;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.Mission.OnPrepareLevelEvent -= OnPrepareLevel;
        }
    }

    private void OnPrepareLevel() {
        // 如果本面板没有开启，不需要显示开始战斗面板
        if (!_openClosePanel.IsOpened) {
            return;
        }

        _openClosePanel.ClosePanel();

        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.SingleBattlePanel, false, null, _openClosePanel);
    }

    private void OnBattleSceneChanged() {
        MainSceneManager sceneMgr = SceneSingleton<MainSceneManager>.Instance;
        // Exactly one child panel is left open: the pre-level panel outside battle, the level
        // panel inside it.
        if (!sceneMgr.IsBattleScene) {
            levelPrevPanel.Open(false, null, null);
            levelPanel.Close(false);
        }
        else {
            levelPrevPanel.Close(false);
            levelPanel.Open(false, null, null);
        }
    }

    private void OnPanelStartClose() {
        // Runs as closing starts and records Levels, with the current difficulty id, as the active
        // system.
        int difficulty = Singleton<GameManager>.Instance.Mission.DifficultyConfig.Id;
        MainSceneUIManager.SetCurSystem(SystemType.Levels, difficulty, 0);
    }

    private void OnPanelStartOpen(object param) {
        OnBattleSceneChanged();
    }
}
