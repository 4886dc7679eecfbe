/*
 * Animates an end-of-level panel. On spawn every element is collapsed to zero scale, then
 * staggered coroutines pop the elements in with a squash-and-stretch bounce. Coroutines only set
 * per-element target scales, and Update eases each transform toward its target every frame. A
 * panel with an assigned next text is treated as a win, which adds stars and two more buttons.
 * Control's winLoseButtonContinue flag is raised once a pop-in or a button bounce has finished.
 */
using UnityEngine;
using System.Collections;

public class WinLoseMenu : MonoBehaviour
{

	public Transform scoreT;
	public Transform quitT;
	public Transform retryT;
	public Transform nextT;
	public Transform fb;
	public Transform tw;
	public tk2dSprite star1;
	public tk2dSprite star2;
	public tk2dSprite star3;
	public TextMesh scoreField;
	public TextMesh score;
	public TextMesh quit;
	public TextMesh retry;
	public TextMesh next;
	/// <summary>
	/// Set in the inspector and only picks a random lose message. isWin is separate and comes from
	/// whether next is assigned.
	/// </summary>
	public bool isLose;
	private Control cScript;
	private bool isWin;
	private bool chosen;
	/// <summary>
	/// Target scales: xVal/yVal serve the score panel and later the chosen button; Q is quit, R is
	/// retry, N is next, and F and T are fb and tw.
	/// </summary>
	private float xVal;
	private float yVal;
	private float xValQ;
	private float yValQ;
	private float xValR;
	private float yValR;
	private float xValN;
	private float yValN;
	private float xValF;
	private float yValF;
	private float xValT;
	private float yValT;
	/// <summary>
	/// The button picked by ChosenButton; Update skips it so that only Chose moves it.
	/// </summary>
	private Transform targ;
	/// <summary>
	/// Each frame closes speed × deltaTime of the gap, about 0.2 of it at 60 fps.
	/// </summary>
	private float speed = 12;

	/// <summary>
	/// Clears every flag, target and scale so the pop-in starts from zero, then starts Expand.
	/// </summary>
	void OnSpawned ()
	{
		cScript = Camera.main.GetComponent<Control>();
		float aR = Camera.main.aspect;
		// A 4:3 screen (aspect exactly 0.75) gets the whole panel enlarged 1.56 times; other
		// aspects keep their scale.
		if (aR == 0.75f)
		{
			transform.localScale = new Vector3(1.56f, 1.56f, 1);
		}
		isWin = false;
		chosen = false;
		targ = null;
		xVal = 0;
		yVal = 0;
		xValQ = 0;
		yValQ = 0;
		xValR = 0;
		yValR = 0;
		xValN = 0;
		yValN = 0;
		xValF = 0;
		yValF = 0;
		xValT = 0;
		yValT = 0;
		scoreT.localScale = new Vector3(0, 0, 1);
		quitT.localScale = new Vector3(0, 0, 1);
		retryT.localScale = new Vector3(0, 0, 1);
		// An assigned next text marks the win layout. next, fb and tw also start at zero, the
		// score text is blanked and the stars are made fully transparent.
		if (next)
		{
			nextT.localScale = new Vector3(0, 0, 1);
			fb.localScale = new Vector3(0, 0, 1);
			tw.localScale = new Vector3(0, 0, 1);
			score.text = null;
			isWin = true;
			star1.color = new Color(1, 1, 1, 0);
			star2.color = new Color(1, 1, 1, 0);
			star3.color = new Color(1, 1, 1, 0);
		}
		if (isLose)
		{
			LoseText();
		}
		StartCoroutine(Expand());
	}

	/// <summary>
	/// Waits one second, then fades in n stars in order. Each star gains 0.1 alpha per frame until
	/// it reaches 1, so a star starting at 0 takes about ten frames. An n of 0 shows none, and any
	/// n above 3 acts as 3.
	/// </summary>
	public IEnumerator FadeStars (int n)
	{
		yield return new WaitForSeconds(1);
		if (n >= 1)
		{
			while(star1.color.a < 1)
			{
				float colA = star1.color.a;
				colA += 0.1f;
				star1.color = new Color (star1.color.r, star1.color.g, star1.color.b, colA);
				yield return null;
			}
		}
		if (n >= 2)
		{
			while(star2.color.a < 1)
			{
				float colA = star2.color.a;
				colA += 0.1f;
				star2.color = new Color (star2.color.r, star2.color.g, star2.color.b, colA);
				yield return null;
			}
		}
		if (n >= 3)
		{
			while(star3.color.a < 1)
			{
				float colA = star3.color.a;
				colA += 0.1f;
				star3.color = new Color (star3.color.r, star3.color.g, star3.color.b, colA);
				yield return null;
			}
		}
	}

	void Update ()
	{
		// Once a button is chosen, xVal/yVal drive that button instead, so the score panel stops
		// easing.
		if (!chosen)
		{
			scoreT.localScale = Vector3.Lerp(scoreT.localScale, new Vector3(xVal, yVal, 1), speed * Time.deltaTime);
		}
		// The chosen button is left to Chose.
		if (targ != quitT)
			quitT.localScale = Vector3.Lerp(quitT.localScale, new Vector3(xValQ, yValQ, 1), speed * Time.deltaTime);
		if (targ != retryT)
			retryT.localScale = Vector3.Lerp(retryT.localScale, new Vector3(xValR, yValR, 1), speed * Time.deltaTime);

		// fb, tw and next move only in the win layout. In a lose panel their targets may change,
		// but the transforms stay where they are.
		if (isWin)
		{
			fb.localScale = Vector3.Lerp(fb.localScale, new Vector3(xValF, yValF, 1), speed * Time.deltaTime);
			tw.localScale = Vector3.Lerp(tw.localScale, new Vector3(xValT, yValT, 1), speed * Time.deltaTime);
			if (targ != nextT)
				nextT.localScale = Vector3.Lerp(nextT.localScale, new Vector3(xValN, yValN, 1), speed * Time.deltaTime);
		}
	}

	private void LoseText()
	{
		// Integer Random.Range excludes the upper bound, so rn is 0, 1 or 2 and one case always
		// matches.
		int rn = Random.Range (0, 3) ;
		
		switch (rn)
		{
		case 0:
			scoreField.text = "Try again!";
			break;
		case 1:
			scoreField.text = "Keep trying!";
			break;
		case 2:
			scoreField.text = "You lose!";
			break;
		}
	}

	/// <summary>
	/// n must be 1, 2 or 3, picking quit, retry or next, because Chose dereferences targ. The
	/// picked button then bounces in 0.02 s steps, about 0.28 s in total, before Control may
	/// continue.
	/// </summary>
	public IEnumerator ChosenButton (int n)
	{
		switch (n)
		{
		case 1:
			targ = quitT;
			break;
		case 2:
			targ = retryT;
			break;
		case 3:
			targ = nextT;
			break;
		}
		StartCoroutine(Chose());

		xVal = 0.8f;
		
		yield return new WaitForSeconds (0.02f);
		
		yVal = 0.7f;
		
		yield return new WaitForSeconds (0.02f);
		
		xVal = 1.2f;
		
		yield return new WaitForSeconds (0.02f);
		
		yVal = 1.1f;
		
		yield return new WaitForSeconds (0.02f);
		
		xVal = 0.8f;
		
		yield return new WaitForSeconds (0.02f);
		
		yVal = 0.9f;
		
		yield return new WaitForSeconds (0.02f);
		
		xVal = 1.1f;
		
		yield return new WaitForSeconds (0.02f);
		
		yVal = 1.05f;
		
		yield return new WaitForSeconds (0.02f);
		
		xVal = 0.95f;
		
		yield return new WaitForSeconds (0.02f);
		
		yVal = 0.85f;
		
		yield return new WaitForSeconds (0.02f);
		
		xVal = 1;
		
		yield return new WaitForSeconds (0.02f);
		
		yVal = 1;

		yield return new WaitForSeconds (0.06f);

		cScript.winLoseButtonContinue = true;
	}

	/// <summary>
	/// Eases targ every frame for as long as chosen stays true. Within this class only OnSpawned
	/// clears chosen.
	/// </summary>
	private IEnumerator Chose()
	{
		chosen = true;
		while (chosen)
		{
			targ.localScale = Vector3.Lerp(targ.localScale, new Vector3(xVal, yVal, 1), speed * Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// Staggers the pop-ins 0.15 s apart: score, quit and retry, then next, fb and tw for a win, or
	/// next alone for a loss.
	/// </summary>
	private IEnumerator Expand ()
	{
		StartCoroutine(ChangeScale());

		yield return new WaitForSeconds (0.15f);

		StartCoroutine(ChangeQuitScale());

		yield return new WaitForSeconds (0.15f);

		StartCoroutine(ChangeRetryScale());
		if (isWin)
		{
			yield return new WaitForSeconds (0.15f);

			StartCoroutine(ChangeNextScale());

			yield return new WaitForSeconds (0.15f);

			StartCoroutine(ChangeFBScale());

			yield return new WaitForSeconds (0.15f);

			StartCoroutine(ChangeTwScale());
		}
		else if (!isWin)
		{
			yield return new WaitForSeconds (0.15f);
			
			StartCoroutine(ChangeNextScale());
		}
	}

	/// <summary>
	/// Bounces the score panel over ten 0.04 s steps (0.4 s) and settles at 1. In a win it then
	/// starts Control's score scroll after a further 0.06 s.
	/// </summary>
	private IEnumerator ChangeScale()
	{
		xVal = 1.2f;

		yield return new WaitForSeconds (0.04f);

		yVal = 1.3f;

		yield return new WaitForSeconds (0.04f);

		xVal = 0.8f;

		yield return new WaitForSeconds (0.04f);

		yVal = 0.7f;

		yield return new WaitForSeconds (0.04f);

		xVal = 1.1f;

		yield return new WaitForSeconds (0.04f);

		yVal = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		xVal = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yVal = 0.9f;
		
		yield return new WaitForSeconds (0.04f);
		
		xVal = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yVal = 1.05f;
		
		yield return new WaitForSeconds (0.04f);
		
		xVal = 1;
		
		yVal = 1;

		yield return new WaitForSeconds (0.06f);

		if (isWin)
		{
			cScript.StartCoroutine(cScript.ScrollScore());
		}
	}

	private IEnumerator ChangeQuitScale()
	{
		xValQ = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValQ = 1.3f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValQ = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValQ = 0.7f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValQ = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValQ = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValQ = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValQ = 0.9f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValQ = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValQ = 1.05f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValQ = 1;
		
		yValQ = 1;
	}

	private IEnumerator ChangeRetryScale()
	{
		xValR = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValR = 1.3f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValR = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValR = 0.7f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValR = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValR = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValR = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValR = 0.9f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValR = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValR = 1.05f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValR = 1;
		
		yValR = 1;

		// In a lose panel retry is the last button that visibly pops, so it also raises the
		// continue flag here.
		if (!isWin)
		{
			cScript.winLoseButtonContinue = true;
		}
	}

	/// <summary>
	/// The flag is raised in both layouts. In a loss this starts 0.15 s after retry and finishes
	/// last.
	/// </summary>
	private IEnumerator ChangeNextScale()
	{
		xValN = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValN = 1.3f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValN = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValN = 0.7f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValN = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValN = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValN = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValN = 0.9f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValN = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValN = 1.05f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValN = 1;
		
		yValN = 1;

		cScript.winLoseButtonContinue = true;
	}

	/// <summary>
	/// fb and tw repeat the same bounce on their own targets and also raise the continue flag when
	/// done.
	/// </summary>
	public IEnumerator ChangeFBScale()
	{
		xValF = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValF = 1.3f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValF = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValF = 0.7f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValF = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValF = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValF = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValF = 0.9f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValF = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValF = 1.05f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValF = 1;
		
		yValF = 1;

		cScript.winLoseButtonContinue = true;
	}

	public IEnumerator ChangeTwScale()
	{
		xValT = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValT = 1.3f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValT = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValT = 0.7f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValT = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValT = 1.2f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValT = 0.8f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValT = 0.9f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValT = 1.1f;
		
		yield return new WaitForSeconds (0.04f);
		
		yValT = 1.05f;
		
		yield return new WaitForSeconds (0.04f);
		
		xValT = 1;
		
		yValT = 1;

		cScript.winLoseButtonContinue = true;
	}
}
