// Stand-in for PoolManager (PathologicalGames): named pools that reuse despawned instances of a
// prefab, keep every instance under the pool, and send OnSpawned and OnDespawned.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public static class PoolManager
{
	public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		readonly Dictionary<Transform, List<Transform>> instances = new Dictionary<Transform, List<Transform>>();

		void Awake () {
			PoolManager.Pools[poolName] = this;
		}

		/// <summary>
		/// Reuses a despawned instance of the prefab or clones it, places it under the pool,
		/// activates it and sends OnSpawned.
		/// </summary>
		public Transform Spawn (Transform prefab, Vector3 pos, Quaternion rot) {
			List<Transform> list;
			if (!instances.TryGetValue(prefab, out list)) {
				list = new List<Transform>();
				instances[prefab] = list;
			}
			Transform inst = null;
			foreach (Transform t in list)
				if (t && !t.gameObject.activeSelf) {
					inst = t;
					break;
				}
			if (inst == null) {
				GameObject copy = (GameObject)Instantiate(prefab.gameObject);
				copy.SetActive(false);
				inst = copy.transform;
				inst.parent = transform;
				list.Add(inst);
			}
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			inst.BroadcastMessage("OnSpawned");
			return inst;
		}

		public ParticleSystem Spawn (ParticleSystem prefab, Vector3 pos, Quaternion rot) {
			ParticleSystem p = Spawn(prefab.transform, pos, rot).GetComponent<ParticleSystem>();
			p.Play();
			return p;
		}

		/// <summary>
		/// Sends OnDespawned and deactivates the instance; it stays where it is.
		/// </summary>
		public void Despawn (Transform instance) {
			if (!instance.gameObject.activeSelf)
				return;
			instance.BroadcastMessage("OnDespawned");
			instance.gameObject.SetActive(false);
		}

		public void Despawn (Transform instance, float seconds) {
			StartCoroutine(DespawnLater(instance, seconds));
		}

		IEnumerator DespawnLater (Transform instance, float seconds) {
			yield return new WaitForSeconds(seconds);
			if (instance)
				Despawn(instance);
		}
	}
}
