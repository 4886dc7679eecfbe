/*
 * Plays a sound and the heart particles the first time the object assigned as _lurkBitch collides
 * with this object, then starts the end screen's WobbleExpand 1.5 s later.
 */
using UnityEngine;
using System.Collections;

public class LurkEndScreen : MonoBehaviour
{
	public Transform _lurkBitch;
	public ParticleSystem _hearts;
	public EndScreen _endScreen;

	bool done;

	Transform _heartT;
	Vector3 _rot;

	void Start ()
	{
		_heartT = _hearts.transform;
		_rot = _heartT.eulerAngles;
	}
	
	void Update ()
	{
		// Reapplying the Start rotation each frame holds the hearts emitter's orientation fixed.
		_heartT.eulerAngles = _rot;
	}

	IEnumerator OnCollisionEnter(Collision _col)
	{
		if(done == false && _col.transform == _lurkBitch)
		{
			done = true;
			audio.Play();
			_hearts.enableEmission = true;
			_hearts.Play();
			yield return new WaitForSeconds(1.5f);
			_endScreen.StartCoroutine(_endScreen.WobbleExpand());
		}
	}
}
