using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	/// <summary>
	/// A Singleton instance of SpawnPools. Called automatically, do not add this to a scene.
	/// </summary>
	public class PoolManager : Singleton<PoolManager> {
		/// <summary>
		/// A dictionary of SpawnPool instances by their PoolName.
		/// </summary>
		private SpawnPoolsDict _pools = new SpawnPoolsDict();


		public SpawnPoolsDict Pools {
			get {
				return _pools;
			}
		} // end Pools
		/// <summary>
		/// The shared list is cleared on every get, so an earlier caller's list is emptied by the
		/// next get.
		/// </summary>
		public List<Transform> TmpSpawnedList {
			get {
				_tmpSpawnedList.Clear();
				return _tmpSpawnedList;
			}
		}				


		public struct ReparentTask
		{
			public Transform instance;
			public Transform parent;
		}
		private List<ReparentTask> _delayReparentTaskList = new List<ReparentTask>();
		/// <summary>
		/// The reparent is only queued here and is applied in LateUpdate.
		/// </summary>
		public void DelayReparent(Transform instance,Transform parent)
		{
			_delayReparentTaskList.Add(new ReparentTask
				{
					instance = instance,
					parent = parent,
				});
		}

		private List<GameObject> _delayDestoryPoolList = new List<GameObject>();

		/// <summary>
		/// Shortcut for PoolManager.Pools[poolName].Destroy(). Destroys the pool and deletes it from the Pools dictionary. This
		/// just calls: PoolManager.Pools[poolName].Destroy(), Pools.Remove(poolName) in a convenient package.
		/// </summary>
		/// <param name="poolName">The name of the pool to destroy.</param>
		public void Destroy(string poolName) {
			SpawnPool pool;
			if (!_pools.TryGetValue(poolName, out pool)) {
				Debug.LogError(string.Format("PoolManager: Unable to destroy '{0}'. Not in PoolManager", poolName));
				return;
			}
			// DespawnAll may queue reparent tasks, and the count difference shows whether it did.
			int taskCountBefore = _delayReparentTaskList.Count;
			pool.DespawnAll();
			int taskCountAfter = _delayReparentTaskList.Count;
			if(taskCountAfter != taskCountBefore && Global.LOG)
			{
				Debug.Log("Detached child before destroy!");
			}
			// Any pending reparent, even one from another pool, defers destroying the pool object
			// to LateUpdate. The pool still leaves Pools now.
			if(taskCountAfter > 0)
			{
				if(Global.LOG)
				{
					Debug.LogFormat("pool Destroy :{0}",poolName);
				}
				_pools.Remove(pool);
				_delayDestoryPoolList.Add(pool.gameObject);
			}
			else
				_pools.Destroy(poolName);
		} // end Destroy(poolName)

		private List<Transform> _tmpSpawnedList = new List<Transform>();

		private void LateUpdate()
		{
			// Reparents run before pool objects are destroyed, so queued instances are moved off a
			// pool before it and its children go.
			int count = _delayReparentTaskList.Count;
			if(count > 0)
			{
				for(int i = 0; i < _delayReparentTaskList.Count;++i)
				{
					ReparentTask task = _delayReparentTaskList[i];
					task.instance.parent = task.parent;
				}
				_delayReparentTaskList.Clear();
			}

			count = _delayDestoryPoolList.Count;
			if(count > 0)
			{
				for(int i = 0; i < _delayDestoryPoolList.Count;++i)
				{
					if(Global.LOG)
					{
						Debug.LogFormat("pool Destroy :{0}--------------------------------",_delayDestoryPoolList[i].name);
					}
					Object.Destroy(_delayDestoryPoolList[i]);
				}
				_delayDestoryPoolList.Clear();
			}
		}
	} // end class
}
