/*
 * Moves a cloud left at a random per-cloud speed and wraps it back to the right once it passes the
 * left bound.
 */
using System;
using UnityEngine;
using System.Collections;

public class Clouds : MonoBehaviour
{
	private Transform t;
	private float _speed;
	
	// Use this for initialization
	void Start () 
	{
		t = transform;
		
		t.position = new Vector3(t.position.x, t.position.y, 8f);
		
		_speed = UnityEngine.Random.Range(0.02f,0.2f);
		
		StartCoroutine(CloudsCheck());
	}
	
	// Update is called once per frame
	void Update () 
	{
		t.position = new Vector3(
			Mathf.MoveTowards(t.position.x,t.position.x-1f, _speed * Time.deltaTime),
			 t.position.y,t.position.z);
	}
	
	IEnumerator CloudsCheck()
	{
		while(true)
		{
			// Checked only every two seconds, so a cloud can overshoot -4.74 briefly before
			// wrapping.
			if(t.position.x < -4.74f)
				t.position = new Vector3(5.6f, t.position.y, t.position.z); // right
			
			yield return new WaitForSeconds(2f);
		}
	}

	
}
