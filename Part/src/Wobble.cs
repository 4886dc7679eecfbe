/*
 * Gives a tk2d sprite, and optionally a child sprite, a jelly wobble. Update eases both scales
 * toward a shared target pair at 2 × deltaTime per frame. ChangeScale steps that pair through
 * alternating stretches.
 */
using UnityEngine;
using System.Collections;

public class Wobble : MonoBehaviour
{
	public bool wobbleChild;
	public tk2dSprite child;
	private tk2dSprite t;
	private float yVal = 1;
	private float xVal = 1;

	void Start ()
	{
		t = GetComponent<tk2dSprite>();
	}
	
	void Update ()
	{
		t.scale = Vector3.Lerp(t.scale, new Vector3(xVal, yVal, 1), 2f * Time.deltaTime);
		if (wobbleChild)
			child.scale = Vector3.Lerp(child.scale, new Vector3(xVal, yVal, 1), 2f * Time.deltaTime);
	}

	/// <summary>
	/// Each step sets only one axis. The waits add up to 0.35 s, after which both targets are back
	/// at 1. child must be assigned whenever wobbleChild is true.
	/// </summary>
	public IEnumerator ChangeScale()
	{
		yVal = 1.45f;
		
		yield return new WaitForSeconds (0.03f);
		
		xVal = 1.55f;
		
		yield return new WaitForSeconds (0.03f);
		
		yVal = 0.5f;
		
		yield return new WaitForSeconds (0.02f);
		
		xVal = 0.6f;
		
		yield return new WaitForSeconds (0.04f);
		
		yVal = 1.4f;
		
		yield return new WaitForSeconds (0.03f);
		
		xVal = 1.35f;
		
		yield return new WaitForSeconds (0.05f);
		
		yVal = 0.65f;
		
		yield return new WaitForSeconds (0.02f);
		
		xVal = 0.75f;
		
		yield return new WaitForSeconds (0.03f);
		
		yVal = 1.18f;
		
		yield return new WaitForSeconds (0.04f);
		
		xVal = 1.15f;
		
		yield return new WaitForSeconds (0.02f);
		
		yVal = 1f;
		
		yield return new WaitForSeconds (0.04f);
		
		xVal = 1f;
	}
}
