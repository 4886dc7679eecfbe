/*
 * Restarts a pooled splat on each spawn: components are cached once, both sprites reset to 0.8
 * alpha and play, and unless dontFade is set they fade after 2 s and the object goes back to the
 * GameStuff pool.
 */
using UnityEngine;
using System.Collections;

public class FadeSplats : MonoBehaviour {

	public bool tutorial;
	public bool dontFade;

	tk2dAnimatedSprite s;
	tk2dAnimatedSprite t;
	Transform tr;
	
	public void OnSpawned () {
		if (!tr) {
			tr = transform;
			s = gameObject.GetComponent<tk2dAnimatedSprite>();
			foreach (Transform child in transform) {
				// With several children, t ends up as the last child's sprite.
				t = child.GetComponent<tk2dAnimatedSprite>();
			}
		}
		s.color = new Color(1f, 1f, 1f, .8f);
		t.color = new Color(1f, 1f, 1f, .8f);
		t.Play();
		s.Play();

		StartCoroutine(FadeOut());
	}

	IEnumerator FadeOut () {
		// The one-frame wait means dontFade is read after anything set in the spawn frame.
		yield return null;
		if (dontFade)
			yield break;
		yield return new WaitForSeconds(2f);
		while (s.color.a > 0) {
			float sA = s.color.a;
			float tA = t.color.a;
			sA -= .01f;
			tA -= .01f;
			s.color = new Color(s.color.r, s.color.g, s.color.b, sA);
			t.color = new Color(t.color.r, t.color.g, t.color.b, tA);
			yield return null;
		}
		if (tutorial) {
			Destroy(this);
		}
		s.color = new Color(1f, 1f, 1f, .8f);
		t.color = new Color(1f, 1f, 1f, .8f);
		PoolManager.Pools["GameStuff"].Despawn(tr);
	}

	void OnDespawned () {
		// Clearing the flag makes a reused splat fade by default.
		dontFade = false;
	}
}
