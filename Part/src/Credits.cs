/*
 * Runs the credits screen: Start fades a black blocker sprite out and loops the eye animation at
 * random intervals, and only once the fade finishes does ClickCheck begin polling taps. A tap on
 * the menu collider stops polling and runs a squash-and-stretch on the button, after which FadeOut
 * covers the screen and loads MainMenu; the other two colliders open external pages and polling
 * continues. ChangeScale writes target scales into xVal and yVal on a timed schedule while
 * HitButton lerps toward them each frame, and the moving flag is what ends HitButton.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour {

	public Collider _menuCollider;
	public Collider _websiteCollider;
	public Collider _moreGamesCollider;
	public tk2dAnimatedSprite _lurchEyes;
	public tk2dSprite _loadBlocker;
	bool clicked;
	bool moving;
	float xVal = 1;
	float yVal = 1;
	float speedX = 5;
	float speedY = 5;

	void Start () {
	
		StartCoroutine(FadeIn());
		StartCoroutine(LurchEyes());

	}
	
	IEnumerator ClickCheck () {
		
		Camera _cam = camera;

		// Only the menu button sets clicked, so it is the sole way out of this loop.
		while (!clicked) {
			if (Input.GetMouseButtonDown(0)) {
				Ray _ray = _cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit _hit;
				if (Physics.Raycast(_ray, out _hit, 20)) {
					if (_hit.collider == _menuCollider) {
						clicked = true;
						StartCoroutine(HitButton());
						
					}
					else if (_hit.collider == _moreGamesCollider) {
						Application.OpenURL("market://search?q=BrileZo Games");
					}
					else if (_hit.collider == _websiteCollider) {
						Application.OpenURL("http://www.ratjargames.com");
					}
				}
			}

			yield return null;
		}
	}

	IEnumerator LurchEyes () {
		while (true) {
			_lurchEyes.Play();

			float _wait = Random.Range(.3f, 1.3f);
			yield return new WaitForSeconds(_wait);
		}
	}

	IEnumerator FadeIn () {
		// Alpha drops 0.1 per frame, so a fully opaque blocker clears in about ten frames.
		while (_loadBlocker.color.a > 0f) {
			float newAlpha = _loadBlocker.color.a-0.1f;
			_loadBlocker.color = new Color(0, 0, 0, newAlpha);		
			yield return null;
		}

		StartCoroutine(ClickCheck());
	}

	IEnumerator FadeOut () {
		while (_loadBlocker.color.a < 1) {
			float newAlpha = _loadBlocker.color.a+.1f;
			_loadBlocker.color = new Color(0, 0, 0, newAlpha);		
			yield return null;
		}

		Application.LoadLevel("MainMenu");
	}
	
	IEnumerator HitButton () {

			// The scaled object is the collider's grandparent, so the collider and its parent
			// scale with it.
			Transform button = _menuCollider.transform.parent.parent;


			audio.Play();

			moving = true;
			StartCoroutine(ChangeScale());

			while (moving) {
				// Each axis closes a fraction speed*deltaTime of its remaining gap per frame, e.g.
				// 5 * 0.0167 ≈ 8% at 60 fps.
				button.localScale = new Vector3(Mathf.Lerp(button.localScale.x, xVal, speedX * Time.deltaTime), Mathf.Lerp(button.localScale.y, yVal, speedY * Time.deltaTime), button.localScale.z);
				yield return null;
			}

			StartCoroutine(FadeOut());
	}
	
	IEnumerator ChangeScale () {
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
		yield return new WaitForSeconds(.1f);
		moving = false;
	}
}
