/*
 * Pauses and resumes through LevelManager, either actors only or the whole scene with an optional
 * pause panel; both flags must stay unchanged between Pause and Resume so that Resume undoes the
 * same kind of pause.
 */
using UnityEngine;

public class ScenePause : MonoBehaviour
{
    public bool isActorPauseOnly;
    public bool isOpenPausePanel;

    public void Pause()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (isActorPauseOnly)
        {
            levelMgr.ActorPause(true);
        }
        else
        {
            levelMgr.ScenePause(true, isOpenPausePanel);
        }
    }

    public void Resume()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (isActorPauseOnly)
        {
            levelMgr.ActorPause(false);
        }
        else
        {
            levelMgr.ScenePause(false, isOpenPausePanel);
        }
    }
}
