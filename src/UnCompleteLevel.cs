/*
 * On each level start, keeps its object active only while the player's last Normal-difficulty
 * level is below levelId.
 */
using UnityEngine;

public class UnCompleteLevel : MonoBehaviour
{
    public int levelId = 0;

    void Awake()
    {
        LevelManager mgr = Singleton<LevelManager>.Instance;
        if (mgr != null)
        {
            mgr.LevelStartEvent += OnLevelStart;
        }
    }

    void OnDestroy()
    {
        LevelManager mgr = Singleton<LevelManager>.Instance;
        if (mgr != null)
        {
            mgr.LevelStartEvent -= OnLevelStart;
        }
    }

    private void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (levelId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid levelId:{0}", levelId));
            }

            return;
        }

        MissionMgr mgr = Singleton<GameManager>.Instance.Mission;
        int levelNum = mgr.GetLastLevel(LevelDifficulty.Normal);
        // Example: with last level 5, a levelId of 7 stays active and a levelId of 5 is hidden;
        // once hidden, the activeInHierarchy check above makes later level starts return early, so
        // the object never turns itself back on.
        gameObject.SetActive(levelNum < levelId);
    }
}
