/*
 * Serializable data for one attack, edited in the inspector and stored in AttackDatabase: hit
 * detection, damage factors, hit limits, knockback, and the hurt feedback that ActorAttackEffect
 * and AttackInstance read.
 */
using System;
using UnityEngine;

[Serializable]
public class AttackBlock {
    public enum DetectionLayer {
        layer1 = 1 << 0,
        layer2 = 1 << 1,
    }

    /// <summary>
    /// Id within its own database; AttackDatabase packs it into the low 16 bits of a 32-bit id.
    /// </summary>
    public int id16;

    public string name;

    /// <summary>
    /// Bit mask over layer numbers, tested in AttackInstance.OnAttack; -1 sets every bit, so every
    /// layer can hit.
    /// </summary>
    public int detectionLayerMask = -1;
    public bool isTrigger;
    public float extraTenacityDamage;
    public float damageFactor = 1;
    public float spDamageFactor = 1;
    /// <summary>
    /// Together with minHitInterval, limits how often one attack hits the same target.
    /// </summary>
    public int maxHitCount = 1;
    public float minHitInterval = 0.1f;
    public float hitForce;
    public float hitDirection = 90.0f; // HitForce Direction in world space
    public bool isForwardToHitDirection;
    public float floatingHitForce = 1000;
    public float floatingHitValue = 5;
    public float stiffnessTime;
    public string hitEffect = string.Empty;
    public Vector3 hitEffectRandomDirection = Vector3.zero;
    public string soundWordEffect = string.Empty;
    public string hitSound = string.Empty;
    public bool isFloatingHit;
    public bool isFallDownHit;
    public WeaponType weaponType = WeaponType.Sword;
    public HitStrengthType hitStrengthType = HitStrengthType.Tap;

    public ActorSpecialState.State specialStateMask;
    public float timeScale = 1.0f;
    public float timeScaleLerpTime = 0.1f;
    public float timeScaleDelay = 0.5f;
    public float shakeFrequency = 30;
    public float shakeTime;
    public Vector2 shakeAmplitude = Vector2.zero;
}
