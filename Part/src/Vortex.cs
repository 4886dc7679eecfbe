/*
 * Teleports an object tagged "b" between two paired portals: entering one shrinks the object,
 * moves it to the partner's x and y, and the partner grows it back. On entry both portals' open
 * flags are cleared so neither one triggers again during the transfer. The partner reopens itself
 * once the object has grown back.
 */
using UnityEngine;
using System.Collections;

public class Vortex : MonoBehaviour
{
	public GameObject otherVortex;
	public ParticleSystem smokeIn;
	public ParticleSystem smokeOut;
	public AudioClip vorIn;
	public AudioClip vorOut;
	private AudioSource aud;
	private Vortex otherScript;
	public bool open = true;

	void Start () 
	{
		aud = audio;
		otherScript = otherVortex.GetComponent <Vortex>();
		smokeIn.Clear();
		smokeOut.Clear();
	}

	/// <summary>
	/// Unity runs this as a coroutine. Shrinking by 0.2 per frame from a scale of 0.8 takes about
	/// four frames. The z scale and z position are left unchanged.
	/// </summary>
	IEnumerator OnTriggerEnter (Collider other)
	{
		if (open == true && other.tag == "b")
		{
			open = false;
			otherScript.open = false;
			Transform bT = other.transform;
			smokeIn.Play();
			aud.clip = vorIn;
			aud.Play();

			while (bT.localScale.x > 0.0f)
			{
				bT.localScale = new Vector3 ((bT.localScale.x - 0.2f), (bT.localScale.y - 0.2f), bT.localScale.z);
				yield return null;
			}

			Vector3 otherPos = otherVortex.transform.position;
			bT.position = new Vector3 (otherPos.x, otherPos.y, bT.position.z);

			otherScript.StartCoroutine(otherScript.SizeUp(bT));

			open = true;
		}
	}

	IEnumerator SizeUp (Transform bT)
	{
		bT.rigidbody.isKinematic = true;
		aud.clip = vorOut;
		aud.Play();
		Rigidbody bTC = bT.GetComponent<Rigidbody>();
		bTC.isKinematic = true;
		smokeOut.Play();
		while (bT.localScale.x < 0.8f)
		{
			bT.localScale = new Vector3 ((bT.localScale.x + 0.1f), (bT.localScale.y + 0.1f), bT.localScale.z);
			yield return null;
		}
		bT.rigidbody.isKinematic = false;
		bTC.isKinematic = false;
		bTC.WakeUp();
		open = true;
	}


}
