using UnityEngine;

public class LevelSceneEventAction : MonoBehaviour
{
    public LevelSceneEventType levelSceneEventType;

    /// <summary>
    /// Forwards this component's configured event type to LevelManager.
    /// </summary>
    public void LevelSceneEvent()
    {
        Singleton<LevelManager>.Instance.OnLevelSceneEvent(levelSceneEventType);
    }
}
