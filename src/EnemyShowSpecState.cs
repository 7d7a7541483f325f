/*
 * Shows or hides the enemy fight-power object depending on the battle system type.
 */
using UnityEngine;

public class EnemyShowSpecState : MonoBehaviour
{
    public GameObject fightPowerObj;  
      
    /// <summary>
    /// The bind check only logs; a missing fightPowerObj still makes UpdateState throw.
    /// </summary>
    public void Awake ()
    {
        if (null == fightPowerObj)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("EnemyShowSpecState bind error");
            }
            return;
        }
    }

    public void UpdateState(BattleSystemType type)
    {
        // Visible only for these six types and hidden for every other type.
        fightPowerObj.SetActive((type == BattleSystemType.SoulTrial) ||
            (type == BattleSystemType.Mission) ||
            (type == BattleSystemType.MemoryRoad) ||
            (type == BattleSystemType.Unlimit) ||
            (type == BattleSystemType.AdvanceTrial)||
			(type == BattleSystemType.ActivityInstance));
    }
}
