/*
 * On start, records the level manager's current level as its main level.
 */
using UnityEngine;

public class SetCurLevelAsMainLevel : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Singleton<LevelManager>.Instance.MainLevel = Singleton<LevelManager>.Instance.CurLevel;
    }
}
