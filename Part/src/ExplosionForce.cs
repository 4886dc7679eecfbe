/*
 * On every pool spawn, gives the rigidbody a random launch velocity inside the xBot..xTop by
 * yBot..yTop box and moves tutorial copies to z -15 a frame later; CheckRot picks a spin rate that
 * Update applies each frame.
 */
using UnityEngine;
using System.Collections;

public class ExplosionForce : MonoBehaviour {
	
	public bool isTutorial;
	public bool isMeat;
	
	Rigidbody r;
	Transform t;

	float rot;

	public float xTop = 4;
	public float xBot = -4;
	public float yTop = 8;
	public float yBot = 2;

	IEnumerator OnSpawned () {

		t = transform;
		r = rigidbody;
		float yFire = Random.Range(yBot, yTop);
		float xFire = Random.Range(xBot, xTop);
		r.velocity = new Vector3(xFire, yFire, 0);

		yield return null;

		if (isTutorial)
			t.position = new Vector3(t.position.x, t.position.y, -15f);
	}

	public void CheckRot (int n) {
		if (n == 1) {
			// Integer Range excludes the max, so n of 1 spins at -500..-301 degrees per second and
			// -1 at 300..499; any other n keeps rot as it was.
			rot = Random.Range(-500, -300);
		}
		if (n == -1) {
			rot = Random.Range(300, 500);
		}
	}
	
	void Update () {
		t.Rotate(new Vector3(0, 0, 1) * rot * Time.deltaTime);
	}

}
