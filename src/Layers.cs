/// <summary>
/// Compile-time string names for hit and hurt colliders and for scene layers, grouped by region.
/// </summary>
public static class Layers
{
    #region 碰撞

    public const string HIT_COLLIDER = "HitCollider";

    public const string HIT_COLLIDER1 = "HitCollider1";

    public const string ENEMY_HIT_COLLIDER = "EnemyAttackCollider";

    public const string ENEMY_HIT_COLLIDER1 = "EnemyAttackCollider1";

    public const string HURT_COLLIDER = "HurtCollider";

    public const string ENEMY_HURT_COLLIDER = "EnemyHurtCollider";

    #endregion


    #region Layer

    public const string ACTOR = "Actor";

    public const string GHOST = "Ghost";

    public const string BACK_GROUND = "BackGround";

    /// <summary>
    /// UI holds the string NGUI, while UI_3D below holds UI; the identifiers and their strings
    /// differ.
    /// </summary>
    public const string UI = "NGUI";

    public const string UI_3D = "UI";

    #endregion
}
