/*
 * Shows a simple localized tip whenever the main player's level changes, and listens to the
 * player's attribute events only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainSceneEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onLevelUp = new List<EventDelegate>();

    #region MonoBehaviour

    void OnEnable()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    void OnDisable()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The null check covers teardown, when the GameManager singleton can already be gone.
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }
    #endregion

    #region Event Handler

    void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // All other attribute changes are ignored, and changeValue is not used.
        if (type != PlayerAttributeType.PlayerLevel)
        {
            return;
        }

        Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160028), null);
    }

    #endregion
}
