/*
 * Scrolls a cloud left at a random speed at depth 8 and wraps it across the screen edge.
 */
using UnityEngine;
using System.Collections;

public class Clouds : MonoBehaviour 
{
	private Transform t;
	private float _speed;

	void Start () 
	{
		t											=	transform;
		t.position									=	new Vector3(t.position.x, t.position.y, 8);
		_speed										=	Random.Range(.02f, .2f);
		
		StartCoroutine(CloudsCheck());
	}
	
	void Update()
	{
		t.position									=	new Vector3(Mathf.MoveTowards(t.position.x, t.position.x - 1, _speed * Time.deltaTime), t.position.y, t.position.z);
	}
	
	IEnumerator CloudsCheck(){
		while(true){
			// Checked only every 2 s, so a cloud can drift up to 0.4 units past the edge before
			// jumping back.
			if(t.position.x < -3.33f) t.position	=	new Vector3(3.33f, t.position.y, t.position.z);
			yield return new WaitForSeconds(2);
		}
	}
}
