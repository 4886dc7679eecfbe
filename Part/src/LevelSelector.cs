/*
 * Drives the level-select screen. After the black blocker fades, it polls mouse clicks with a
 * raycast. Arrow clicks slide a row of four worlds, and every click pushes nearby rigidbodies
 * tagged "g" away. An unlocked level button or the menu button gets a squash-and-stretch, then the
 * blocker fades in and the chosen scene loads. Each world's web sprite lifts while the row moves
 * and drops on the world where it stops, and a tint filter eases toward a per-world color; Update
 * performs all this easing toward targets the coroutines set.
 */
using UnityEngine;
using System.Collections;

public class LevelSelector : MonoBehaviour {

	public Transform worlds, menuButton, buttons, web1, web2, web3, web4;
	Transform web;
	bool moving = true;
	Camera cam;
	public Collider menuButtonCol, right, left;
	Wobble lW, rW;

	float xVal = 1;
	float yVal = 1;
	float speedX = 5;
	float speedY = 5;

	public string world;
	bool chosen;
	public tk2dSprite loadBlocker,colorFilter;
	bool load;
	Color targColorFilter = new Color(0,0,0,0);
	/// <summary>
	/// X positions of the worlds row for worlds 1 to 4; each step to the next world moves the row
	/// about 3.2 units left.
	/// </summary>
	float worldPoint1 = 3.48f,
	worldPoint2 = .149f,
	worldPoint3 = -3.017f,
	worldPoint4 = -6.219f;
	float worldPointNext = 3.48f;

	/// <summary>
	/// Number (1–4) of the world the row is heading to; ChangeWorldPoint uses it to find the
	/// neighbor.
	/// </summary>
	int intWorldPointNext = 1;

	/// <summary>
	/// Each LevelSelectorButton adds its stars here as it starts; the sum is stored under
	/// "TotalStars" only if that key does not exist yet.
	/// </summary>
	public int totalStars;
	float rgbSpeed = .2f, alphaSpeed = 1.5f;

	float webUp = 4.2f, webDown = 2.78f;
	float webTarg;
	/// <summary>
	/// Count of ChangeWorldPoint runs still in progress; the web is lowered only when this returns
	/// to zero.
	/// </summary>
	int moveHits;
	/// <summary>
	/// When set, Start erases all PlayerPrefs, including every level's scores.
	/// </summary>
	public bool resetScores;

	public AudioClip finger1, finger2;
	AudioClip[] fingers;
	AudioClip rFinger;
	AudioSource aud;

	public TextMesh menuButtonText;

	// Use this for initialization
	void Start () {

		if(resetScores) {
			PlayerPrefs.DeleteAll();
		}

		// The row starts at world 1, so web 1 starts lowered.
		web = web1;
		web.position = new Vector3(web.position.x, webDown, web.position.z);
		webTarg = webDown;

		aud = audio;

		cam = Camera.main;
		fingers = new AudioClip[2];
		fingers[0] = finger1;
		fingers[1] = finger2;
		// One of the two finger clips is picked once per scene load and used for every tap sound.
		rFinger = fingers[Random.Range(0, fingers.Length)];
		aud.clip = rFinger;

		worlds.position = new Vector3(worldPoint1, worlds.position.y, worlds.position.z);

		// The Wobble components sit on the parents of the arrow colliders.
		lW = left.transform.parent.GetComponent<Wobble>();
		rW = right.transform.parent.GetComponent<Wobble>();

		StartCoroutine(FadeIn());
	}

	/// <summary>
	/// Sets the tint Update eases toward: 0 clears it, and n of 1 to 3 is used for world n+1. Any
	/// other value keeps the current target.
	/// </summary>
	void SetFilter(int n) {
		switch(n) {
			case 0:
				targColorFilter = new Color(0,0,0,0);
				break;
			case 1:
				targColorFilter = new Color32(81, 23, 80, 66);
				break;
			case 2:
				targColorFilter = new Color32(119, 74, 0, 61);
				break;
			case 3:
				targColorFilter = new Color32(50, 65, 80, 86);
				break;
		}
	}

	IEnumerator FadeIn() {
		SetFilter(0);
		yield return new WaitForSeconds(.2f);
		while(loadBlocker.color.a > 0) {
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a - .1f);
			yield return null;
		}

		// Clicks are read only after the blocker has fully faded, because Check starts here.
		StartCoroutine(Check());

		yield return new WaitForSeconds(.2f);
		StarScoreAchievement();
	}

	void StarScoreAchievement() {
		if(!PlayerPrefs.HasKey("TotalStars")) {
			PlayerPrefs.SetInt("TotalStars", totalStars);
		}
	}

	// Update is called once per frame
	void Update () {

		web.position = new Vector3(web.position.x, Mathf.Lerp(web.position.y, webTarg, 5 * Time.deltaTime), web.position.z);

		worlds.position = new Vector3(Mathf.Lerp(worlds.position.x, worldPointNext, 2 * Time.deltaTime), worlds.position.y, worlds.position.z);

		// RGB moves at 0.2 per second and alpha at 1.5 per second. For example, filter 1's red
		// (81/255 ≈ 0.32) takes about 1.6 seconds to arrive from zero, while its alpha (66/255 ≈
		// 0.26) arrives in under 0.2 seconds.
		colorFilter.color = new Color(Mathf.MoveTowards(colorFilter.color.r, targColorFilter.r, rgbSpeed * Time.deltaTime), Mathf.MoveTowards(colorFilter.color.g, targColorFilter.g, rgbSpeed * Time.deltaTime), Mathf.MoveTowards(colorFilter.color.b, targColorFilter.b, rgbSpeed * Time.deltaTime), Mathf.MoveTowards(colorFilter.color.a, targColorFilter.a, alphaSpeed * Time.deltaTime));
	}



	/// <summary>
	/// Polls once per frame until a level or the menu is chosen; after that the loop ends and later
	/// clicks are ignored.
	/// </summary>
	IEnumerator Check() {
		while(!chosen) {
			if(Input.GetMouseButtonDown(0)) {

				Ray ray = cam.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, 40))
				{		
					if(hit.collider != null) {
						//change world
						
						
						if(hit.collider == right) {
							// The right arrow passes 2 (next world) and the left arrow passes 1
							// (previous world).
							StartCoroutine(ChangeWorldPoint(2));
							rW.StartCoroutine(rW.ChangeScale());
							aud.Play();
						}
						if(hit.collider == left) {
							StartCoroutine(ChangeWorldPoint(1));
							lW.StartCoroutine(lW.ChangeScale());
							aud.Play();
						}

						//select level
						if(hit.collider.tag == "b") {
							if(hit.collider.GetComponent<LevelSelectorButton>().unlocked) {
								chosen = true;
								StartCoroutine(HitButton(hit.collider.transform, false));
							}
						}

						if(hit.collider == menuButtonCol) {
							chosen = true;
							StartCoroutine(HitButton(menuButton, true));
						}
					}
				}

				//explosion
				float radius = 100.0F;
				// Runs on every click, hit or not: rigidbodies tagged "g" within 100 units of the
				// ray origin are pushed outward.
				float power = 5000.0F;
				Vector3 explosionPos = ray.origin;
				Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
				foreach (Collider nearby in colliders) 
				{
					if(nearby.rigidbody && nearby.rigidbody.tag == "g")
					{
						nearby.rigidbody.AddExplosionForce(power, explosionPos, radius, 0.0F);
					}
				}
			}
			yield return null;
		}
	}

	IEnumerator MenuLoad() {
		while(loadBlocker.color.a < 1) {
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a + .1f);
			yield return null;
		}
		Application.LoadLevel("MainMenu");
	}


	/// <summary>
	/// Moves the row one world left (n = 1) or right (n = 2), holding at world 1 and world 4 at the
	/// ends. Only a move that starts with no other still running lifts the web and waits 0.3 s
	/// before the row slides. Example: from world 2, n = 2 sets filter 2 and targets worldPoint3,
	/// which is world 3.
	/// </summary>
	IEnumerator ChangeWorldPoint(int n) {
		moveHits++;
		switch(intWorldPointNext) {
			case 1:
				if(n == 1) {
					if(moveHits == 1) {
						webTarg = webUp;
						yield return new WaitForSeconds(.3f);
					}
					worldPointNext = worldPoint1;
					intWorldPointNext = 1;
				}else if(n == 2) {
					if(moveHits == 1) {
						webTarg = webUp;
						yield return new WaitForSeconds(.3f);
					}
					SetFilter(1);
					worldPointNext = worldPoint2;
					intWorldPointNext = 2;
				}
				break;
			case 2:
				if(n == 1) {
					if(moveHits == 1) {
						webTarg = webUp;
						yield return new WaitForSeconds(.3f);
					}
					SetFilter(0);
					worldPointNext = worldPoint1;
					intWorldPointNext = 1;
				}else if(n == 2) {
					if(moveHits == 1) {
						webTarg = webUp;
						yield return new WaitForSeconds(.3f);
					}
					SetFilter(2);
					worldPointNext = worldPoint3;
					intWorldPointNext = 3;
				}
				break;
			case 3:
				if(n == 1) {
					if(moveHits == 1) {
						webTarg = webUp;
						yield return new WaitForSeconds(.3f);
					}
					SetFilter(1);
					worldPointNext = worldPoint2;
					intWorldPointNext = 2;
				}else if(n == 2) {
					if(moveHits == 1) {
						webTarg = webUp;
						yield return new WaitForSeconds(.3f);
					}
					SetFilter(3);
					worldPointNext = worldPoint4;
					intWorldPointNext = 4;
				}
				break;
			case 4:
				if(n == 1) {
					if(moveHits == 1) {
						webTarg = webUp;
						yield return new WaitForSeconds(.3f);
					}
					SetFilter(2);
					worldPointNext = worldPoint3;
					intWorldPointNext = 3;
				}else if(n == 2) {
					if(moveHits == 1) {
						webTarg = webUp;
						yield return new WaitForSeconds(.3f);
					}
					worldPointNext = worldPoint4;
					intWorldPointNext = 4;
				}
				break;
		}
		// After one second the count drops. Only the last pending move picks the web of the world
		// where the row ended and lowers it. For example, right taps at 0 s and 0.5 s from world 1
		// reach world 3; the first decrement at 1.3 s leaves 1, and the second at 1.5 s lowers web
		// 3.
		yield return new WaitForSeconds(1f);
		moveHits--;
		if(moveHits == 0) {
			if(worldPointNext == worldPoint1) {
				web = web1;
			}
			else if(worldPointNext == worldPoint2) {
				web = web2;
			}
			else if(worldPointNext == worldPoint3) {
				web = web3;
			}
			else if(worldPointNext == worldPoint4) {
				web = web4;
			}

			webTarg = webDown;
		}
	}

	/// <summary>
	/// Plays the tap sound and eases the button's scale toward the targets ChangeScale keeps
	/// changing, until ChangeScale clears moving. GetLevel runs at the same time and waits for
	/// load.
	/// </summary>
	IEnumerator HitButton(Transform button, bool isMenu) {
		aud.Play();
		moving = true;
		StartCoroutine(ChangeScale());
		StartCoroutine(GetLevel(button, isMenu));
		while(moving){
			button.localScale = new Vector3(Mathf.Lerp(button.localScale.x, xVal, speedX * Time.deltaTime), Mathf.Lerp(button.localScale.y, yVal, speedY * Time.deltaTime), button.localScale.z);
			yield return null;
		}
	}

	/// <summary>
	/// Targets overshoot 1 on each axis with shrinking swings (1.45, 0.5, 1.4, 0.65, 1.18, then 1)
	/// over about 0.45 s. Setting load at the end lets GetLevel start fading in the blocker.
	/// </summary>
	IEnumerator ChangeScale() {
		yVal = 1.45f;
		yield return new WaitForSeconds(.03f);
		xVal = 1.55f;
		yield return new WaitForSeconds(.03f);
		yVal = .5f;
		yield return new WaitForSeconds(.02f);
		xVal = .6f;
		yield return new WaitForSeconds(.04f);
		yVal= 1.4f;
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
		load = true;
	}

	IEnumerator GetLevel(Transform b, bool isMenu) {
		int lNum = 0;
		if(!isMenu) {
			// Button data is read before waiting, while the button is still known.
			LevelSelectorButton bScript = b.GetComponent<LevelSelectorButton>();
			lNum = bScript.lNum;
			world = bScript.world;
		}
		while(!load){
			yield return null;
		}
		while(loadBlocker.color.a < 1f) {
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a + .1f);
			yield return null;
		}
		if(!isMenu) {
			// The scene name is the world, a space and the number; for example, "Meaty Meadows"
			// with lNum 3 loads "Meaty Meadows 3". LevelSelectorButton builds its PlayerPrefs keys
			// the same way.
			Application.LoadLevel(world + " " + lNum.ToString());
		}else {
			Application.LoadLevel("MainMenu");
		}
	}
}
