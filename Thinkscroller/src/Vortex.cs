/*
 * Teleports objects tagged b between two paired vortices. The entered vortex shrinks the object to
 * nothing and moves it to its partner's x and y, and the partner grows it back with physics
 * paused. Both vortices close for the trip so neither retriggers, and each reopens after its own
 * part finishes.
 */
using UnityEngine;
using System.Collections;

public class Vortex : MonoBehaviour {

	public GameObject otherVortex;
	public ParticleSystem smokeIn;
	public ParticleSystem smokeOut;
	AudioSource aud;
	public AudioClip vorIn;
	public AudioClip vorOut;
	public bool open = true;

	Vortex otherScript;

	void Start () {
		aud = audio;
		otherScript = otherVortex.GetComponent<Vortex>();
		smokeIn.Clear ();
		smokeOut.Clear ();
	}

	/// <summary>
	/// Unity runs this trigger handler as a coroutine, so the shrink spans frames; scale drops 0.2
	/// per frame, so 0.8 takes about four frames.
	/// </summary>
	IEnumerator OnTriggerEnter(Collider other) {
		if (open == true) {
			if (other.tag == "b") {
				open = false;
				otherScript.open = false;
				Transform bT = other.transform;
				smokeIn.Play ();
				aud.clip = vorIn;
				aud.Play ();
				while(bT.localScale.x > 0) {
					bT.localScale = new Vector3(bT.localScale.x - 0.2f, bT.localScale.y - 0.2f, bT.localScale.z);
					yield return null;
				}
				Vector3 otherPos = otherVortex.transform.position;
				bT.position = new Vector3(otherPos.x, otherPos.y, bT.position.z);
				// Started on the partner's script, so the growth runs there and reopens the
				// partner when done.
				otherScript.StartCoroutine(otherScript.SizeUp(bT));
				open = true;
			}
		}
	}

	IEnumerator SizeUp(Transform bT) {
		// Kinematic while growing so physics doesn't move the object before it reaches 0.8 scale;
		// WakeUp then lets it move at once.
		bT.rigidbody.isKinematic = true;
		aud.clip = vorOut;
		aud.Play ();
		Rigidbody bTC = bT.GetComponent<Rigidbody>();
		bTC.isKinematic = true;
		smokeOut.Play ();
		while (bT.localScale.x < 0.8f) {
			bT.localScale = new Vector3(bT.localScale.x + 0.1f, bT.localScale.y + 0.1f, bT.localScale.z);
			yield return null;
		}
		bT.rigidbody.isKinematic = false;
		bTC.isKinematic = false;
		bTC.WakeUp ();
		open = true;
	}
}
