/*
 * Components that each describe one group of icon resources register themselves in a shared static
 * list. Each group has an id, a type, an atlas and a list of id-to-sprite-name entries, and static
 * lookups scan the list by type or by group id. Registration happens in OnEnable and
 * OnAfterDeserialize, and removal in OnDisable and OnDestroy. ExecuteInEditMode makes the enable
 * and disable hooks run in the editor too. The same component can appear in the list more than
 * once, but lookups return the first match, so duplicates do not change results.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ResourceConfig : MonoBehaviour, ISerializationCallbackReceiver
{
    /// <summary>
    /// Unity serializes enum fields as their integer values, so renumbering a member changes what
    /// existing assets mean. GangFlag is an alias for 16, and no member has the value 23.
    /// </summary>
    public enum ResourceType
    {
        None = 0,
        ItemType = 1,
        Item = 2,
        Icon = 3,
        FoodSmall = 4,
        FoodBig = 5,
        PassiveSkill = 6,
        AssistSkill = 7,
        CharacterStageBorder = 8,
        ItemQualityBorder = 9,
        SoulPieceBorder = 10,
        Girl = 11,
        HotSpringRole = 12,
        HotSpringFace = 13,
        GirlHead = 14,
        Buff = 15,
        GangIcon = 16,
        SoulSkill = 17,
        SoulResonance = 18,
        CharacterGrowthLevel = 19,
        ExceedGrowthItemBoder = 20,
        Infotip = 21,
        Emoji = 22,
        SoulSkeletonStage = 24,
        Symbol = 25,
        CharacterStageSmallFrame = 26,
        CharacterRoleGradeSmallBack = 27,
        CharacterTypeIco = 28,
        CharacterRoleGradeBigBack = 29,
        CharacterRoleGradeIco = 30,
        CharacterPortraitHalf = 31,
        CharacterPortraitStrip = 32,
        SkillIco = 33,
        ExplorationMissionIcon = 34,
        DiscountIcon = 35,
        GangFlag = GangIcon,
    }

    [System.Serializable]
    public class Resource {
        public int id;
        public string iconSprite;
    }

    [HideInInspector]
    [SerializeField]
    int _id;

    public static List<ResourceConfig> ConfigList {
        get { return _configList; }
    }

    [HideInInspector]
    [SerializeField]
    ResourceType _type;
    [HideInInspector]
    [SerializeField]
    UIAtlas _iconAtlas;

    public List<Resource> configList;

    public int Id {
        get { return _id; }
    }

    public ResourceType Type {
        get { return _type; }
    }

    public List<Resource> ResourceList {
        get { return configList; }
    }

    public UIAtlas IconAtlas {
        get { return _iconAtlas; }
    }

    public void OnAfterDeserialize() {
        _configList.Add(this);
    }

    public void OnBeforeSerialize() {
    }

    void OnDestroy()
    {
        _configList.Remove(this);
    }

    void OnEnable()
    {
        _configList.Add(this);
    }

    void OnDisable() {
        _configList.Remove(this);
    }
    /// <summary>
    /// Shared by every instance in every loaded scene. Lookups scan it in registration order.
    /// </summary>
    static List<ResourceConfig> _configList = new List<ResourceConfig>();

    /// <summary>
    /// Searches configs of the requested type in list order and returns the first one that actually
    /// contains the resource id, so several groups of one type can split their entries. On failure,
    /// both the result and the out config are null.
    /// </summary>
    public static Resource GetResource(ResourceType type, int resourceId, out ResourceConfig resourceConfig)
    {
        for(int i = 0; i < _configList.Count; ++i)
        {
            ResourceConfig config = _configList[i];
            if(config._type == type)
            {
                Resource resource = config.FindResource(resourceId);
                if(resource != null)
                {
                    resourceConfig = config;
                    return resource;
                }
            }
        }

        if (Global.DEBUG)
            Debug.LogWarning(string.Format("Failed to find resource config type:{0} resourceId:{1}", type, resourceId));
        resourceConfig = null;
        return null;
    }

    /// <summary>
    /// Returns the first registered config of the given type, even if later ones share that type.
    /// </summary>
    public static ResourceConfig GetResourceConfig(ResourceType type)
    {
        for(int i = 0; i < _configList.Count; ++i)
        {
            ResourceConfig config = _configList[i];
            if(config._type == type)
            {
                return config;
            }
        }

        if (Global.DEBUG)
            Debug.LogWarning(string.Format("Failed to find resource config type:{0}", type));
        return null;
    }

    /// <summary>
    /// Returns the first registered config whose group id matches.
    /// </summary>
    public static ResourceConfig GetResourceConfig(int id)
    {
        for(int i = 0; i < _configList.Count; ++i)
        {
            ResourceConfig config =  _configList[i];
            if(config._id == id)
            {
                return config;
            }
        }

        if(Global.DEBUG)
            Debug.LogWarning("Failed to find resource config group: " + id);
        return null;
    }

    /// <summary>
    /// Unlike the type-based overload, this stops at the first config with a matching group id even
    /// when that config lacks the resource. In that case the out parameter is still set while the
    /// return value is null.
    /// </summary>
    static Resource GetResource(int configId, int resourceId, out ResourceConfig resouceConfig)
    {
        resouceConfig = null;
        for(int i = 0; i < _configList.Count; ++i)
        {
            ResourceConfig config = _configList[i];
            if(config._id == configId)
            {
                resouceConfig = config;
                return config.FindResource(resourceId);
            }
        }

        if (Global.DEBUG)
            Debug.LogWarning("Failed to find resource config group: " + configId);
        return null;
    }

    /// <summary>
    /// Differs from FindResource below only in that the instance GetResource logs a warning when
    /// the id is missing.
    /// </summary>
    static Resource GetResource(int configId, int id)
    {
        ResourceConfig config = GetResourceConfig(configId);
        if(config == null)
        {
            return null;
        }
        return config.GetResource(id);
    }

    static Resource FindResource(int configId, int id)
    {
        ResourceConfig config = GetResourceConfig(configId);
        if(config == null)
        {
            return null;
        }
        return config.FindResource(id);
    }

    /// <summary>
    /// Returns null whenever the atlas is unassigned, even if the list holds an entry with the id.
    /// </summary>
    Resource FindResource(int id)
    {
        if (_iconAtlas == null || configList == null) {
            if (Global.DEBUG)
                Debug.LogWarning("Resource config is invalid: " + id);
            return null;
        }

        for (int i = 0; i < configList.Count; ++i) {
            Resource config = configList[i];
            if (config.id == id) {
                return config;
            }
        }

        return null;
    }

    Resource GetResource(int id)
    {
        if(_iconAtlas == null || configList == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("Resource config is invalid: " + id);
            return null;
        }

        for(int i = 0; i < configList.Count; ++i)
        {
            Resource config = configList[i];
            if(config.id == id)
            {
                return config;
            }
        }
        if (Global.DEBUG)
            Debug.LogWarning("Failed to find resource config: " + id);
        return null;
    }

    /// <summary>
    /// Returns true when the configured sprite name equals iconSprite and either both names are
    /// empty or the atlas contains the sprite. An id that is absent maps to an empty name, so
    /// asking for an unknown id with an empty iconSprite also returns true.
    /// </summary>
    public bool HasValidSprite(int itemId, string iconSprite) {
        string sprite = GetItemSprite(itemId);
        if (sprite != iconSprite) {
            return false;
        }
        
        if (string.IsNullOrEmpty(sprite)) {
            return true;
        }

        return _iconAtlas.GetSprite(sprite) != null;
    }

    /// <summary>
    /// Returns an empty string for a missing id, so a missing id and an entry with an empty sprite
    /// name look the same to the caller.
    /// </summary>
    string GetItemSprite(int itemId) {
        for (int i = 0; i < configList.Count; ++i) {
            Resource config =  configList[i];
            if (config.id == itemId) {
                return config.iconSprite;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Unlike FindResource, this does not require an atlas to be assigned.
    /// </summary>
    public bool ContainsItemId(int itemId) {
        for (int i = 0; i < configList.Count; ++i) {
            Resource config = configList[i];
            if (config.id == itemId) {
                return true;
            }
        }
        return false;
    }
}
