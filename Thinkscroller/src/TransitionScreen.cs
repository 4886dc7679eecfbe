/*
 * Tweens a color filter toward a preset tint picked by targFilter while a black blocker sprite
 * fades out, then waits for input. A/Space or B/Escape plays the attached audio and bounces a
 * panel's scale. The panel is the menu panel when B/Escape is used. The blocker then fades back in
 * and nextLevel or "MainMenu" loads. Begin and ChangeScaleButton share _xVal and _yVal: Begin
 * changes these target values in steps, and ChangeScaleButton lerps the panel toward them every
 * frame.
 */
using UnityEngine;
using System.Collections;

//Used to handle over- and end transitions

public class TransitionScreen : MonoBehaviour 
{
	public Transform beginPanel;
	public Transform menuPanel;
	public tk2dSprite loadBlocker;
	public tk2dSprite colorFilter;

	public string nextLevel;
	public int targFilter;

	private float _xVal;
	private float _yVal;

	private bool _clicked;
	private bool _targetMenu;

	private Color targColorFilter;

	void Start () 
	{
		// Both coroutines run side by side; the filter tween itself starts only after a one-second
		// wait.
		StartCoroutine(SetFilter(targFilter));
		StartCoroutine(FadeIn());
	}

	//Sets color filter depending on int submitted
	IEnumerator SetFilter(int n)
	{
		// Cases 2 and 3 first snap the filter to the previous case's tint, so the tween continues
		// from it. Any other n leaves the target at transparent black.
		switch(n)
		{
		case 0:
			targColorFilter = new Color(0, 0, 0, 0);
			break;
		case 1:
			targColorFilter = new Color32(81, 23, 80, 66);
			break;
		case 2:
			colorFilter.color = new Color32(81, 23, 80, 66);
			targColorFilter = new Color32(119, 74, 0, 61);
			break;
		case 3:
			colorFilter.color = new Color32(119, 74, 0, 61);
			targColorFilter = new Color32(50, 65, 80, 86);
			break;
		}

		yield return new WaitForSeconds(1);

		while(colorFilter.color != targColorFilter)
		{
			colorFilter.color = Color.Lerp(colorFilter.color, targColorFilter, 1*Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator FadeIn()
	{
		while(loadBlocker.color.a > 0)
		{
			// Alpha drops 0.1 per frame, so from 1 the blocker clears in about ten frames before
			// input is polled.
			loadBlocker.color = new Color(0f, 0f, 0f, loadBlocker.color.a - 0.1f);
			yield return null;
		}

		StartCoroutine(CheckClicks());
	}
	
	IEnumerator CheckClicks()
	{
		// Setting _clicked ends polling after the first press, so Begin starts once.
		while(!_clicked)
		{
			if(Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space))
			{
				_clicked = true;
				StartCoroutine(Begin());					
			}
			else if (Input.GetButtonDown("B") || Input.GetKeyDown(KeyCode.Escape))
			{
				_clicked = true;
				_targetMenu = true;

				// Swapping beginPanel makes ChangeScaleButton animate the menu panel instead.
				beginPanel = menuPanel;

				StartCoroutine(Begin());
			}
				
			yield return null;
		}
	}
	
	//Transition animation, b/c its fun!
	IEnumerator Begin ()
	{
		audio.Play();

		StartCoroutine(ChangeScaleButton());

		// Targets alternate between x and y every 0.05 s with shrinking overshoot, so the panel
		// wobbles and settles at scale 1,1.
		_xVal = 1.5f;
		yield return new WaitForSeconds(0.05f);
		_yVal = 1.6f;
		yield return new WaitForSeconds(0.05f);
		_xVal = 0.6f;
		yield return new WaitForSeconds(0.05f);
		_yVal = 0.7f;
		yield return new WaitForSeconds(0.05f);
		_xVal = 1.4f;
		yield return new WaitForSeconds(0.05f);
		_yVal = 1.3f;
		yield return new WaitForSeconds(0.05f);
		_xVal = 0.7f;
		yield return new WaitForSeconds(0.05f);
		_yVal = 0.8f;
		yield return new WaitForSeconds(0.05f);
		_xVal = 1.1f;
		yield return new WaitForSeconds(0.05f);
		_yVal = 1.05f;
		yield return new WaitForSeconds(0.05f);
		_xVal = 1f;
		yield return new WaitForSeconds(0.05f);
		_yVal = 1f;

		StartCoroutine(FadeOut(_targetMenu));
	}
	
	IEnumerator ChangeScaleButton()
	{
		// This loop has no exit; it keeps lerping until the level loads.
		while(true)
		{
			beginPanel.localScale = Vector3.Lerp(beginPanel.localScale, 
			                                     new Vector3(_xVal, _yVal, 1),4*Time.deltaTime);
			yield return null;
		}
	}
	
	IEnumerator FadeOut(bool isMenu)
	{
		while(loadBlocker.color.a < 1)
		{
			loadBlocker.color = new Color(0f, 0f, 0f, loadBlocker.color.a + 0.1f);
			yield return null;
		}
		
		// isMenu carries _targetMenu, which is set only by B/Escape.
		if(isMenu)
		{
			Application.LoadLevel("MainMenu");
		}
		else
		{
			Application.LoadLevel(nextLevel);
		}
	}
}
