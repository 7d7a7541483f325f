/*
 * Keeps a static registry of every live ActorSpecialConfig so configs can be found by resource
 * type and id without holding a reference. Instances join on deserialization and on enable, and
 * leave on disable or destroy. ExecuteInEditMode makes these callbacks run in the editor too.
 * GetResource picks the first registered instance of the given type and searches its array by id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[ExecuteInEditMode]
public class ActorSpecialConfig : MonoBehaviour, ISerializationCallbackReceiver
{
    public enum ResourceType
    {
        Escor = 0,
        Knife,
        pig,
        IchigoTrialBall,
    }

    [Serializable]
    public struct Config
    {
        public int id;
        public string actorPrefab;

        public Config(int id, string actorPrefab)
        {
            this.id = id;
            this.actorPrefab = actorPrefab;
        }
    }

    /// <summary>
    /// Shared by all instances and kept in registration order, which decides which instance
    /// GetResource uses when two have the same type.
    /// </summary>
    static List<ActorSpecialConfig> _configList = new List<ActorSpecialConfig>();

    public ResourceType type;
    public Config[] configList;

    public static List<ActorSpecialConfig> ConfigList { get { return _configList; } }

    public static Config GetResource(ResourceType type, int resourceId)
    {
        for (int i = 0; i < _configList.Count; ++i)
        {
            ActorSpecialConfig config = _configList[i];
            if (config.type == type)
            {
                return config.GetConfig(resourceId);
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find ActorSpecialConfig type:{0}", type));
        }

        // With no instance of that type, the default Config (id 0, null prefab) is returned, just
        // as GetConfig does for a missing id.
        return new Config();
    }

    public Config GetConfig(int id)
    {
        // Linear search; the first entry with a matching id wins.
        for (int i = 0; i < configList.Length; ++i)
        {
            Config config = configList[i];
            if (config.id == id)
            {
                return config;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find ActorSpecialConfig type:{0}, id:{1}", type, id));
        }


        return new Config();
    }

    public void OnAfterDeserialize()
    {
        _configList.Add(this);
    }

    public void OnBeforeSerialize()
    {
    }

    private void OnDestroy()
    {
        _configList.Remove(this);
    }

    private void OnEnable()
    {
        // The Contains check stops an instance that was already added during deserialization from
        // being listed a second time here.
        if (!_configList.Contains(this))
            _configList.Add(this);
    }

    private void OnDisable()
    {
        _configList.Remove(this);
    }
}
