/*
 * Moves one pooled leaf. It falls at a speed that eases toward a random target and drifts sideways
 * toward a value picked again every 0.2–0.5 seconds. It also spins toward ±45 degrees per second,
 * depending on its drift direction. OnSpawned sets this up and starts ChangeX, which despawns the
 * leaf once it drops to y ≤ -4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Leaves: MonoBehaviour 
{
	public float ySpeed = 1f;
	public float xSpeed = 1f;
	public float yTarget = 1f;
	float minX = -1f;
	float maxX = 1f;
	float changeSpeed = 1f;
	float newX;
	float yTarg;
	float rot = 1f;
	Transform t;
	
	void OnSpawned () {
		t = transform;
		xSpeed = Random.Range(minX,maxX);
		yTarg = Random.Range(0.2f, 2f);
		StartCoroutine(ChangeX());
	}
	
	void Update () 
	{
		ySpeed = Mathf.Lerp(ySpeed, yTarg, 2f*Time.deltaTime);
		// Lerping from y toward y − ySpeed by deltaTime moves the leaf down about ySpeed ×
		// deltaTime per frame.
		t.position = new Vector3(t.position.x, Mathf.Lerp(t.position.y, t.position.y-ySpeed, 1f*Time.deltaTime), t.position.z);
		t.position += Vector3.right * xSpeed * Time.deltaTime;
		xSpeed = Mathf.Lerp(xSpeed, newX, changeSpeed*Time.deltaTime);
		if (xSpeed < 0) { rot = Mathf.Lerp(rot, -45f, changeSpeed*Time.deltaTime);}
		else {rot = Mathf.Lerp(rot, 45f, changeSpeed*Time.deltaTime);}
		// rot is applied as degrees per second around the z axis.
		t.Rotate(new Vector3(0f, 0f, 1f) * rot * Time.deltaTime);
	}
	
	IEnumerator ChangeX() {
		while (t.position.y > -4f) {
			newX = Random.Range(minX,maxX);
			yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
		}
		PoolManager.Pools["GameStuff"].Despawn(t);
	}
}
