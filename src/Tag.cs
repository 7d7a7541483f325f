/// <summary>
/// String constants for Unity sorting layer and tag names, keeping one spelling per name. Each
/// value must match a layer or tag set up in the Unity project, or tag lookups such as
/// GameObject.FindWithTag throw.
/// </summary>
public static class SortingLayers
{
    public const string ACTOR_BACK = "ActorBack";
    public const string ENEMY = "Enemy";
    public const string PLAYER = "Player";
    public const string ACTOR_FRONT = "ActorFront";
    public const string EFFECT_FRONT = "EffectFront";
}

public static class Tag
{
    public const string GAME_MANAGER = "GameManager";
    public const string MAIN_RESOURCE_CONFIG = "MainResourceConfig";
    public const string BATTLE_RESOURCE_CONFIG = "BattleResourceConfig";
    public const string ATTACK_COLLIDER = "AttackCollider";
    public const string HURT_COLLIDER = "HurtCollider";
    public const string ROOT_MOTION = "RootMotion";
    public const string BOSS_HP_BAR = "BossHpBar";
    /// <summary>
    /// PLAYER and ENEMY use the same strings as SortingLayers, but Unity keeps tags and sorting
    /// layers apart.
    /// </summary>
    public const string PLAYER = "Player";
    public const string ENEMY = "Enemy";
    /// <summary>
    /// Here and in ACTOR_ATTACH_NODE the value differs from the constant's name, so search by value
    /// when renaming.
    /// </summary>
    public const string ATTACK_EFFECT_NODE = "EffectNode";
    public const string ACTOR_ATTACH_NODE = "AttachNode";
    public const string MISSILE_NODE = "MissileNode";
    public const string PLAYER_SPAWN_POINT = "PlayerSpawnPoint";
    public const string BattleZoneCollider = "BattleZoneCollider";
    public const string UI_ROOT = "UIRoot";
    public const string UI_NO_HIDE = "UINoHide";
    public const string UI_CAMERA = "UICamera";
    public const string INTERACT_NODE = "InteractNode";
    public const string SCENE_ROOT = "SceneRoot";
    public const string GLOBAL_UI_ROOT = "GlobalUIRoot";
}
