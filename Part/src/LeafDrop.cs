/*
 * Spawns falling leaves from the "GameStuff" pool at random x offsets within 1.5 units of this
 * object. It runs two endless streams: full-size leaves keeping the chosen prefab's tint every 2–4
 * seconds, and small black leaves every 0.1–0.3 seconds. Each spawn picks one of the four prefabs
 * at random, gets a random alpha, and gets a starting fall speed that Leaves then eases away from.
 */
using UnityEngine;
using System.Collections;

public class LeafDrop : MonoBehaviour {

	public GameObject l1, l2, l3, l4;

	GameObject[] l;
	Transform t;

	// Use this for initialization
	void Start () {
		// Devices reporting under 1000 MB of system memory get no leaves, since neither coroutine
		// is started.
		if(SystemInfo.systemMemorySize < 1000) {
			return;
		}

		t = transform;

		l = new GameObject[4];
		l[0] = l1;
		l[1] = l2;
		l[2] = l3;
		l[3] = l4;

		StartCoroutine(DropLeaf());
		StartCoroutine(DropMini());
	}

	IEnumerator DropLeaf() {

		while(true) {
			GameObject rL = l[Random.Range(0, l.Length)];
			float rX = Random.Range(-1.5f, 1.5f);
			Transform lL = PoolManager.Pools["GameStuff"].Spawn(rL.transform, t.position + new Vector3(rX, 0, 0), Quaternion.identity);
			lL.GetComponent<Leaves>().ySpeed = Random.Range(.1f, 1f);

			float newAlpha = Random.Range(0.1f, 0.8f);
			tk2dSprite newSprite = lL.GetComponent<tk2dSprite>();
			// Scale is set back to 1 because both streams spawn the same prefabs from one pool, so
			// a reused instance can still carry the 0.3 scale DropMini gives.
			newSprite.scale = new Vector3(1f, 1f, 1f);
			Color tint = rL.GetComponent<tk2dSprite>().color;
			newSprite.color = new Color(tint.r, tint.g, tint.b, newAlpha);
			yield return new WaitForSeconds(Random.Range(2f, 4f));
		}
	}

	IEnumerator DropMini() {
		while(true) {
			GameObject rL = l[Random.Range(0, l.Length)];
			float rX = Random.Range(-1.5f, 1.5f);
			Transform lS = PoolManager.Pools["GameStuff"].Spawn(rL.transform, t.position + new Vector3(rX, 0, 0), Quaternion.identity);
			lS.GetComponent<Leaves>().ySpeed = Random.Range(0.1f, 0.7f);

			float newAlpha = Random.Range(0.1f, 0.8f);
			tk2dSprite lSS = lS.GetComponent<tk2dSprite>();
			lSS.color = new Color(0f, 0f, 0f, newAlpha);
			lSS.scale = new Vector3(0.3f, 0.3f, 1f);
			yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
		}
	}
}
