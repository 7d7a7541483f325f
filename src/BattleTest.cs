/*
 * Runs an automated battle test. When the main level starts, it waits startDelay seconds and then
 * starts a battle with the level, character and time limit set in the inspector. When that battle
 * finishes, it waits endDelay seconds and ends it. Both handlers are attached in Awake and
 * detached in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class BattleTest : MonoBehaviour
{
    public int levelId;
    public int characterId;
    public float timeLimit;
    public float startDelay;
    public float endDelay;

    void Awake()
    {
        GameManager.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
        LevelManager.Instance.LevelStartEvent += OnLevelStart;
    }

    void OnDestroy()
    {
        var gm = GameManager.Instance;
        if (gm != null)
        {
            gm.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
        var lm = LevelManager.Instance;
        if (lm != null)
        {
            lm.LevelStartEvent -= OnLevelStart;
        }
    }

    void OnLevelStart()
    {
        // Level starts other than the main level are ignored, so no test battle begins there.
        if (!LevelManager.Instance.IsMainLevel)
        {
            return;
        }
        StartCoroutine(StartBattle());
    }

    IEnumerator StartBattle()
    {
        yield return new WaitForSeconds(startDelay);
        GameManager.Instance.Battle.StartBattleTest(levelId, characterId, timeLimit);
    }

    void OnBattleFinished(bool isSuccess)
    {
        StartCoroutine(EndBattle());
    }

    IEnumerator EndBattle()
    {
        yield return new WaitForSeconds(endDelay);
        // The isSuccess flag from the finish event is not passed on; this call always receives
        // true.
        GameManager.Instance.Battle.EndBattle(true);
    }
}
