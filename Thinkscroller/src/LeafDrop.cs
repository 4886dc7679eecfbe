/*
 * Spawns falling leaves from the "GameStuff" pool around this object's position, driven by two
 * endless coroutines started in Start. One drops full-size leaves every 2–4 seconds across ±4
 * units, keeping the chosen prefab's colour at a random alpha. The other drops small black leaves
 * at 0.3 scale every 0.1–0.3 seconds across ±1.5 units. Each spawned leaf gets only a starting
 * fall speed; its Leaves component handles the motion and the despawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeafDrop: MonoBehaviour 
{
	public GameObject l1, l2, l3, l4;
	GameObject[] l;
	Transform t;
	
	void Start () {
		t = transform;
		// The array gives both coroutines a single index range for picking a prefab at random.
		l = new GameObject[4];
		l[0] = l1;
		l[1] = l2;
		l[2] = l3;
		l[3] = l4;
		StartCoroutine(DropLeaf());
		StartCoroutine(DropMini());
	}
	
	IEnumerator DropLeaf () {
		while (true) {
			// The integer overload of Random.Range excludes its maximum, so the index is always 0
			// to 3.
			GameObject rL = l[Random.Range(0, l.Length)];
			float rX = Random.Range(-4f, 4f);
			Transform lL = PoolManager.Pools["GameStuff"].Spawn(rL.transform, t.position + new Vector3(rX, 0, 0), Quaternion.identity);
			lL.GetComponent<Leaves>().ySpeed = Random.Range(0.1f, 1f);
			float newAlpha = Random.Range(0.1f, 0.8f);
			tk2dSprite newSprite = lL.gameObject.GetComponent<tk2dSprite>();
			// Both coroutines spawn the same prefabs, so a reused leaf may still carry the 0.3
			// scale and black tint set by DropMini.
			newSprite.scale = new Vector3(1f, 1f, 1f);
			// The colour is read from the prefab rather than the spawned instance, because a
			// reused instance may still be black.
			Color tint = rL.GetComponent<tk2dSprite>().color;
			newSprite.color = new Color(tint.r, tint.g, tint.b, newAlpha);
			yield return new WaitForSeconds(Random.Range(2f, 4f));	
		}
	}
	
	IEnumerator DropMini () {
		while (true) {
			GameObject rL = l[Random.Range(0, l.Length)];
			float rX = Random.Range(-1.5f, 1.5f);
			Transform lS = PoolManager.Pools["GameStuff"].Spawn(rL.transform, t.position + new Vector3(rX, 0, 0), Quaternion.identity);
			lS.GetComponent<Leaves>().ySpeed = Random.Range(0.1f, 0.7f);
			float newAlpha = Random.Range(0.1f, 0.8f);
			tk2dSprite lSS = lS.gameObject.GetComponent<tk2dSprite>();
			// Both colour and scale are set here, so nothing left over from DropLeaf survives.
			lSS.color = new Color(0f, 0f, 0f, newAlpha);
			lSS.scale = new Vector3(0.3f, 0.3f, 1f);
			yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
		}
	}
}
