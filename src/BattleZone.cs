/*
 * Keeps the player inside a horizontal battle area. On Start it collects the child colliders
 * tagged BattleZoneCollider, hides them and derives an x-range from their inner edges. Active
 * shows those walls and passes the range plus cameraBoundOffset to
 * GameSceneManager.EnableSceneBound; Deactive hides them and calls DisableSceneBound. _isActived
 * makes repeated calls of either method do nothing. A zone with fewer than two tagged colliders is
 * invalid, so both methods return at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleZone : MonoBehaviour {

    public const float MAX_SCENE_BOUND = 10000f;

    public Vector2 cameraBoundOffset;
    public bool initialActive;

    private Vector2 _boundaryMinMaxX;
    private bool _isActived;
    private List<Collider2D> _battleBoundries = new List<Collider2D>();

    #region MonoBehaviour callbacks

    void Start() {
        // Starts inverted, so the first collider's edges replace both components through Min and
        // Max.
        _boundaryMinMaxX = new Vector2(MAX_SCENE_BOUND, -MAX_SCENE_BOUND);
        Collider2D[] boundries = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D boundry in boundries) {
            if (boundry.CompareTag("BattleZoneCollider")) {
                _battleBoundries.Add(boundry);

                float boundryRadius = 0f;
                BoxCollider2D boxCollider = boundry as BoxCollider2D;
                if (boxCollider != null) {
                    // Half the box width; non-box colliders keep 0 and contribute only their
                    // center x.
                    boundryRadius = boxCollider.size.x * 0.5f;
                }
                float boundryX = boundry.transform.position.x;
                // x ends as the smallest right edge and y as the largest left edge, which are the
                // inner faces. Example: boxes of width 2 at x -10 and 10 give (-9, 9).
                _boundaryMinMaxX.x = Mathf.Min(_boundaryMinMaxX.x, boundryX + boundryRadius);
                _boundaryMinMaxX.y = Mathf.Max(_boundaryMinMaxX.y, boundryX - boundryRadius);
            }
        }
        EnableBoundries(false);
        if (_battleBoundries.Count <= 1) {
            // Fallback range spans the whole scene bound in both directions.
            _boundaryMinMaxX = new Vector2(-MAX_SCENE_BOUND, MAX_SCENE_BOUND);
            if (Global.DEBUG) {
                Debug.LogError(string.Format("!!!Invalid BattleZone {0}!!!", name));
            }
        } else if (initialActive) {
            Active();
        }
    }

    #endregion // MonoBehaviour callbacks

    public void Active() {
        if (_battleBoundries.Count <= 1) { // invalid battle zone
            return;
        }
        if (_isActived) {
            return;
        }
        _isActived = true;
        EnableBoundries(true);
        Singleton<GameSceneManager>.Instance.EnableSceneBound(_boundaryMinMaxX, cameraBoundOffset);
    }

    public void Deactive() {
        if (_battleBoundries.Count <= 1) { // invalid battle zone
            return;
        }
        if (!_isActived) {
            return;
        }
        _isActived = false;
        EnableBoundries(false);
        Singleton<GameSceneManager>.Instance.DisableSceneBound();
    }

    private void EnableBoundries(bool enable) {
        for (int i = 0; i < _battleBoundries.Count; ++i) {
            Collider2D collider = _battleBoundries[i];
            collider.gameObject.SetActive(enable);
        }
    }
}
