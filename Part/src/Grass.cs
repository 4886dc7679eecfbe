/*
 * Sways a blade around basePoint: Update eases speed toward newSpeed and flips it at the angle
 * limits, while ChangeNewRot sets newSpeed to the opposite of the current speed every 1–3 s.
 */
using UnityEngine;
using System.Collections;

public class Grass : MonoBehaviour {

	public Transform basePoint;
	Transform t;
	public float speed= 1;
	public float dir = 1;
	public int maxSpeed = 5;
	public float minRot = -45;
	public float maxRot = 45;
	float newSpeed = 1;

	// Use this for initialization
	void Start () {
		// Integer Range excludes the max, so a maxSpeed of 5 gives a starting speed from -5 to 4.
		speed = Random.Range(-maxSpeed, maxSpeed);
		t = transform;
		StartCoroutine(ChangeNewRot());
	}
	
	// Update is called once per frame
	void Update () {
		speed = Mathf.Lerp(speed, newSpeed, 3f * Time.deltaTime);
		float _z = t.localEulerAngles.z;
		// Wraps the 0–360 angle so that 350 becomes -10 before the limit test.
		if (_z < -180) {
			_z += 360f;
		}
		if (_z > 180f) {
			_z -= 360f;
		}
		if (_z >= maxRot || _z <= minRot) {
			// Hitting a limit reverses the speed.
			speed = -speed;
		}
		t.RotateAround(basePoint.position, new Vector3(0, 0, dir), speed * Time.deltaTime);
	}

	IEnumerator ChangeNewRot () {
		while (true) {
			newSpeed = -speed;
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
	}
}
