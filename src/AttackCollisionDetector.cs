/*
 * Forwards a 2D trigger collider's enter, stay and exit callbacks as events that carry this
 * object's cached layer and transform, so an owner can tell which hit box touched what.
 */
using UnityEngine;

[RequireComponent(typeof (Collider2D))]
public class AttackCollisionDetector : MonoBehaviour {
    private int _layer;
    private Transform _cachedTransform;

    public delegate void CollisionTrigger(int sourceLayer, Transform hitTransform, Collider2D col);

    public event CollisionTrigger onCollisionEnter;
    public event CollisionTrigger onCollisionStay;
    public event CollisionTrigger onCollisionExit;

    private void Awake() {
        _layer = gameObject.layer;
        _cachedTransform = transform;
    }

    #region Public Methods
    /// <summary>
    /// The setter keeps the cached value and the GameObject's real layer in step; changing
    /// gameObject.layer directly would leave the events reporting the old layer.
    /// </summary>
    public int Layer {
        get { return _layer; }
        set {
            _layer = value;
            gameObject.layer = _layer;
        }
    }
    #endregion

    #region MonoBehaviour
    private void OnTriggerEnter2D(Collider2D col) {
        if (onCollisionEnter != null) {
            onCollisionEnter(_layer, _cachedTransform, col);
        }
    }

    private void OnTriggerStay2D(Collider2D col) {
        if (onCollisionStay != null) {
            onCollisionStay(_layer, _cachedTransform, col);
        }
    }

    private void OnTriggerExit2D(Collider2D col) {
        if (onCollisionExit != null) {
            onCollisionExit(_layer, _cachedTransform, col);
        }
    }
    #endregion
}
