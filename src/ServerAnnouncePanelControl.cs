/*
 * Opens the server announcement once per lifetime of this component, when a main level is entered
 * and ChatMgr holds at least one announcement. LevelLoaded only starts an async load of the panel,
 * and LevelStart opens it and sets _isShowed so that later main levels skip it.
 */
using UnityEngine;

public class ServerAnnouncePanelControl : MonoBehaviour
{
    /// <summary>
    /// Set only after the panel is opened in LevelStart, so a preload in LevelLoaded alone does not
    /// count as shown.
    /// </summary>
    private bool _isShowed = false;
    void Awake()
    {
        var lm = LevelManager.Instance;
        lm.LevelLoadedEvent += LevelLoaded;
        lm.LevelStartEvent += LevelStart;
    }

    void OnDestroy()
    {
        var lm = LevelManager.Instance;
        if (lm != null)
        {
            lm.LevelLoadedEvent -= LevelLoaded;
            lm.LevelStartEvent -= LevelStart;
        }
    }

    private void LevelLoaded()
    {
        if (!_isShowed && LevelManager.Instance.IsMainLevel && GameManager.Instance.ChatMgr.ServerAnnouncement.Count > 0)
        {
            // This preloads at high priority so that the OpenPanel in LevelStart has the panel
            // ready.
            UIManager.Instance.LoadPanelAsync(PanelType.ServerAnnouncePanel, ResourcePriority.High);
        }
    }

    private void LevelStart()
    {
        if (!_isShowed && LevelManager.Instance.IsMainLevel && GameManager.Instance.ChatMgr.ServerAnnouncement.Count > 0)
        {
            UIManager.Instance.OpenPanel(PanelType.ServerAnnouncePanel, false, null, null);
            _isShowed = true;
        }
    }
}
