/*
 * Places this object at z -30 on start, keeping x and y.
 */
using UnityEngine;

public class LoadBlockerPosition : MonoBehaviour 
{
	private void Start()
	{
		Transform trans = transform;
		trans.position = new Vector3(trans.position.x, trans.position.y, -30f);
	}
}
