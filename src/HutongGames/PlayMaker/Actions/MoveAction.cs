/*
 * Drives the owner's Rigidbody2D horizontally toward the x in target at the given speed and sets
 * result true when it arrives, overshoots or gets stuck. OnEnter resolves and caches transform,
 * orienter and rigidbody, finishes at once when already close enough, and otherwise calls
 * UpdateTarget to fix direction and facing. OnFixedUpdate, enabled in Awake, follows target
 * changes, snaps near the target when the direction flips, and stops after maxBlockTime seconds of
 * near-zero velocity. Velocity is zeroed on exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Move action.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("Move action")]
	public class MoveAction : ComponentAction<Rigidbody2D>
	{
        /// <summary>
        /// Arrival tolerance on entry: a gap under 0.05 on either side counts as already there.
        /// </summary>
        private const float MIN_MOVE_DISTANCE = 0.05f;
		/// <summary>
		/// Horizontal speed below this in magnitude counts as blocked.
		/// </summary>
		private const float MIN_VELOCITY = 0.001f;
		/// <summary>
		/// On overshoot the actor is placed this far short of the target, on the side it came from.
		/// </summary>
		private const float MAGIC_OFFSET = 0.014f;
		
		/// <summary>
		/// Move speed.
		/// </summary>
		public FsmFloat speed;
		
		/// <summary>
		/// Move target.
		/// </summary>
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Move Target")]
		public FsmFloat target;

		/// <summary>
		/// Target the current direction was computed for; compared with target.Value each fixed
		/// step to catch changes.
		/// </summary>
		private float _target;
		
		/// <summary>
		/// Old postion.
		/// </summary>
		[RequiredField]
        [UIHint(UIHint.Variable)]
		[Tooltip("Old pos")]
		public FsmFloat oldPos;

        /// <summary>
        /// Max block wait time.
        /// </summary>
        [Tooltip("Max block wait time.")]
        public FsmFloat maxBlockTime;

        /// <summary>
        /// Unscaled time of the last real movement; the block timer measures from here.
        /// </summary>
        float _lastMoveTime = 0;

		/// <summary>
		/// Is finished
		/// </summary>
		[ActionSection("Results")]
        [RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Is finished")]
		public FsmBool result;

        private Transform _cachedTransform;
		private ActorBasicState _actorBasicState;
		private ActorOrienter _actorOrienter;

        private float _runDelta = 0;
		/// <summary>
		/// Direction fixed by UpdateTarget; an overshoot is detected when the position-based
		/// direction disagrees with it.
		/// </summary>
		private bool _isMoveForward = false;

		private Vector2 _fixedSpeed = new Vector2(0, 0);

		/// <summary>
		/// Reset fsm custom variables.
		/// </summary>
		public override void Reset()
		{	
			speed = null;
			target = null;
			oldPos = null;
			maxBlockTime = 0.5f;
			result = null;
		}

		public override void Awake()
		{
			// Needed for PlayMaker to call OnFixedUpdate on this action.
			Fsm.HandleFixedUpdate = true;
		}
        
		/// <summary>
		/// Raises the enter event.
		/// </summary>
		public override void OnEnter()
		{
			if (_cachedTransform == null)
			{
				GameObject go = Owner;
				UpdateCache(go);
				

				_actorBasicState = go.GetComponent<ActorBasicState>();
				if (_actorBasicState != null)
				{
					_cachedTransform = _actorBasicState.CachedTransform;
					_actorOrienter = _actorBasicState.Orienter;
				}
				else
				{
					_cachedTransform = go.transform;
					_actorOrienter = go.GetComponent<ActorOrienter>();
				}
				
				// All three are required; clearing _cachedTransform makes the next entry retry the
				// lookup.
				if (_cachedTransform == null || _actorOrienter == null || rigidbody2d == null)
				{
					if (Global.DEBUG)
					{
						LogWarning("Actor components not bind properly!");
					}
					_cachedTransform = null;
					Finish();
					return;
				}
			}

            float delta = target.Value - _cachedTransform.position.x;
            // Example: target 10.00, x 9.97 gives delta 0.03, inside the tolerance, so the action
            // finishes with result true.
            if (delta < MIN_MOVE_DISTANCE && delta > -MIN_MOVE_DISTANCE)
            {
                result.Value = true;
                oldPos.Value = 0;
			    Finish();
                return;
            }

            result.Value = false;
            _lastMoveTime = Time.unscaledTime;
            UpdateTarget();
        }

        /// <summary>
        /// Update target.
        /// </summary>
        private void UpdateTarget()
        {
            _target = target.Value;

            float oldPosValue = oldPos.Value;
            // A nonzero oldPos is used once as the starting point for direction and then cleared;
            // a stored value of exactly 0 is treated as unset and the current x is used.
            if (oldPosValue != 0)
            {
                oldPos.Value = 0;
            }
            else
            {
                oldPosValue = _cachedTransform.position.x;
            }
            float distance = _target - oldPosValue;
            // Example: target 4, start 6 gives distance -2, so the actor moves and faces left and
            // _runDelta is 2.
            _isMoveForward = (distance > 0);
			_actorOrienter.IsFacingRight = _isMoveForward;

            if (_actorBasicState != null)
            {
                _actorBasicState.Run(_target);
            }
            _runDelta = Mathf.Abs(distance);
        }

        /// <summary>
		/// Raises the fixed update event.
		/// </summary>
		public override void OnFixedUpdate()
		{          
            // Kinematic bodies are not moved by velocity, so the step is skipped.
            if (rigidbody2d.isKinematic)
            {
                return;
            }

            if (target.Value != _target)
            {
                UpdateTarget(); 
            }

            Vector3 pos = _cachedTransform.position;
            bool isMoveForward = (_target - pos.x > 0);
			// Example: moving right toward 5, body at 5.02: direction now reads left, so velocity
			// is zeroed and x set to 4.986.
			if (isMoveForward != _isMoveForward)
			{
				rigidbody2d.velocity = Vector2.zero;
                pos.x = _target + (_isMoveForward ? -MAGIC_OFFSET : MAGIC_OFFSET);
                rigidbody2d.MovePosition(pos);
				
				result.Value = true;
				Finish();
				return;
			}

            // The block check runs only for runs shorter than 1000 units.
            if (_runDelta < 1000)
            {
                float time = Time.unscaledTime;
                float _vx = rigidbody2d.velocity.x;
                if (_vx < MIN_VELOCITY && _vx > -MIN_VELOCITY)
                {
                    // Example: maxBlockTime 0.5 and no movement since 3.0: at 3.6 the action gives
                    // up with result true.
                    if (time - _lastMoveTime > maxBlockTime.Value)
                    {
                        result.Value = true;
                        Finish();
                        return;
                    }
                }
                else
                {
                    _lastMoveTime = time;
                }
            }
            
            _fixedSpeed.x = _isMoveForward ? speed.Value : -speed.Value;
            // Keeps the current vertical velocity so gravity still applies.
            _fixedSpeed.y = rigidbody2d.velocity.y;
            rigidbody2d.velocity = _fixedSpeed; 
        }
		
		/// <summary>
		/// Raises the exit event.
		/// </summary>
		public override void OnExit()
		{
			if (rigidbody2d != null)
			{
				// Stops the body so it does not keep sliding after the state exits.
				rigidbody2d.velocity = Vector2.zero;
			}
		}
	}
}
