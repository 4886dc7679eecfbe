using UnityEngine;
using System.Collections;

public class Eyes : MonoBehaviour {
	public Transform eye;
	public Transform pupil;
	public Transform target;
	public Transform t1, t2, t3, t4;
	public Transform lurch;
	public Transform nullTarget;
	public GameObject _lurch;
	public Eyes s2, s3, s4;
	public float radius = 0.2f;
	public float minSize = 0.5f;
	public float maxSize = 0.8f;
	private Vector3 distanceToTarget = new Vector3(0, 0, 0);
	private Vector3 finalPupilPosition = new Vector3(0, 0, 0);
	private float pupilTarg;
	public bool endScreen;
	public bool isTut;
	public bool isMainMenu;
	public bool isS1;
	public tk2dAnimatedSprite blink;
	private Transform[] t;
	private Eyes[] smallEyes;

	// Use this for initialization
	IEnumerator Start () {
		// Waits two frames before reading references, so Run and Size only start after target has
		// been set.
		yield return null;
		yield return null;
		if(!_lurch && !endScreen)
		{
			_lurch = lurch.gameObject;
		}
		// This overrides any pupil assigned in the inspector, so this object itself always moves.
		pupil = transform;
		pupilTarg = 1f;
		StartCoroutine(Blink());

		if(isMainMenu)
		{
			t = new Transform[4];
			t[0] = t1;
			t[1] = t2;
			t[2] = t3;
			t[3] = t4;
			StartCoroutine(ChangeTarget());
		}
		if(isS1)
		{
			smallEyes = new Eyes[3];
			smallEyes[0] = s2;
			smallEyes[1] = s3;
			smallEyes[2] = s4;
		}
		if(!endScreen)
		{
			target = lurch;
		}
		else
		{
			target = nullTarget;
		}
		StartCoroutine(Run());
		StartCoroutine(Size());
	}

	IEnumerator Run () {
		bool hasChangedTarget = false;
		while(true)
		{
			//If lurch dies, look at a random point
			if(!endScreen && !_lurch.activeInHierarchy && !hasChangedTarget)
			{
				// The flag is never reset, so the switch to random points happens once per life of
				// this component.
				hasChangedTarget = true;
				StartCoroutine(Check(nullTarget));
			}
			//Get the distance between the eye and the target
			//Limits and caps the vector, so that the pupil doesn't go too far away from the original pupil position
			distanceToTarget = target.position - eye.position;
			// The offset is capped at radius; with radius 0.2 and a target 3 units away, the pupil
			// sits 0.2 from the eye centre.
			distanceToTarget = Vector3.ClampMagnitude(distanceToTarget, radius);
			finalPupilPosition = eye.position + distanceToTarget;
			
			//LERPs the pupil gameobject to reach the target position
			//Scale it too, if necessary.
			pupil.position = Vector3.Lerp(pupil.position, new Vector3(finalPupilPosition.x, finalPupilPosition.y, pupil.position.z), 5f * Time.deltaTime);
			pupil.localScale = Vector3.Lerp(pupil.localScale, new Vector3(pupilTarg, pupilTarg, 1), 10f * Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator Size () {
		while(true)
		{
			pupilTarg = Random.Range(minSize, maxSize);
			yield return new WaitForSeconds(Random.Range(0.5f, 2f));
		}
	}

	//Code for blinking
	IEnumerator Blink () {
		while(true)
		{
			blink.Play();
			yield return new WaitForSeconds(Random.Range(2f, 4f));
		}
	}

	//Code for changing the target when not in a game
	IEnumerator ChangeTarget() {
		while(true)
		{
			// The integer overload excludes the upper bound, giving indices 0 to 3.
			target = t[Random.Range(0, t.Length)];
			yield return new WaitForSeconds(Random.Range(1.2f, 3.5f));
		}
	}

	//Code to check maybe change target depending on whether main character is present
	public IEnumerator Check(Transform newTarg) {
		target = newTarg;
		if(isS1)
		{
			foreach(Eyes s in smallEyes)
			{
				s.StartCoroutine(s.Check(target));
			}
		}

		// Runs until the target is deactivated, then the eye returns to lurch.
		while(target.gameObject.activeInHierarchy)
		{
			if(target != lurch)
			{
				// Unity's Random.Range accepts the bounds in either order, so y lands between -0.5
				// and 10.
				nullTarget.position = new Vector3(Random.Range(-5f, 5f), Random.Range(10f, -0.5f), nullTarget.position.z);
				yield return new WaitForSeconds(Random.Range(0.5f, 2.5f));
			}
			yield return null;
		}
		target = lurch;
	}
}
