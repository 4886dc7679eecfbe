/*
 * Drives the end screen: Start sizes the camera, hides the four text meshes and marks the screen
 * as played, then FadeIn clears the blocker, starts the monster's routine, reveals the top text,
 * waits for the monster to die, releases both rigidbodies and reveals the bottom text.
 * WobbleExpand, started from outside, pulses the play button and only then enables CheckClick. A
 * tap on a collider tagged "p" runs the squash-and-stretch in Change, whose end triggers FadeOut,
 * which despawns pooled objects and loads Credits. xVal and yVal are shared targets that
 * ExpandPlay or Wobble lerp the button toward.
 */
using System;
using UnityEngine;
using System.Collections;

public class EndScreen : MonoBehaviour {

	public tk2dSprite loadblocker;
	public RateAppCheck _rate;
	public TextMesh _1;
	public TextMesh _2;
	public TextMesh _3;
	public TextMesh _4;
	public Transform play;
	public Monster _monster;
	public Rigidbody _lurch;
	public Rigidbody _lurchBitch;
	public tk2dAnimatedSprite _lurchEyes;
	public tk2dAnimatedSprite _lurchBitchEyes;
	TextMesh[] _topText;
	TextMesh[] _bottomText;
	DontDestroy dontDestroy;
	bool clicked;
	Camera c;
	float xVal = 1;
	float yVal = 1;

	void Start () {
		c = camera;

		float _aspect = c.aspect;
		// An aspect of exactly 0.75 (4:3) gets a smaller orthographic size, 2.65 instead of 3.
		if (_aspect == 0.75f) {
			c.orthographicSize = 2.65f;
		}
		else {
			c.orthographicSize = 3f;
		}

		//start lists
		_topText = new TextMesh[2];
		_topText[0] = _1;
		_topText[1] = _2;
		_bottomText = new TextMesh[2];
		_bottomText[0] = _3;
		_bottomText[1] = _4;

		foreach(TextMesh t in _topText) {
			t.renderer.material.color = new Color(0f, 0f, 0f, 0f);
		}

		foreach(TextMesh t in _bottomText) {
			t.renderer.material.color = new Color(0f, 0f, 0f, 0f);
		}

		dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();

		int _award = PlayerPrefs.GetInt("EndScreenPlayed", 0);
		// AwardPlayer runs only while EndScreenPlayed is still 0, and it sets it to 1 so later
		// visits skip it.
		if (_award == 0) {
			StartCoroutine(AwardPlayer());
		}

		StartCoroutine(FadeIn());
	}

	IEnumerator AwardPlayer () {
		PlayerPrefs.SetInt("EndScreenPlayed", 1);
		yield return null;
	}

	IEnumerator Lurch () {
		// Turning off kinematic and waking the body hands it to physics from this point.
		_lurch.isKinematic = false;
		_lurch.WakeUp();
		while (true) {
		
			_lurchEyes.Play();
			yield return new WaitForSeconds(UnityEngine.Random.Range(.5f, 1.5f));
		}
	}

	IEnumerator LurchBitch () {
		_lurchBitch.isKinematic = false;
		_lurchBitch.WakeUp();
		while (true) {
			
			_lurchBitchEyes.Play();
			yield return new WaitForSeconds(UnityEngine.Random.Range(.5f, 1.5f));
		}
	}

	IEnumerator FadeIn () {

		while (loadblocker.color.a > 0f) {
			loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, loadblocker.color.a - .05f);
			yield return null;
		}

		_monster.StartCoroutine(_monster.EndScreenRoutine());
		yield return new WaitForSeconds(1f);

		// Only the first mesh is tested; both start at 0 and gain 0.05 per frame together, so they
		// reach 1 after about 20 frames.
		while (_topText[0].renderer.material.color.a < 1f) {
			foreach(TextMesh t in _topText) {
				t.renderer.material.color = new Color(0f, 0f, 0f, t.renderer.material.color.a + .05f);
			}
			yield return null;
		}

		// Polls the monster every 0.2 s, so the bottom half may start up to that long after its
		// death.
		while (!_monster.isDead)
			yield return new WaitForSeconds(.2f);

		StartCoroutine(Lurch());
		StartCoroutine(LurchBitch());

		yield return new WaitForSeconds(.5f);

		while (_bottomText[0].renderer.material.color.a < 1f) {
			foreach(TextMesh t in _bottomText) {
				t.renderer.material.color = new Color(0f, 0f, 0f, t.renderer.material.color.a + .05f);
			}
			yield return null;
		}

	}

	IEnumerator FadeOut () {
		while (loadblocker.color.a < 1f) {
			loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, loadblocker.color.a + .05f);
			yield return null;
		}

		// Despawning before the load keeps pooled children of the persistent root from staying
		// active in Credits.
		dontDestroy.DespawnAll();

		Application.LoadLevel("Credits");
	}

	IEnumerator ExpandPlay () {

		// Stops on the first accepted tap, when Wobble takes over the same lerp.
		while (!clicked) {
			play.localScale = Vector3.Lerp(play.localScale, new Vector3(xVal, yVal, 1f), 8f * Time.deltaTime);
			yield return null;
		}
	}

	public IEnumerator WobbleExpand () {

		_rate.EndScreen();

		StartCoroutine(ExpandPlay());

		xVal = 1.2f;
		yield return new WaitForSeconds(.05f);
		yVal = 1.1f;
		yield return new WaitForSeconds(.05f);
		xVal = .9f;
		yield return new WaitForSeconds(.05f);
		yVal = .8f;
		yield return new WaitForSeconds(.05f);
		xVal = 1;
		yield return new WaitForSeconds(.05f);
		yVal = 1;
		yield return new WaitForSeconds(.05f);

		StartCoroutine(CheckClick());
	}

	IEnumerator CheckClick () {
		while (!clicked) {
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = c.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 20)) {
					// The ternary treats a hit with no collider as a miss before the tag is read.
					if (hit.collider ? hit.collider.tag == "p" : false) {
						clicked = true;
						StartCoroutine(Wobble());
						audio.Play();
					}
				}
			}

			yield return null;
		}
	}

	IEnumerator Wobble () {

		StartCoroutine(Change());

		// Never ends on its own; it keeps easing the button until the FadeOut started by Change
		// loads the next scene.
		while (true) {

			play.localScale = Vector3.Lerp(play.localScale, new Vector3(xVal, yVal, 1f), 8f * Time.deltaTime);
			yield return null;
		}

	}

	IEnumerator Change () {
		yVal = 1.45f;
		yield return new WaitForSeconds(.03f);
		xVal = 1.55f;
		yield return new WaitForSeconds(.03f);
		yVal = .5f;
		yield return new WaitForSeconds(.02f);
		xVal = .6f;
		yield return new WaitForSeconds(.04f);
		yVal = 1.4f;
		yield return new WaitForSeconds(.03f);
		xVal = 1.35f;
		yield return new WaitForSeconds(.05f);
		yVal = .65f;
		yield return new WaitForSeconds(.02f);
		xVal = .75f;
		yield return new WaitForSeconds(.03f);
		yVal = 1.18f;
		yield return new WaitForSeconds(.04f);
		xVal = 1.15f;
		yield return new WaitForSeconds(.02f);
		yVal = 1;
		yield return new WaitForSeconds(.04f);
		xVal = 1;
		yield return new WaitForSeconds(.05f);

		StartCoroutine(FadeOut());
	}

}
