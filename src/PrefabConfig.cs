/*
 * Maps prefab names to preload counts. After deserialization, the serialized configList is moved
 * into a dictionary and set to null; before serialization, it is rebuilt from that dictionary.
 * GetConfig checks a registered PrefabOverrideConfig first, and an entry there with a non-empty
 * prefab name wins. Otherwise it uses the dictionary, and finally falls back to `empty`, which has
 * a preload count of 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PrefabConfig : SceneSingleton<PrefabConfig>, ISerializationCallbackReceiver {

	[Serializable]
	public struct Config {
        public string prefab;
        public int preloadCount;

        public Config(string prefab, int preloadCount) {
			this.prefab = prefab;
			this.preloadCount = preloadCount;
		}
	}

    /// <summary>
    /// Fallback value with a preload count of 1. Its empty prefab name is how GetConfig tells "not
    /// found" from a real override entry.
    /// </summary>
    public static readonly Config empty = new Config(string.Empty, 1);

	public Config[] configList;

    /// <summary>
    /// Set by PrefabOverrideConfig.Awake. While null, only the dictionary is consulted.
    /// </summary>
    private PrefabOverrideConfig _overrideConfig;

    public PrefabOverrideConfig OverrideConfig {
        get {
            return _overrideConfig;
        }
        set {
            _overrideConfig = value;
        }
    }

    private Dictionary<string, Config> _configDict = new Dictionary<string, Config>();

    public void OnAfterDeserialize() {
        // Awake runs before the dictionary is rebuilt from the serialized array.
        Awake();
        _configDict.Clear();
        for (int i = 0; i < configList.Length; ++i) {
            Config config = configList[i];
            string prefab = config.prefab;
            // Dictionary.Add throws if two entries share a prefab name. configList is then set to
            // null and rebuilt only for serialization, so GetConfig reads the dictionary.
            _configDict.Add(prefab, config);
        }
        configList = null;
    }

    public void OnBeforeSerialize() {
        // Rebuilds only when null, so the serialized order follows the dictionary's Values
        // enumeration rather than the original array.
        if (configList == null) {
            configList = new Config[_configDict.Count];
            _configDict.Values.CopyTo(configList, 0);
        }
    }

    public Config GetConfig(string prefab) {
        if (_overrideConfig != null) {
            Config cfg = _overrideConfig.GetConfig(prefab);
            // PrefabOverrideConfig returns `empty` when it has no match. An empty prefab name
            // therefore means "fall through to this object's own table".
            if (cfg.prefab != string.Empty) {
                return cfg;
            }
        }
        Config prefabConfig;
        // A null prefab name makes TryGetValue throw ArgumentNullException.
        if (_configDict.TryGetValue(prefab, out prefabConfig)) {
            return prefabConfig;
        }

        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Failed to find prefab config for: {0},rootName:{1}", prefab, this.gameObject.name));
        }
        return empty;
    }
}
