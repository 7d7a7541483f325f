/*
 * Holds attach-effect settings keyed by id for a scene-wide singleton. After Unity deserializes
 * the object, the serialized array is indexed into a dictionary and released. Before serialization
 * the array is rebuilt from that dictionary. GetConfig reads only the dictionary and returns a
 * shared fallback when an id is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActorAttachEffectConfig : SceneSingleton<ActorAttachEffectConfig>, ISerializationCallbackReceiver
{
    [Serializable]
    public struct Config
    {
        public int id;
        public AttachPointType attachPoint;
        public string fxPrefab;
        public bool alwaysShow;
        public bool isScreen;

        public Config(int id, AttachPointType attachPoint, string fxPrefab, bool alwaysShow, bool isScreen)
        {
            this.id = id;
            this.attachPoint = attachPoint;
            this.fxPrefab = fxPrefab;
            this.alwaysShow = alwaysShow;
            this.isScreen = isScreen;
        }
    }

    public Config[] configList;
    private Dictionary<int, Config> _configDict = new Dictionary<int, Config>();

    public void OnAfterDeserialize()
    {
        // Awake is run here, during deserialization, before the dictionary is rebuilt.
        Awake();

        _configDict.Clear();
        for (int i = 0; i < this.configList.Length; ++i)
        {
            Config config = this.configList[i];
            int id = config.id;
            // Dictionary.Add throws on a repeated id, so each id in configList must be unique.
            _configDict.Add(id, config);
        }

        // The array is dropped after indexing and rebuilt only for serialization, so reads of
        // configList see null and GetConfig is the only access.
        configList = null;
    }

    public void OnBeforeSerialize()
    {
        // The array is rebuilt only while it is null, that is after OnAfterDeserialize dropped it;
        // its order follows the dictionary's enumeration.
        if (configList == null)
        {
            configList = new Config[_configDict.Count];
            _configDict.Values.CopyTo(configList, 0);
        }
    }

    private static readonly Config empty = new Config(0, AttachPointType.Floor, string.Empty, false, false);

    public Config GetConfig(int id)
    {
        Config config;
        if (_configDict.TryGetValue(id, out config))
        {
            return config;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find attach effect config for: {0}", id));
        }
        // A missing id yields this fallback, whose id is 0 rather than the id that was requested.
        return empty;
    }
}
