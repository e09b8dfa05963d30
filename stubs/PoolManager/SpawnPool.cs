// Stands in for PoolManager's SpawnPool (PathologicalGames); replacement: spawns instances of prefabs and reuses despawned ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// Unlike PoolManager, there are no per-prefab pools, limits, preloading or culling; every
	/// despawned instance is kept for reuse.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		// Every instance this pool made, with the prefab it came from.
		readonly Dictionary<Transform, Transform> prefabOf_ = new Dictionary<Transform, Transform>();
		readonly List<Transform> despawned_ = new List<Transform>();
		string registeredName_;

		void Awake()
		{
			registeredName_ = string.IsNullOrEmpty(poolName) ? gameObject.name : poolName;
			PoolManager.Pools[registeredName_] = this;
		}

		void OnDestroy()
		{
			SpawnPool current;
			if (registeredName_ != null && PoolManager.Pools.TryGetValue(registeredName_, out current) && current == this)
				PoolManager.Pools.Remove(registeredName_);
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, prefab.position, prefab.rotation);
		}

		/// <summary>
		/// Unlike PoolManager, no OnSpawned or OnDespawned message is sent.
		/// </summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			for (int i = 0; i < despawned_.Count; i++) {
				Transform inst = despawned_[i];
				if (inst == null) {
					prefabOf_.Remove(inst);
					despawned_.RemoveAt(i--);
					continue;
				}
				if (prefabOf_[inst] != prefab)
					continue;
				despawned_.RemoveAt(i);
				inst.position = pos;
				inst.rotation = rot;
				inst.gameObject.SetActive(true);
				return inst;
			}
			Transform made = (Transform)Object.Instantiate(prefab, pos, rot);
			made.parent = transform;
			made.gameObject.SetActive(true);
			prefabOf_[made] = prefab;
			return made;
		}

		public void Despawn(Transform instance)
		{
			instance.gameObject.SetActive(false);
			instance.parent = transform;
			if (prefabOf_.ContainsKey(instance) && !despawned_.Contains(instance))
				despawned_.Add(instance);
		}
	}
}
