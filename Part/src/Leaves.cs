/*
 * Moves one pooled leaf. Its fall speed eases toward a random target, and it drifts sideways
 * toward a target re-rolled every 0.2–0.5 seconds. It spins toward 45 degrees per second, with the
 * sign set by drift direction, and it returns itself to the pool once it is below y = -4.
 */
using UnityEngine;
using System.Collections;

public class Leaves : MonoBehaviour {

	public float ySpeed = 1, xSpeed = 1, yTarget = 1;
	float minX = -1, maxX = 1, changeSpeed = 1, rot = 1;
	float newX, yTarg;

	Transform t;

	/// <summary>
	/// Runs on each spawn from the pool, so the random speeds and the ChangeX loop restart for
	/// every reuse.
	/// </summary>
	void OnSpawned() {
		t = transform;
		xSpeed = Random.Range(minX, maxX);
		yTarg = Random.Range(0.2f, 2);
		StartCoroutine(ChangeX());
	}

	// Update is called once per frame
	void Update () {

		ySpeed = Mathf.Lerp(ySpeed, yTarg, 2 * Time.deltaTime);

		// Lerping from y toward y minus ySpeed by deltaTime gives y − ySpeed × deltaTime, so
		// ySpeed acts as units per second.
		t.position = new Vector3(t.position.x, Mathf.Lerp(t.position.y, t.position.y - ySpeed, 1 * Time.deltaTime), t.position.z);
		t.position += Vector3.right * xSpeed * Time.deltaTime;

		xSpeed = Mathf.Lerp(xSpeed, newX, changeSpeed * Time.deltaTime);

		if(xSpeed < 0) {
			rot = Mathf.Lerp(rot, -45, changeSpeed * Time.deltaTime);

		} else {
			rot = Mathf.Lerp(rot, 45, changeSpeed * Time.deltaTime);
		}

		
		t.Rotate(new Vector3(0, 0, 1) * rot * Time.deltaTime);
	}

	IEnumerator ChangeX() {

		while(t.position.y > -4) {
			newX = Random.Range(minX, maxX);
			yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
		}

		PoolManager.Pools["GameStuff"].Despawn(t);
	}


}
