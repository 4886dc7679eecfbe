/*
 * Runs a paged tutorial screen where each page is reached by easing a scrolling container's y
 * position toward a per-page target. Each page has a cage the player can turn in 45-degree steps
 * with the shoulder buttons or arrow keys. Update reads input and drives the scroll and cage
 * easing every frame. Coroutines handle the delayed page change, a squash-and-stretch button
 * bounce, a repeating countdown and the black fade in and out. Leaving with the back key returns
 * to the main menu, and pressing play on the last page loads the level select. Both exits fade out
 * and call DespawnAll on the object tagged GS before loading.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {

	float timeLeft = 15.0f;
	public Transform scrollable;
	public tk2dSprite loadBlocker;
	public Transform playT;
	public Collider playCol;
	public Transform bg;
	public Transform grass;
	public Transform playText;
	public Transform startT;
	public Transform startCol;
	public TextMesh p1Time;

	public AudioSource menuAud;
	public Transform menuT;

	// ARROW KEYS FOR CAGE ROTATION
	public Transform p1Cage;
	public Transform p2Cage;
	public Transform p3Cage;
	public Transform p4Cage;
	public Transform p5Cage;
	public Transform p6Cage;
	public Transform p7Cage;
	public Transform p8Cage;

	public AudioClip creak1;
	public AudioClip creak2;
	public AudioClip creak3;
	public AudioClip creak4;
	public AudioClip creak5;
	public AudioClip creak6;
	public AudioClip creak7;
	public AudioClip creak8;
	public AudioClip creak9;
	public AudioClip creak10;
	public AudioClip creak11;
	public AudioClip creak12;
	public AudioClip creak13;
	public AudioClip creak14;
	public AudioClip creak15;
	public AudioClip bubble1;
	public AudioClip bubble2;
	AudioClip[] bubbles;
	AudioClip rBubble;
	AudioSource cageAud;

	AudioClip[] creaks;
	AudioClip rCreak;

	int cageRot = 0;
	int newAngle = 0;

	float xVal, yVal;

	/// <summary>
	/// Y positions the scrollable container eases to for pages 0 to 8; nextPPos holds the one for
	/// the page in currPPos.
	/// </summary>
	float p0Pos = -12.7f;
	float p1Pos = -1.5f;
	float p2Pos = 8.6f;
	float p3Pos = 18.58f;
	float p4Pos = 28.1f;
	float p5Pos = 36.0f;
	float p6Pos = 46.2f;
	float p7Pos = 56.6f;
	float p8Pos = 67.1f;
	/// <summary>
	/// Overwritten with p0Pos in Start, so the title page is the first target.
	/// </summary>
	float nextPPos = -1.53f;
	/// <summary>
	/// Local x targets that the play button and its label slide to on the last page.
	/// </summary>
	float playTarg = -0.05f;
	float playTextTarg = -1.88f;

	/// <summary>
	/// Background y target: it starts at the background's own y and rises by a small random amount
	/// on each page change, so the background drifts much less than the pages.
	/// </summary>
	float bgNext;

	int currPPos = 0;

	float halfScreenPoint;

	float currentEuler;

	public bool p1, p8;

	/// <summary>
	/// Set when either exit is chosen; it stops all later input so the bounce, fade-out and scene
	/// load start only once.
	/// </summary>
	bool menuLoaded;
	bool buttonIsPlay;
	bool canPressPlayBtn;
	bool startPressed;

	DontDestroy dontDestroy;

	/// <summary>
	/// The cage that arrow input turns; it is null on the title page, so Rot does nothing there.
	/// </summary>
	Transform curCage;
	
	void Start () {
		GameObject GS = GameObject.FindGameObjectWithTag("GS");
		dontDestroy = GS.GetComponent<DontDestroy>();
		bgNext = bg.position.y;
		cageAud = audio;
		// Rot compares its argument against this midpoint, so keyboard input passes
		// halfScreenPoint plus or minus 1 to pick a direction.
		halfScreenPoint = Screen.width / 2;
		
		creaks = new AudioClip[15];
		creaks[0] = creak1;
		creaks[1] = creak2;
		creaks[2] = creak3;
		creaks[3] = creak4;
		creaks[4] = creak5;
		creaks[5] = creak6;
		creaks[6] = creak7;
		creaks[7] = creak8;
		creaks[8] = creak9;
		creaks[9] = creak10;
		creaks[10] = creak11;
		creaks[11] = creak12;
		creaks[12] = creak13;
		creaks[13] = creak14;
		creaks[14] = creak15;

		bubbles = new AudioClip[2];
		bubbles[0] = bubble1;
		bubbles[1] = bubble2;


		// One of the two bubble clips is picked once per scene load and reused for every button
		// bounce.
		rBubble = bubbles[Random.Range(0, bubbles.Length)];
		menuAud.clip = rBubble;
		nextPPos = p0Pos;
		
		StartCoroutine(FadeIn());
	}
	
	void Update () {
		// Lerping by deltaTime*2 each frame closes a fixed fraction of the remaining gap, so
		// movement starts fast and slows near the target.
		scrollable.position = new Vector3(scrollable.position.x, Mathf.Lerp(scrollable.position.y, nextPPos, Time.deltaTime * 2), scrollable.position.z);
		bg.position = new Vector3(bg.position.x, Mathf.Lerp(bg.position.y, bgNext, Time.deltaTime * 2), bg.position.z);
		if (!menuLoaded) {
			if (Input.GetButtonDown("B") || Input.GetKeyDown(KeyCode.Escape)) {
				menuLoaded = true;
				StartCoroutine(Wobble(1));
			}
			if (Input.GetButtonDown("R1") || Input.GetKeyDown(KeyCode.RightArrow)) {
				Rot (halfScreenPoint + 1);
			}
			if (Input.GetButtonDown("L1") || Input.GetKeyDown(KeyCode.LeftArrow)) {
				Rot (halfScreenPoint - 1);
			}
			// Space or A only acts once on the title page (0) and, once the play button has arrived,
			// on the last page (8).
			if (currPPos == 0 && !startPressed) {
				if (Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space)) {
					startPressed = true;
					StartCoroutine(Wobble(3));
					StartCoroutine(NextPage(1));
				}
			} else if (currPPos == 8 && canPressPlayBtn) {
				if (Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space)) {
					menuLoaded = true;
					StartCoroutine(Wobble(2));
				}
			}
		}
		if (curCage) {
			// LerpAngle takes the short way round, so going from 0 to 315 turns the cage back 45
			// degrees instead of forward 315.
			currentEuler = Mathf.LerpAngle(currentEuler, newAngle, Time.deltaTime * 2);
			curCage.eulerAngles = new Vector3(curCage.eulerAngles.x, curCage.eulerAngles.y, currentEuler);
		}
	}

	/// <summary>
	/// Steps the current cage one notch. An argument at or right of the midpoint lowers cageRot by
	/// one (0 wraps to 7), and anything left of it raises cageRot (7 wraps to 0). newAngle then
	/// becomes cageRot times 45; for example, a right press from cageRot 2 gives 1 and a target of
	/// 45 degrees. Input is ignored on the last page so its fixed tilt stays.
	/// </summary>
	void Rot(float mousePos) {
		if (curCage == null) {
			return;
		}
		if (p8 == true) {
			return;
		}
		// A creak starts only when none is playing, so rapid presses don't cut the current sound
		// off.
		if (cageAud.isPlaying == false) {
			rCreak = creaks[Random.Range(0, creaks.Length)];
			cageAud.clip = rCreak;
			cageAud.Play ();
		}
		switch (cageRot) {
		case 0:
			if (mousePos >= halfScreenPoint) {
				cageRot = 7;
			} else {
				cageRot = 1;
			}
			break;
		case 1:
			if (mousePos >= halfScreenPoint) {
				cageRot = 0;
			} else {
				cageRot = 2;
			}
			break;
		case 2:
			if (mousePos >= halfScreenPoint) {
				cageRot = 1;
			} else {
				cageRot = 3;
			}
			break;
		case 3:
			if (mousePos >= halfScreenPoint) {
				cageRot = 2;
			} else {
				cageRot = 4;
			}
			break;
		case 4:
			if (mousePos >= halfScreenPoint) {
				cageRot = 3;
			} else {
				cageRot = 5;
			}
			break;
		case 5: 
			if (mousePos >= halfScreenPoint) {
				cageRot = 4;
			} else {
				cageRot = 6;
			}
			break;
		case 6:
			if (mousePos >= halfScreenPoint) {
				cageRot = 5;
			} else {
				cageRot = 7;
			}
			break;
		case 7:
			if (mousePos >= halfScreenPoint) {
				cageRot = 6;
			} else {
				cageRot = 0;
			}
			break;
		}

		switch (cageRot) {
		case 0:
			newAngle = 0;
			break;
		case 1:
			newAngle = 45;
			break;
		case 2:
			newAngle = 90;
			break;
		case 3:
			newAngle = 135;
			break;
		case 4:
			newAngle = 180;
			break;
		case 5: 
			newAngle = 225;
			break;
		case 6:
			newAngle = 270;
			break;
		case 7:
			newAngle = 315;
			break;
		}
			
	}

	/// <summary>
	/// Bounces one button: 1 is the back button, 2 the play button and 3 the start button. Change
	/// is started first and runs up to its first wait at once, so yVal already has a value when the
	/// loop begins. The loop never ends and keeps easing the chosen transform toward the latest
	/// xVal and yVal for as long as this component runs.
	/// </summary>
	IEnumerator Wobble (int n) {
		if (n != 3) {
			StartCoroutine(Change(1));
		} else if (n == 3){
			StartCoroutine(Change(2));
		}
		menuAud.Play();
		Transform theTransform = menuT;
		if (n == 2) {
			theTransform = playT;
			// Recorded here so FadeOut loads the level select instead of the main menu.
			buttonIsPlay = true;
		}
		if (n == 3) {
			theTransform = startT;
		}
		while(1 == 1) {
			theTransform.localScale = Vector3.Lerp(theTransform.localScale, new Vector3(xVal, yVal, 1), Time.deltaTime * 8);

			yield return null;
		}
	}

	/// <summary>
	/// Steps the target scale through an overshooting sequence that settles at 1 by 1 after about
	/// 0.4 seconds of waits, and Wobble's easing smooths the jumps. Only mode 1 then fades out and
	/// leaves the scene; the start button uses mode 2 and stays on this scene.
	/// </summary>
	IEnumerator Change (int n) {
		yVal = 1.45f;
		yield return new WaitForSeconds (0.03f);
		xVal = 1.55f;
		yield return new WaitForSeconds (0.03f);
		yVal = 0.5f;
		yield return new WaitForSeconds (0.02f);
		xVal = 0.6f;
		yield return new WaitForSeconds (0.04f);
		yVal = 1.4f;
		yield return new WaitForSeconds (0.03f);
		xVal = 1.35f;
		yield return new WaitForSeconds (0.05f);
		yVal = 0.65f;
		yield return new WaitForSeconds (0.02f);
		xVal = 0.75f;
		yield return new WaitForSeconds (0.03f);
		yVal = 1.18f;
		yield return new WaitForSeconds (0.04f);
		xVal = 1.15f;
		yield return new WaitForSeconds (0.02f);
		yVal = 1.0f;
		yield return new WaitForSeconds (0.04f);
		xVal = 1.0f;
		yield return new WaitForSeconds (0.05f);
		if (n == 1) {
			StartCoroutine(FadeOut ());
		}
	}

	/// <summary>
	/// After waitTime seconds, moves from the current page to the next by setting the scroll
	/// target, switching to the new cage and resetting the rotation state to zero. Arriving at page
	/// 1 starts the countdown, and arriving at page 8 marks the last page.
	/// </summary>
	public IEnumerator NextPage (int waitTime) {
		yield return new WaitForSeconds (waitTime);
		switch (currPPos) {
		case 0:
			nextPPos = p1Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p1Cage;
			currPPos = 1;
			
			StartCoroutine(Timer ());
			break;
		case 1:
			nextPPos = p2Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p2Cage;
			currPPos = 2;
			break;
		case 2:
			nextPPos = p3Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p3Cage;
			currPPos = 3;
			break;
		case 3:
			nextPPos = p4Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p4Cage;
			currPPos = 4;
			break;
		case 4:
			nextPPos = p5Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p5Cage;
			currPPos = 5;
			break;
		case 5:
			nextPPos = p6Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p6Cage;
			currPPos = 6;
			break;
		case 6:
			nextPPos = p7Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p7Cage;
			currPPos = 7;
			break;
		case 7:
			p8 = true;
			nextPPos = p8Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p8Cage;
			currPPos = 8;
			break;
		case 8:
			// Sets the Tut preference to 1 and saves it, only while it is still 0, which GetInt
			// also returns for a missing key.
			int tut = PlayerPrefs.GetInt("Tut");
			if (tut == 0) {
				PlayerPrefs.SetInt("Tut", 1);
				PlayerPrefs.Save ();
			}
			yield return new WaitForSeconds(4.0f);
			// Endless slide of the play button and its label toward their x targets; this branch
			// never reaches the code after the switch.
			while(1 == 1) {
				playT.localPosition = new Vector3(Mathf.Lerp (playT.localPosition.x, playTarg, Time.deltaTime*4), playT.localPosition.y, playT.localPosition.z);
				playText.localPosition = new Vector3(Mathf.Lerp (playText.localPosition.x, playTextTarg, Time.deltaTime*4), playText.localPosition.y, playText.localPosition.z);
				yield return null;
			}
		}
		bgNext += Random.Range (0.1f, 0.3f);
		// Restarts the eased angle at 0 so the new cage doesn't inherit the previous cage's turn.
		currentEuler = 0;
		curCage.localRotation = new Quaternion(curCage.localRotation.x, curCage.localRotation.y, 0, curCage.localRotation.w);
		if (p8 == true) {
			// The last cage gets a fixed -45 degree tilt that Update eases toward, and from here A
			// or Space on page 8 chooses play.
			newAngle = -45;
			canPressPlayBtn = true;
		}
	}

	/// <summary>
	/// Counts down from 15 seconds on the page-1 clock while p1 is true, restarting at 15 whenever
	/// it drops below zero. It ends as soon as p1 is false when checked, including on the first
	/// check. For example, 7.24 seconds left shows as 07.2.
	/// </summary>
	IEnumerator Timer() {
		float startTime = 15;
		timeLeft = 15;
		startTime = Time.time + startTime;
		while(p1 == true) {
			timeLeft = startTime - Time.time;
			if (timeLeft < 0) {
				timeLeft = 15;
				startTime = 15;
				startTime = Time.time + startTime;
			}
			p1Time.text = timeLeft.ToString("00.0");
			yield return null;
		}
	}

	/// <summary>
	/// Lowers the blocker's alpha by 0.1 per frame, about ten frames from opaque, then hides it so
	/// it no longer covers the scene.
	/// </summary>
	IEnumerator FadeIn () {
		while (loadBlocker.color.a > 0) {
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a - 0.1f);
			yield return null;
		}
		loadBlocker.gameObject.SetActive(false);		
	}

	/// <summary>
	/// Shows the blocker and raises its alpha by 0.1 per frame until opaque, then despawns through
	/// DontDestroy and loads the scene chosen by buttonIsPlay.
	/// </summary>
	IEnumerator FadeOut () {
		loadBlocker.gameObject.SetActive(true);
		while (loadBlocker.color.a < 1) {
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a + 0.1f);
			yield return null;
		}
		dontDestroy.DespawnAll();
		if (buttonIsPlay == false) {
			Application.LoadLevel("MainMenu");
		} else {
			Application.LoadLevel("LevSelect");
		}
	}
}
