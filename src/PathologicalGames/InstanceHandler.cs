/*
 * Routes prefab instantiation and instance destruction through optional static hooks, falling back
 * to Unity's Object.Instantiate and Object.Destroy when no hook is assigned.
 */
using UnityEngine;

namespace PathologicalGames {
	public static class InstanceHandler {
		public delegate GameObject InstantiateDelegate(GameObject prefab, Vector3 pos, Quaternion rot);

		public delegate void DestroyDelegate(GameObject instance);

		public static InstantiateDelegate InstantiateDelegates;
		public static DestroyDelegate DestroyDelegates;

		internal static GameObject InstantiatePrefab(GameObject prefab,
				Vector3 pos, Quaternion rot) {
			if (InstantiateDelegates != null) {
				// If several handlers are combined into this delegate, each runs, but only the
				// last one's returned GameObject is used.
				return InstantiateDelegates(prefab, pos, rot);
			} else {
				return Object.Instantiate(prefab, pos, rot) as GameObject;
			}
		} // end InstantiateWrapper

		internal static void DestroyInstance(GameObject instance) {
			if (DestroyDelegates != null) {
				DestroyDelegates(instance);
			} else {
				// Unity performs the destruction after the current frame's update, not
				// immediately.
				Object.Destroy(instance);
			}
		} // end DestroyWrapper
	} // end class
} // end namespace
