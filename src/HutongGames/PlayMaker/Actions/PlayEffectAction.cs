 /*
  * Spawns a named effect through ActorResourceManager at a chosen object's position and rotation,
  * or at the owner's when none is set, then finishes at once.
  */
 using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("AI")]
	[Tooltip("PlayEffect")]
	public class PlayEffectAction : FsmStateAction {
		[Tooltip("Effect position.")]
		public FsmGameObject effectPosObject;

		[RequiredField]
		[UIHint(UIHint.FsmString)]
		[Tooltip("The name of effect.")]
		public FsmString effect;

		[RequiredField]
		[Tooltip("The name of effect.")]
		public FsmBool isFollowed;

		public override void Reset() {
			effectPosObject = null;
			effect = null;
			isFollowed = false;
		}

		public override void OnEnter() {
			GameObject targetObject = effectPosObject.Value;
			Transform t = targetObject != null ? targetObject.transform : Owner.transform;
			// The transform is passed only when isFollowed is true, and null otherwise, so one
			// flag decides whether the effect is tied to that transform.
			ActorResourceManager.Instance.Spawn(effect.Value, t.position, t.rotation,
				isFollowed.Value ? t : null, true);
			Finish();
		}
	}
}
