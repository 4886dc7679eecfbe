using UnityEngine;
using System.Collections;

public class Despawn : MonoBehaviour {

	public float waitTime;

	IEnumerator Start () {
		yield return new WaitForSeconds(waitTime);
		// Returns this object to the "GameStuff" pool after waitTime seconds instead of destroying
		// it.
		PoolManager.Pools["GameStuff"].Despawn(transform);
	}
}
