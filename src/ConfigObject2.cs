/*
 * Unity asset that holds skill and monster configs and passes Unity's serialization callbacks on
 * to both, so each can rebuild or flatten its own data.
 */
using UnityEngine;

public class ConfigObject2 : ScriptableObject, ISerializationCallbackReceiver {
	public SkillConfigs skillConfig;
	public MonsterConfigs monsterConfig;

    public void OnAfterDeserialize() {
        // Without a skill config the monster config is skipped as well.
        if (skillConfig == null) { return; }
        skillConfig.OnAfterDeserialize();
        monsterConfig.OnAfterDeserialize();
    }
    public void OnBeforeSerialize() {
        skillConfig.OnBeforeSerialize();
        monsterConfig.OnBeforeSerialize();
    }
}
