using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Basic stats for one actor. InitialHealth, MaxHealth, MaxMana and Defence are stored obscured and
/// decoded on each read, the same way as in ActorAttackAttributes.
/// </summary>
[Serializable]
public class ActorBasicAttributes
{
    public int id;

    public float initialHealth = 1000;
    private float _initialHealth = ObscuredInt.Encrypt(1000);

    public float InitialHealth
    {
        // The stored value is cast to int and decoded. The setter stores the value as given, so it
        // must already be obscured.
        get { return (float)ObscuredInt.Decrypt((int)_initialHealth); }
        set { _initialHealth = value; }
    }

    public float maxHealth = 1000;
    private float _maxHealth = ObscuredInt.Encrypt(1000);

    public float MaxHealth
    {
        get
        {
            int t = ObscuredInt.Decrypt((int)_maxHealth);
            // A decoded value below 1 is raised to 1, so MaxHealth is never zero or negative. This
            // keeps health ratios from dividing by zero.
            if (t < 1)
            {
                if (Global.DEBUG)
                {
                    UnityEngine.Debug.LogWarning(string.Format("Invalid MaxHealth:{0}", t));
                }
                t = 1;
            }
            return t;
        }
        set { _maxHealth = value; }
    }
    
    /// <summary>
    /// These give the raw obscured values, so they can be copied without decoding.
    /// </summary>
    public float MaxHealthBeforeDecrypt { get { return _maxHealth; } }
    public float InitialHealthBeforeDecrypt { get { return _initialHealth; } }

    /// <summary>
    /// Maximum mana
    /// </summary>
    public float maxMana = 1000;
    private float _maxMana = ObscuredInt.Encrypt(1000);

    /// <summary>
    /// Prefab id
    /// </summary>
    public int prefabId = 1;

    public float MaxManaBeforeDecrypt { get { return _maxMana; } }

    public float MaxMana
    {
        get { return (float)ObscuredInt.Decrypt((int)_maxMana); }
        set { _maxMana = value; }
    }


    /// <summary>
    /// Maximum stamina
    /// </summary>
    public float maxStamina = 100f;


    /// <summary>
    /// Mana recover speed
    /// </summary>
    public float mpRecoverSpeed = 6.0f;

    /// <summary>
    /// Mana recover while be hit
    /// </summary>
    public float mpHitRecover = 0f;

    /// <summary>
    /// 被攻击恢复蓝量
    /// </summary>
    public float mpHurtRecover = 10.0f;

    /// <summary>
    /// 消耗蓝量的比例
    /// </summary>
    public float mpCostRatio = 1.0f;

    /// <summary>
    /// Stamina recover speed(percent)
    /// </summary>
    public float spRecoverSpeedPct = 0.05f;

    /// <summary>
    /// Stamina recover interval
    /// </summary>
    public float spRecoverInterval = 3f;

    /// <summary>
    /// The cost percent that dash use
    /// </summary>
    public float spDashCostPct = 0.1f;

    /// <summary>
    /// The cost percent that defence use
    /// </summary>
    public float spDefenceCostPct = 1.0f;

    /// <summary>
    /// 获得体力时 增加或减少的系数
    /// </summary>
    public float spCostRatio = 1.0f;

    public float maxTenacity = 1.0f; // 霸体值上限, 整数

    public float maxFloatingValue = 100f;

    public float defence;
    private float _defence = ObscuredInt.Encrypt(0);

    public float Defence
    {
        // The stored value is cast to int before decoding, so any fractional part is dropped.
        get { return (float)ObscuredInt.Decrypt((int) _defence); }
        set { _defence = value; }
    }

    public float DefenceBeforeDecrypt { get { return _defence; } }

    /// <summary>
    /// Attributes stage(wolf,thief,etc.)
    /// </summary>
    public int stage;

    /// <summary>
    /// 强化等级
    /// </summary>
    public int growthLevel;

    /// <summary>
    /// 最终伤害减免
    /// </summary>
    public float finalMitigationPct;

    /// <summary>
    /// 缩骨作用免疫 丝碎免疫
    /// </summary>
    public int soulPressStage;

    /// <summary>
    /// 骷髅状态伤害减免百分比
    /// </summary>
    public int skeletonStage;

    /// <summary>
    /// 血脉压制系数，负数表示抵抗
    /// </summary>
    public float restrainInjuredRatio = 0.05f;

    /// <summary>
    /// 静态化的血量
    /// </summary>
    public int staticHp = 0;

    public int maxStaticHp = 0;
}
