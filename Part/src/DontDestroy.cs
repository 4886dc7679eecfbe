/*
 * Keeps this object alive across scene loads and can return every active child to the GameStuff
 * pool.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	Transform t;

	void Awake () {
		t = transform;
		DontDestroyOnLoad(t);
	}

	public void DespawnAll () {
		foreach (Transform _child in t) {
			if (_child.gameObject.activeInHierarchy) {
				PoolManager.Pools["GameStuff"].Despawn(_child);
			}
		}
	}
}
