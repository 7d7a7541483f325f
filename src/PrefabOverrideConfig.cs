/*
 * Registers itself in Awake as PrefabConfig's override, then answers lookups by a linear scan of
 * its own array. The first entry with a matching prefab name wins; when no name matches, it
 * returns PrefabConfig.empty.
 */
using UnityEngine;

public class PrefabOverrideConfig : MonoBehaviour {
	public PrefabConfig.Config[] configList;

    private void Awake() {
        PrefabConfig.Instance.OverrideConfig = this;
    }

    private void Destroy() {
        PrefabConfig cfg = PrefabConfig.Instance;
        if (cfg != null) {
            cfg.OverrideConfig = null;
        }
    }

    public PrefabConfig.Config GetConfig(string prefab) {
        for (int i = 0; i < configList.Length; ++i) {
            if (configList[i].prefab == prefab) {
                return configList[i];
            }
        }
        return PrefabConfig.empty;
    }
}
