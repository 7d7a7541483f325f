/*
 * Fills an actor's basic and attack attribute sets for battle and registers the actor with the
 * level. Init picks a data source by camp and actor type: battle-manager attribute info, a monster
 * config, or nothing for ghosts. It can then rescale the result into a skeleton form that inherits
 * a ratio of the parent's stats. Next it pushes the sets into ActorBasicState and its attack
 * state, starts the AI, shifts renderer sorting orders and calls LevelManager.AddActor. Start runs
 * Init from inspector values only when no caller has done so first, and OnDisable removes the
 * actor and undoes the sorting shift. Most numeric stats are held as ObscuredInt-encrypted
 * integers, so floats are truncated before encryption.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake caches ActorBasicState from this object, and every init path goes through it, hence the
/// required component.
/// </summary>
[RequireComponent(typeof(ActorBasicState))]
public class ActorInitializer : MonoBehaviour
{
    public bool isPrototype = false;
    /// <summary>
    /// Default facing used by Start, overwritten by Init and passed to the orienter when one
    /// exists.
    /// </summary>
    public bool isFacingRight = true;

    public Camp actorCamp = Camp.Player;
    public ActorType actorType = ActorType.Character;
    public ActorMiscType actorMiscType = ActorMiscType.None;
    /// <summary>
    /// Handed to the AI state by Init; InitForPreview uses ActorAIType.Basic instead.
    /// </summary>
    public ActorAIType actorAIType;

    /// <summary>
    /// Attribute sets from the inspector, overwritten by the chosen data source in Init and then
    /// handed to the state components. When no source is found, the inspector values are applied as
    /// they are.
    /// </summary>
    public ActorBasicAttributes basic;
    public ActorAttackAttributes attack;

    private ActorBasicState _basicState;
    /// <summary>
    /// Amount added to each Player/Enemy renderer's sortingOrder by UpdateRendererSortingLayer;
    /// zero means there is nothing to undo.
    /// </summary>
    private int _sortingOrderOffset;
    /// <summary>
    /// Set at the end of Init and InitForPreview so that Start does not initialize a second time.
    /// </summary>
    private bool _isInitialized;

    /// <summary>
    /// Id and Stage live inside basic, so they travel with the attribute set handed to the basic
    /// state.
    /// </summary>
    private int Id { get { return basic.id; } set { basic.id = value; } }
    private int Stage { get { return basic.stage; } set { basic.stage = value; } }

    void Awake()
    {
        // Init, InitForPreview and OnDisable all use this cached reference, so Init must not be
        // called before Awake.
        _basicState = this.GetComponent<ActorBasicState>();
    }

    void Start()
    {
        // Initializes from the serialized fields only when neither Init nor InitForPreview has
        // already run.
        if (!_isInitialized)
        {
            Init(actorCamp, actorType, Id, Stage, actorMiscType, isFacingRight);
        }
    }

    void OnDisable()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        // Removal is skipped when no LevelManager instance exists.
        if (levelMgr != null)
        {
            Singleton<LevelManager>.Instance.RemoveActor(_basicState);
        }
        // Undoes the sorting offset added during Init.
        ResetRendererSortingLayer();
    }

    /// <summary>
    /// Converts the plain inspector values into the encrypted properties. Crit is multiplied by
    /// 10000 before truncation, so 0.1234 is stored as 1234 and four decimal places survive.
    /// </summary>
    public void EncryptBasicData()
    {
        basic.Defence = ObscuredInt.Encrypt((int)basic.defence);
        basic.InitialHealth = ObscuredInt.Encrypt((int)basic.initialHealth);
        basic.MaxHealth = ObscuredInt.Encrypt((int)basic.maxHealth);
        basic.MaxMana = ObscuredInt.Encrypt((int)basic.maxMana);
        attack.AbilityCrit = ObscuredInt.Encrypt((int)(attack.abilityCrit * 1e4f));
        attack.Atk = ObscuredInt.Encrypt((int)attack.atk);
    }

    /// <summary>
    /// Truncates the float to an int before decrypting, so it only round-trips values produced by
    /// Encrypt.
    /// </summary>
    static public float Decrypt(float srcValue)
    {
        return ObscuredInt.Decrypt((int)srcValue);
    }
    /// <summary>
    /// Entry point for battle actors. Id, Stage, type, camp and misc type are written to the fields
    /// before InitPlayer or InitEnemy, because those read the fields, not the arguments. The data
    /// sources fill basic and attack first, then the state components receive them, and only after
    /// that come AI, sorting and LevelManager registration.
    /// </summary>
    public void Init(Camp camp,
                     ActorType type,
                     int id,
                     int stage,
                     ActorMiscType miscType = ActorMiscType.None,
                     bool facingRight = true,
                     Restrain restrain = Restrain.None,
                     FormType formType = FormType.Entity)
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        var battleMgr = Singleton<GameManager>.Instance.Battle;
        ActorSceneType actorSceneType = ActorSceneType.None;
        // Outside world-boss battles every spawned actor marks the battle as started. In
        // world-boss battles only a FinalBoss sets the flag and gets the WorldBoss scene type, and
        // any other actor clears it.
        if (battleMgr.CurBattleSystemType != BattleSystemType.WorldBoos)
            levelMgr.IsBattleStart = true;
        else
        {
            // 世界BOSS的怪物死亡只会停止自身的追击,并不会影响其他boss的战斗
            if (miscType == ActorMiscType.FinalBoss)
            {
                actorSceneType = ActorSceneType.WorldBoss;
                levelMgr.IsBattleStart = miscType == ActorMiscType.FinalBoss;
            }
            else
                levelMgr.IsBattleStart = false;
        }
        // 血量以 ObscuredInt 来保存，用整型来防止修改器

        Id = id;
        Stage = stage;
        actorType = type;
        actorCamp = camp;
        actorMiscType = miscType;
        this.isFacingRight = facingRight;

        // The Player camp reads player attribute data; every other camp reads enemy data.
        if (actorCamp == Camp.Player)
        {
            InitPlayer(type);
        }
        else
        {
            InitEnemy(type);
        }

        // The orienter is optional; without one the facing is only stored on this component.
        var orienter = _basicState.Orienter;
        if (orienter != null)
            orienter.IsFacingRight = isFacingRight;

        // Skeleton form: the full parent attributes are kept as parent attributes, and the actor
        // fights with a fraction of them. Ratios are in ten-thousandths, so a ratio.hp of 6000
        // multiplies max health by 0.6 before truncation and re-encryption.
        if (formType == FormType.Skeleton)
        {
            // Looked up by camp and the Id written above.
            CharacterAttributeInfo characterAttributeInfo = battleMgr.GetCharacterAttributeById(actorCamp, Id);
            SkeletonRighteousnessConfig.InheritAttributesRatio ratio = battleMgr.GetSkeletonInheritRatio(characterAttributeInfo);
            // 静止气血用来标识装备状态，装备有静血装时不可替换灵骸
            basic.staticHp = 0;
            basic.maxStaticHp = 0;
            // 先保存生物类的原始属性：父类属性
            _basicState.SetParentAttributes(basic);
            // 承接一定比例的属性
            basic.Defence = Encrypt(basic.Defence * ratio.def * 0.0001f);
            basic.InitialHealth = Encrypt(basic.InitialHealth * ratio.hp * 0.0001f);
            basic.MaxHealth = Encrypt(basic.MaxHealth * ratio.hp * 0.0001f);
            basic.MaxMana = Encrypt(basic.MaxMana * ratio.mp * 0.0001f);
            // Stamina is a plain float, so it is scaled in place without encryption.
            basic.maxStamina *= ratio.sta * 0.0001f;
            basic.skeletonStage = characterAttributeInfo.SkeletonStage;
            // The basic state is set and initialized before the attack values are scaled. Unlike
            // the normal path, it always receives ActorSceneType.None here.
            _basicState.SetAttributes(basic);
            _basicState.Init(actorMiscType, formType, ActorSceneType.None);

            var attackState = _basicState.Attack;
            // 保存攻击类的原始属性
            // 灵骸无被动技能，只装备技能，设置并清空被动技能即可
            attack.passiveSkills.Clear();
            attackState.SetParentAttributes(attack);
            var skills = characterAttributeInfo.GetSkeletonSkill();
            for (int i = 0; i < skills.Count; i++)
            {
                var sk = skills[i];
                // Skeleton skills from the character info come first, then the soul-press skills
                // for this actor's camp.
                attack.passiveSkills.Add(new PassiveSkillConfig(sk.SkillId, sk.SkillLevel));
            }
            // 添加血炼技能
            var soulpressSkills = (actorCamp == Camp.Player ? battleMgr.SelfSoulPressSkill : battleMgr.EnemySoulPressSkill);
            for (int i = 0; i < soulpressSkills.Count; ++i)
            {
                var sk = soulpressSkills[i];
                attack.passiveSkills.Add(new PassiveSkillConfig(sk.SkillId, sk.SkillLevel));
            }

            attack.Atk = Encrypt(attack.Atk * ratio.atk * 0.0001f);
            // Crit gets the same ten-thousandth ratio, then is multiplied by 1e4f before
            // truncation, as in EncryptBasicData.
            attack.AbilityCrit = Encrypt(attack.AbilityCrit * (ratio.crit * 0.0001f) * 1e4f);
            // Logging only: prints the scaled skeleton values next to the stored parent values.
            if (Global.LOG)
            {
                string logValue = actorCamp == Camp.Player ? "玩家" : "敌人";
                string skStr = string.Empty;
                for (int i = 0; i < skills.Count; i++)
                {
                    var sk = skills[i];
                    skStr += sk.SkillId.ToString() + " ";
                }
                float sysTime = Singleton<TimeManager>.Instance.SystemTime;
                Debug.Log(string.Format("{0}灵骸初始化属性;攻击:{1},防御:{2},生命:{3}/{4} ,耐力:{5},灵力:{6},暴击率:{7} 技能id:{8} time:{9}",
                    logValue,
                    attack.Atk,
                    basic.Defence,
                    basic.InitialHealth,
                    basic.MaxHealth,
                    basic.maxStamina,
                    basic.MaxMana,
                    attack.AbilityCrit,
                    skStr,
                    sysTime));
                var atk = attackState.ParentAttributes;
                var bsc = _basicState.ParentAttributes;
                Debug.Log(string.Format("{0}灵骸对应的死亡角色属性;攻击:{1},防御:{2},生命:{3}/{4} ,耐力:{5},灵力:{6},暴击率:{7} time:{8}",
                   logValue,
                    atk.Atk,
                    bsc.Defence,
                    bsc.InitialHealth,
                    bsc.MaxHealth,
                    bsc.maxStamina,
                    bsc.MaxMana,
                    atk.AbilityCrit,
                    sysTime));
            }
            // Attack attributes are applied only once the passive list is complete. The skeleton
            // ignores the restrain argument and uses Restrain.None.
            attackState.SetAttributes(attack);
            attackState.Init(actorCamp, Restrain.None);
        }
        else
        {
            // Normal form: the filled sets are applied unchanged, with the scene type chosen above
            // and the caller's restrain.
            _basicState.SetAttributes(basic);
            _basicState.Init(actorMiscType, formType, actorSceneType);

            var attackState = _basicState.Attack;
            attackState.SetAttributes(attack);
            attackState.Init(actorCamp, restrain);
        }

        _basicState.AIState.Init(actorAIType);

        // Sorting reads the camp from the attack state, so this step comes after the attack state
        // has been initialized.
        UpdateRendererSortingLayer();
        // Registration comes last, once all state is in place; OnDisable removes the actor again.
        Singleton<LevelManager>.Instance.AddActor(_basicState);

        _isInitialized = true;
    }

    /// <summary>
    /// Truncates toward zero before encrypting, so 123.9 is stored as 123.
    /// </summary>
    static public float Encrypt(float srcValue) { return ObscuredInt.Encrypt((int)srcValue); }
    /// <summary>
    /// Sets up a display-only actor that shows the given skills without computing attributes. It
    /// adds no sorting offset and does not call AddActor, so _sortingOrderOffset stays 0 and the
    /// reset in OnDisable does nothing.
    /// </summary>
    public void InitForPreview(int id, int stage, List<Skill> skillList, int soulPressStage = 0)
    {
        // Encrypts the inspector values first, so basic and attack hold encrypted numbers as on
        // every other path.
        EncryptBasicData();

        this.Id = id;
        this.Stage = stage;
        var charConfigs = Singleton<ConfigManager>.Instance.Character;
        var config = charConfigs.GetConfigById(Id);
        // With no character config it returns before _isInitialized is set, so if Start has not
        // run yet, Start will still call Init.
        if (config == null) {
            return;
        }

        // 不计算任何属性，只展示技能
        basic.growthLevel = 0;
        basic.prefabId = config.ResourceId;
        basic.soulPressStage = soulPressStage;
        // The caller's list is assigned by reference, not copied, so later changes to it show up
        // in attack.skills.
        attack.skills = skillList;
        attack.passiveSkills.Clear();
        _basicState.SetAttributes(basic);
        _basicState.Init(ActorMiscType.None, FormType.Entity, ActorSceneType.None);

        var attackState = _basicState.Attack;
        attackState.SetAttributes(attack);
        attackState.Init(Camp.Player, (Restrain)config.Restrain);
        // 为了技能看上去像在战斗一样，为所有技能添加最大测试等级
        var skList = attackState.SkillList;
        // Each skill is re-initialized keeping its id, slot and additional tenacity; the remaining
        // arguments are fixed.
        for (int i = 0; i < skList.Count; ++ i) {
            var sk = skList[i];
            sk.Init(sk.Id, sk.Slot, 0, 0, 1.0f, sk.AdditionalTenacity);
        }
        _basicState.AIState.Init(ActorAIType.Basic);

        _isInitialized = true;
    }

    /// <summary>
    /// Fills the sets for a player-camp actor. Ghosts keep their inspector values, and so does a
    /// character with no config or no attribute info. A monster with no attribute info falls back
    /// to its monster config.
    /// </summary>
    void InitPlayer(ActorType actorType)
    {
        if (actorMiscType == ActorMiscType.Ghost)
            return;
        if (actorType == ActorType.Character)
        {
            var charConfigs = Singleton<ConfigManager>.Instance.Character;
            var config = charConfigs.GetConfigById(Id);
            if (config == null)
                return;

            // prefabId is set even when no attribute info is found afterwards.
            basic.prefabId = config.ResourceId;

            var mgr = Singleton<GameManager>.Instance.Battle;
            var attribute = mgr.GetPlayerAttribute(Id);
            if (attribute != null)
                InitPlayer(attribute, mgr.PlayerGlobalAttribute);
        }
        else
        {
            var monsterConfigs = Singleton<ConfigManager>.Instance.MonsterConfig;
            var config = monsterConfigs.GetConfigById(Id);
            if (config == null)
                return;
            {
                basic.prefabId = config.ResourceId;

                var mgr = Singleton<GameManager>.Instance.Battle;
                var attribute = mgr.GetPlayerAttribute(Id);
                if (attribute != null)
                    InitPlayer(attribute, mgr.PlayerGlobalAttribute);
                else
                {
                    if (Global.LOG) Debug.Log(string.Format("Init player (Monster) {0} by config!", Id));
                    InitEnemyByConfig(config);
                }
            }
        }
    }

    /// <summary>
    /// Builds the sets from the main player's locally held character rather than battle data, and
    /// returns with nothing changed when that character is not found. Health starts full because
    /// both initial and max health come from attr.hp.
    /// </summary>
    void InitPlayerByCache(CharacterConfig config)
    {
        var mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        var character = mainPlayer.GetCharacterById(Id);
        if (character == null)
            return;

        if (Global.DEBUG) Debug.LogWarning(string.Format("Init player {0} from local cache!", Id));

        basic.stage = character.Stage;
        basic.growthLevel = character.GrowthLevel;
        basic.spRecoverInterval = config.SpRecoverInterval;
        basic.maxFloatingValue = config.FloatingValue;

        var buffManager = Singleton<GameManager>.Instance.BuffMgr;

        var attr = character.FinalAttributesWithTemporaryBuff;
        basic.Defence = ObscuredInt.Encrypt((int)attr.def);
        basic.InitialHealth = ObscuredInt.Encrypt((int)attr.hp);
        basic.MaxHealth = ObscuredInt.Encrypt((int)attr.hp);
        basic.MaxMana = ObscuredInt.Encrypt((int)attr.mp);
        basic.maxStamina = attr.sta;
        // Tenacity is stamina times the config's Tough value times the global int-to-float factor.
        basic.maxTenacity = basic.maxStamina * config.Tough * Global.INT_TO_FLOAT_FACTOR;

        var globalBuffValues = buffManager.TemporaryGlobalAttributesExtras;
        var buffValues = character.FinalAttributesExtras;
        // Each modifier is the character's own extra plus the temporary global buff extra.
        basic.mpRecoverSpeed = buffValues.mpRecoverSpeed + globalBuffValues.mpRecoverSpeed;
        basic.mpHurtRecover = buffValues.mpHurtRecover + globalBuffValues.mpHurtRecover;
        basic.mpHitRecover = buffValues.mpHitRecover + globalBuffValues.mpHitRecover;
        basic.mpCostRatio = buffValues.mpCostRatio + globalBuffValues.mpCostRatio;
        basic.spRecoverSpeedPct = buffValues.spRecoverSpeedPct + globalBuffValues.spRecoverSpeedPct;
        basic.spDashCostPct = buffValues.spDashCostPct + globalBuffValues.spDashCostPct;
        basic.spDefenceCostPct = buffValues.spDefenceCostPct + globalBuffValues.spDefenceCostPct;
        basic.spCostRatio = 1.0f;

        attack.Atk = ObscuredInt.Encrypt((int)attr.atk);
        attack.AbilityCrit = ObscuredInt.Encrypt((int)(attr.crit * 1e4f));

        var skillList = character.SkillList;
        attack.skills.Clear();
        // Active skills are the character's own skills followed by the assist skills.
        attack.skills.AddRange(skillList);
        var assistMgr = Singleton<GameManager>.Instance.Assist;
        attack.skills.AddRange(assistMgr.AssistSkills);
        attack.passiveSkills.Clear();
        var passiveSkills = character.PassiveSkillList;
        for (int i = 0; i < passiveSkills.Count; ++i)
        {
            var ps = passiveSkills[i];
            attack.passiveSkills.Add(new PassiveSkillConfig(ps.id, ps.level));
        }
    }

    // 玩家和 BOSS 角色统一来源
    void InitPlayer(CharacterAttributeInfo attributeInfo, GlobalBattleAttributeInfo globalAttributes)
    {
        // Def, Hp, Mp and Atk are copied as they come, without Encrypt, while ratio fields are
        // converted with INT_TO_FLOAT_FACTOR. A non-positive MaxTenacity only logs a warning in
        // debug builds and is still applied.
        if (Global.DEBUG && attributeInfo.MaxTenacity <= 0)
            Debug.LogWarning(string.Format("Invalid actor {0} attributes, MaxTencity: {1}.",
                attributeInfo.CharacterId, attributeInfo.MaxTenacity));

        basic.stage = attributeInfo.Stage;
        basic.growthLevel = attributeInfo.GrowthLevel;

        basic.Defence = attributeInfo.Def;
        basic.InitialHealth = attributeInfo.Hp;
        basic.MaxHealth = attributeInfo.MaxHp;
        basic.MaxMana = attributeInfo.Mp;
        basic.maxStamina = attributeInfo.Sta;
        // Static health is copied here; the skeleton path in Init zeroes it afterwards.
        basic.staticHp = attributeInfo.StaticHp;
        basic.maxStaticHp = attributeInfo.MaxStaticHp;
        if (Global.LOG) Debug.Log(string.Format("静血装初始化camp:{0} actorId:{1},init staticHp:{2} maxStaticHp:{3} ", actorCamp, attributeInfo.CharacterId, attributeInfo.StaticHp, attributeInfo.MaxStaticHp));
        basic.maxTenacity = attributeInfo.MaxTenacity;
        basic.maxFloatingValue = attributeInfo.MaxFloatingValue;

        basic.mpRecoverSpeed = attributeInfo.MpRecoverSpeed;
        basic.mpHurtRecover = attributeInfo.MpHurtRecover;
        basic.mpHitRecover = attributeInfo.MpHitRecover;
        basic.mpCostRatio = attributeInfo.MpCostRatio * Global.INT_TO_FLOAT_FACTOR;
        basic.spRecoverSpeedPct = attributeInfo.SpRecoverSpeedPct * Global.INT_TO_FLOAT_FACTOR;
        basic.spRecoverInterval = attributeInfo.SpRecoverInterval;
        basic.spDashCostPct = attributeInfo.SpDashCostPct * Global.INT_TO_FLOAT_FACTOR;
        basic.spDefenceCostPct = attributeInfo.SpDefenceCostPct * Global.INT_TO_FLOAT_FACTOR;
        basic.spCostRatio = attributeInfo.SpCostRatio * Global.INT_TO_FLOAT_FACTOR;

        basic.maxTenacity = attributeInfo.MaxTenacity;
        basic.maxFloatingValue = attributeInfo.MaxFloatingValue;

        basic.finalMitigationPct = globalAttributes.FinalMitigationPct * Global.INT_TO_FLOAT_FACTOR;

        basic.soulPressStage = attributeInfo.SoulPressStage;
        // 天克压制
        basic.restrainInjuredRatio = attributeInfo.RestrainInjuredRatio * Global.INT_TO_FLOAT_FACTOR;
        // 灵骸承接的阶数
        basic.skeletonStage = attributeInfo.SkeletonStage;

        attack.Atk = attributeInfo.Atk;
        attack.AbilityCrit = attributeInfo.Crit;
        // 各种被动技能增加的最终伤害比例加算
        attack.FinalDamagePct = globalAttributes.FinalDamagePct * Global.INT_TO_FLOAT_FACTOR;

        // 主动技能
        attack.skills.Clear();
        {
            var activeSkills = attributeInfo.GetActiveSkills();
            // Skill is a value type, so one local is reused and each Add stores a separate copy.
            Skill sk;
            for (int i = 0; i < activeSkills.Count; ++i)
            {
                var sinfo = activeSkills[i];
                sk.id = sinfo.SkillId;
                sk.enhanceFactor = sinfo.Enhance * Global.INT_TO_FLOAT_FACTOR;
                attack.skills.Add(sk);
            }
        }

        // Passive list order: own passives first, then resonance skills, then the soul-press
        // skills for this camp.
        attack.passiveSkills.Clear();
        // 被动技能
        {
            var passiveSkills = attributeInfo.GetPassiveSkills();
            for (int i = 0; i < passiveSkills.Count; ++i)
            {
                var ps = passiveSkills[i];
                attack.passiveSkills.Add(new PassiveSkillConfig(ps.SkillId, ps.SkillLevel));
            }
        }
        {
            var resonanceSkills = attributeInfo.GetResonanceSkills();
            for (int i = 0; i < resonanceSkills.Count; ++i)
            {
                var ps = resonanceSkills[i];
                attack.passiveSkills.Add(new PassiveSkillConfig(ps.SkillId, ps.SkillLevel));
            }
        }
        // 血炼系统的效果
        var battleMgr = Singleton<GameManager>.Instance.Battle;
        var soulpressSkills = (actorCamp == Camp.Player ? battleMgr.SelfSoulPressSkill : battleMgr.EnemySoulPressSkill);
        for (int i = 0; i < soulpressSkills.Count; ++i)
        {
            var ps = soulpressSkills[i];
            attack.passiveSkills.Add(new PassiveSkillConfig(ps.SkillId, ps.SkillLevel));
        }

        // Passive skill timing is offset by the time already spent in the fight.
        attack.passiveSkillDelayOffset = battleMgr.FightPassTime;
    }

    /// <summary>
    /// Counterpart of InitPlayer for non-player camps, reading enemy attribute info. Monsters with
    /// ActorMiscType.None always use their config; other misc types prefer attribute info and fall
    /// back to the config.
    /// </summary>
    void InitEnemy(ActorType actorType)
    {
        if (actorMiscType == ActorMiscType.Ghost)
            return;
        if (actorType == ActorType.Character)
        {
            var charConfigs = Singleton<ConfigManager>.Instance.Character;
            var config = charConfigs.GetConfigById(Id);
            if (config == null)
                return;

            basic.prefabId = config.ResourceId;

            var mgr = Singleton<GameManager>.Instance.Battle;
            var attribute = mgr.GetEnemyAttribute(Id);
            if (attribute != null)
                InitPlayer(attribute, mgr.EnemyGlobalAttribute);
        }
        else
        {
            var monsterConfigs = Singleton<ConfigManager>.Instance.MonsterConfig;
            var config = monsterConfigs.GetConfigById(Id);
            if (config == null)
                return;
            {
                basic.prefabId = config.ResourceId;
                if (actorMiscType != ActorMiscType.None)
                {
                    var mgr = Singleton<GameManager>.Instance.Battle;
                    var attribute = mgr.GetEnemyAttribute(Id);
                    if (attribute != null)
                        InitPlayer(attribute, mgr.EnemyGlobalAttribute);
                    else
                    {
                        if (Global.LOG) Debug.Log(string.Format("Init boss {0} by config!", Id));
                        InitEnemyByConfig(config);
                    }
                }
                else
                {
                    InitEnemyByConfig(config);
                }
            }
        }
    }

    /// <summary>
    /// Builds the sets from a monster config. EnemyEnhanceFactor scales defence, health, stamina
    /// and attack, but not mana or crit. For example, Hp 1000 with a factor of 1.5 gives 1500,
    /// encrypted once and used for both initial and max health.
    /// </summary>
    void InitEnemyByConfig(MonsterConfig config)
    {
        // 敌方属性增强
        float attributeEnhance = Singleton<GameManager>.Instance.Battle.EnemyEnhanceFactor;

        basic.Defence = ObscuredInt.Encrypt((int)(config.Def * attributeEnhance));
        int health = ObscuredInt.Encrypt((int)(config.Hp * attributeEnhance));
        basic.InitialHealth = health;
        basic.MaxHealth = health;
        basic.MaxMana = ObscuredInt.Encrypt(config.Mp);
        basic.maxStamina = config.Sta * attributeEnhance;
        // Tenacity is derived from the already scaled stamina, so the enhance factor reaches it
        // too.
        basic.maxTenacity = basic.maxStamina * config.Tough * Global.INT_TO_FLOAT_FACTOR;

        basic.mpRecoverSpeed = config.MpRecoverSpeed;
        basic.mpHurtRecover = config.HurtMpRecover;
        // Fixed defaults stand in for fields the config does not supply.
        basic.mpHitRecover = 0;
        basic.mpCostRatio = 1.0f;
        basic.spRecoverSpeedPct = config.SpRecoverSpeedPct * Global.INT_TO_FLOAT_FACTOR;
        basic.spRecoverInterval = config.SpRecoverInterval;
        basic.spDashCostPct = config.DashSpCostPct * Global.INT_TO_FLOAT_FACTOR;
        basic.spDefenceCostPct = 1.0f;
        basic.spCostRatio = 1.0f;

        basic.maxFloatingValue = config.FloatingValue;

        attack.Atk = ObscuredInt.Encrypt((int)(config.Atk * attributeEnhance));
        attack.AbilityCrit = ObscuredInt.Encrypt(config.Crit);

        attack.skills.Clear();
        // enhanceFactor is set once because only id changes per iteration.
        Skill sk;
        sk.enhanceFactor = 0;
        for (int i = 0; i < config.SkillList.Length; ++i)
        {
            sk.id = config.SkillList[i];
            attack.skills.Add(sk);
        }

        attack.passiveSkills.Clear();
        for (int i = 0; i < config.PassiveSkillList.Length; ++i)
        {
            // Config passive entries are added as they are, without conversion.
            attack.passiveSkills.Add(config.PassiveSkillList[i]);
        }
    }

    /// <summary>
    /// Subtracts the offset from renderers on the Player or Enemy layer, then zeroes it so that a
    /// second call does nothing.
    /// </summary>
    void ResetRendererSortingLayer()
    {
        if (_sortingOrderOffset == 0)
            return;

        var rendererList = _basicState.RendererList;
        for (int i = 0; i < rendererList.Count; ++i)
        {
            var renderer = rendererList[i];
            var layerName = renderer.sortingLayerName;
            if (layerName != "Player" && layerName != "Enemy")
                continue;
            renderer.sortingOrder -= _sortingOrderOffset;
        }

        _sortingOrderOffset = 0;
    }

    /// <summary>
    /// Moves each Player/Enemy renderer to the camp's layer and adds an offset from LevelManager;
    /// other layers are left untouched. maxOrder is the highest order before the offset, starting
    /// at 0. For example, orders 0, 2 and 5 with offset 10 become 10, 12 and 15, and 5 is then
    /// passed to AdvanceSortingOrder for the camp.
    /// </summary>
    void UpdateRendererSortingLayer()
    {
        var level = Singleton<LevelManager>.Instance;

        var camp = _basicState.Attack.Camp;
        var layerName = LevelManager.GetSortingLayerByCamp(camp);
        // The returned value is kept so that ResetRendererSortingLayer can subtract it.
        _sortingOrderOffset = level.AdvanceSortingOrder(camp, 1);
        var rendererList = _basicState.RendererList;
        int maxOrder = 0;
        for (int i = 0; i < rendererList.Count; ++i)
        {
            var renderer = rendererList[i];
            var name = renderer.sortingLayerName;
            if (name != "Player" && name != "Enemy")
                continue;
            renderer.sortingLayerName = layerName;
            var order = renderer.sortingOrder;
            renderer.sortingOrder = order + _sortingOrderOffset;
            if (maxOrder < order)
                maxOrder = order;
        }

        // 因为角色的渲染顺序依赖 y 轴朝下位置也更低，所以我们那角色的最高渲染层级作为合适的渲染层级
        level.AdvanceSortingOrder(camp, maxOrder);
    }
}
