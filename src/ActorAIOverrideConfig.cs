using UnityEngine;

/// <summary>
/// Writes the player and boss AI types into the battle config on Awake, overriding whatever was set
/// before this object loads.
/// </summary>
public class ActorAIOverrideConfig : MonoBehaviour
{
	// Type of ai for player
	public ActorAIType playerAiType;
	
	// Type of ai for boss
	public ActorAIType bossAiType;

	void Awake()
	{
		BattleConfigManager battleMgr = Singleton<BattleConfigManager>.Instance;
		battleMgr.PlayerAiType = playerAiType;
		battleMgr.BossAiType = bossAiType;
	}
}
