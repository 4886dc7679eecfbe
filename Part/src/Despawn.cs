using UnityEngine;
using System.Collections;

public class Despawn : MonoBehaviour {

	public float waitTime;

	IEnumerator OnSpawned () {
		yield return new WaitForSeconds(waitTime);
		// Returns this object to the "GameStuff" pool waitTime seconds after each spawn instead of
		// destroying it.
		PoolManager.Pools["GameStuff"].Despawn(transform);
	}
}
