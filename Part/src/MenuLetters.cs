/*
 * Bobs a menu letter around its starting local position. x swings by up to 0.03 and y by up to
 * 0.05 on separate sine waves, each with a random phase offset and a random speed from 0.4 to 0.8;
 * changeSpeed replaces those speeds with speed1 and speed2.
 */
using UnityEngine;

public class MenuLetters : MonoBehaviour
{
	public bool changeSpeed;

	Transform t;
	float timingOffset, timingOffsetX, origY, origX, speed, speedX;
	public float speed1 = 1, speed2 = 1;

	void Start ()
	{
		t = transform;
		origY = t.localPosition.y;
		origX = t.localPosition.x;
		speed = Random.Range (0.4f, 0.8f);
		speedX = Random.Range (0.4f, 0.8f);
		if (changeSpeed) {
			speed = speed1;
			speedX = speed2;
		}
		timingOffset = Random.value * (Mathf.PI / 2f);
		timingOffsetX = Random.value * (Mathf.PI / 2f);
	}

	void Update ()
	{
		t.localPosition = new Vector3 (origX + Mathf.Sin ((Time.time+timingOffsetX) * speedX) * 0.03f, origY + Mathf.Sin ((Time.time+timingOffset) * speed) * 0.05f,
			t.localPosition.z);
	}
}
