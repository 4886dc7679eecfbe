/*
 * Shows a timed splash screen. It fades a black blocker sprite out, holds for three seconds, fades
 * the blocker back in, then starts the music fade-in and loads the main menu. Meanwhile the eyes
 * animation replays at random intervals.
 */
using UnityEngine;
using System.Collections;

public class Headphones : MonoBehaviour {

	public tk2dAnimatedSprite _lurchEyes;
	public tk2dSprite _loadBlocker;
	private BGM bgm;

	// Use this for initialization
	void Start () {
		bgm = GameObject.FindGameObjectWithTag("bgm").GetComponent<BGM>();
		StartCoroutine(Fade());
		StartCoroutine(LurchEyes());
	}

	IEnumerator LurchEyes() {
		while(true){
			_lurchEyes.Play();
			float _wait = Random.Range(0.3f, 1.3f);
			yield return new WaitForSeconds(_wait);
		}
	}

	IEnumerator Fade() {
		// Alpha drops by 0.1 per frame, so the fade lasts about ten frames; the loop stops once
		// alpha is zero or below.
		while(_loadBlocker.color.a > 0) {
			float newAlpha = _loadBlocker.color.a - .1f;
			_loadBlocker.color = new Color(0f, 0f, 0f, newAlpha);
			yield return null;
		}

		yield return new WaitForSeconds(3f);

		while(_loadBlocker.color.a < 1) {
			float newAlpha = _loadBlocker.color.a + .1f;
			_loadBlocker.color = new Color(0f, 0f, 0f, newAlpha);
			yield return null;
		}

		// The fade-in coroutine is hosted on the BGM component rather than on this object.
		bgm.StartCoroutine(bgm.FadeIn());
		Application.LoadLevel("MainMenu");
	}
}
