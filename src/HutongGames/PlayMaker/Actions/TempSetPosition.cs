/*
 * Moves the owner to a position for the duration of the state and puts it back on exit. The move
 * happens in OnEnter, or in the first LateUpdate when lateUpdate is set, and the action finishes
 * right after. OnExit restores the world position that DoSetPosition recorded.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Transform)]
    [Tooltip("Temp change position of GameObject")]
    public class TempSetPosition : FsmStateAction {
        [Tooltip("Use a stored Vector3 position.")]
        public FsmVector3 vector;

        [Tooltip("Use local or world space.")]
        public Space space;

        [Tooltip("Perform in LateUpdate. This is useful if you want to override the position of objects that are animated or otherwise positioned in Update.")]
        public bool lateUpdate;

        Vector3 oldPosition;

        public override void Reset() {
            vector = null;
            space = Space.Self;
            lateUpdate = false;
        }

        public override void OnPreprocess() {
            if (lateUpdate) {
                Fsm.HandleLateUpdate = true;
            }
        }

        public override void OnEnter() {
            if (!lateUpdate) {
                DoSetPosition();
                Finish();
            }
        }

        public override void OnLateUpdate() {
            // Finishes on the first LateUpdate either way, so the position is set once rather than
            // every frame.
            if (lateUpdate) {
                DoSetPosition();
            }
            Finish();
        }

        public override void OnExit () {
            Owner.transform.position = oldPosition;
        }

        void DoSetPosition() {
            Transform transform = Owner.transform;
            // Recorded as a world position even in Self space, and restored as one in OnExit.
            oldPosition = transform.position;
            Vector3 v;

            if (vector.IsNone) {
                // With no vector bound, the current position is written back, so the transform
                // stays where it is.
                v = (space == Space.World) ? transform.position : transform.localPosition;
            } else {
                v = vector.Value;
            }

            if (space == Space.World) {
                transform.position = v;
            } else {
                transform.localPosition = v;
            }
        }
    }
}
