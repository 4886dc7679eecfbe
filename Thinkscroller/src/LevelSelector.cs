/*
 * Runs the level-select screen: it fades the scene in, then polls input each frame to move a
 * highlight over 20 level buttons per act, switch between four acts, and either pick a level or
 * return to the main menu. Coroutines only set targets (act position, web height, tint, highlight
 * button), and Update eases everything toward those targets every frame. Choosing an unlocked
 * button plays a squash-and-stretch animation. When it ends, GetLevel fades to black, despawns
 * pooled objects and loads the level scene. Each LevelSelectorButton adds its own stars and score
 * into the public totals.
 */
using UnityEngine;
using System.Collections;

public class LevelSelector : MonoBehaviour 
{
	/// <summary>
	/// Colour the tint sprite eases toward in Update; SetFilter chooses it per act.
	/// </summary>
	private Color targColorFilter = new Color(0,0,0,0);

	/// <summary>
	/// Cleared by ChangeScale when the press animation ends, which stops the scaling loop in
	/// HitButton.
	/// </summary>
	private bool moving = true;
	/// <summary>
	/// Target x and y scale for the pressed button; ChangeScale steps these and HitButton lerps the
	/// button toward them at speedX and speedY.
	/// </summary>
	private float xVal = 1f;
	private float yVal = 1f;
	private float speedX = 5f;
	private float speedY = 5f;
	
	/// <summary>
	/// X positions of the worlds container for acts 1 to 4; worldPointNext is the one it currently
	/// eases toward and is only ever assigned from these.
	/// </summary>
	private float worldPoint1 = 3.35f;
	private float worldPoint2 = -1.97f;
	private float worldPoint3 = -7.15f;
	private float worldPoint4 = -12.34f;
	private float worldPointNext = 3.35f;
		
	/// <summary>
	/// Per-second step sizes for the tint, so an alpha change finishes far sooner than a colour
	/// change.
	/// </summary>
	private float rgbSpeed = 0.2f;
	private float alphaSpeed = 1.5f;
	
	/// <summary>
	/// Inspector slots for the 80 level buttons; SetupArrays copies aNbM into btns[N-1, M-1].
	/// </summary>
	public Transform a1b1;
	public Transform a1b2;
	public Transform a1b3;
	public Transform a1b4;
	public Transform a1b5;
	public Transform a1b6;
	public Transform a1b7;
	public Transform a1b8;
	public Transform a1b9;
	public Transform a1b10;
	public Transform a1b11;
	public Transform a1b12;
	public Transform a1b13;
	public Transform a1b14;
	public Transform a1b15;
	public Transform a1b16;
	public Transform a1b17;
	public Transform a1b18;
	public Transform a1b19;
	public Transform a1b20;
	public Transform a2b1;
	public Transform a2b2;
	public Transform a2b3;
	public Transform a2b4;
	public Transform a2b5;
	public Transform a2b6;
	public Transform a2b7;
	public Transform a2b8;
	public Transform a2b9;
	public Transform a2b10;
	public Transform a2b11;
	public Transform a2b12;
	public Transform a2b13;
	public Transform a2b14;
	public Transform a2b15;
	public Transform a2b16;
	public Transform a2b17;
	public Transform a2b18;
	public Transform a2b19;
	public Transform a2b20;
	public Transform a3b1;
	public Transform a3b2;
	public Transform a3b3;
	public Transform a3b4;
	public Transform a3b5;
	public Transform a3b6;
	public Transform a3b7;
	public Transform a3b8;
	public Transform a3b9;
	public Transform a3b10;
	public Transform a3b11;
	public Transform a3b12;
	public Transform a3b13;
	public Transform a3b14;
	public Transform a3b15;
	public Transform a3b16;
	public Transform a3b17;
	public Transform a3b18;
	public Transform a3b19;
	public Transform a3b20;
	public Transform a4b1;
	public Transform a4b2;
	public Transform a4b3;
	public Transform a4b4;
	public Transform a4b5;
	public Transform a4b6;
	public Transform a4b7;
	public Transform a4b8;
	public Transform a4b9;
	public Transform a4b10;
	public Transform a4b11;
	public Transform a4b12;
	public Transform a4b13;
	public Transform a4b14;
	public Transform a4b15;
	public Transform a4b16;
	public Transform a4b17;
	public Transform a4b18;
	public Transform a4b19;
	public Transform a4b20;
	
	/// <summary>
	/// Container slid along x to bring the selected act into place.
	/// </summary>
	public Transform worlds;
	public Transform buttons;
	
	/// <summary>
	/// One web per act; web holds the one Update raises and lowers, and ChangeWorldPoint swaps it
	/// after the last pending act change.
	/// </summary>
	public Transform web1;
	public Transform web2;
	public Transform web3;
	public Transform web4;
	private Transform web;
	
	public Transform buttonParticles;
	
	/// <summary>
	/// Set from the chosen button and used as the first part of the scene name.
	/// </summary>
	public string world;
	
	public tk2dSprite loadBlocker;
	public tk2dSprite colorFilter;
	
	/// <summary>
	/// Summed by each LevelSelectorButton as it reads its saved score.
	/// </summary>
	public int totalStars = 0;
	public float totalScore = 0;
	
	public GameObject controllerGUI;
	private bool controllerDisconnected;
	
	/// <summary>
	/// Set by ChangeScale when the press animation ends; GetLevel waits on it before fading out.
	/// </summary>
	private bool load = false;
	/// <summary>
	/// Ends the Check loop, so no further input is read once a level or Back is chosen.
	/// </summary>
	private bool chosen = false;
	
	/// <summary>
	/// Height the current web eases toward: webUp while an act change is pending, webDown
	/// otherwise.
	/// </summary>
	private float webTarg;
	private float webUp = 4.2f;
	private float webDown = 2.07f;
	
	public bool resetScores;
	
	/// <summary>
	/// Number of ChangeWorldPoint calls still running; only the first raises the web and only the
	/// last lowers one.
	/// </summary>
	int moveHits;
	
	/// <summary>
	/// Indexed [act, button], 4 by 20; selectedAct and selectedBtn index it and start at 0.
	/// </summary>
	private Transform[,] btns;
	int selectedBtn;
	int selectedAct;
	
	/// <summary>
	/// 1-based number of the current act, whereas selectedAct is 0-based.
	/// </summary>
	int intWorldPointNext = 1;
	
	Transform _btnParticles;
	
	/// <summary>
	/// Told to despawn everything just before any scene load.
	/// </summary>
	DontDestroy _dontDestroy;
	
	/// <summary>
	/// One of finger1 or finger2 is picked once in Start and used for every sound on this screen.
	/// </summary>
	AudioClip[] fingers;
	AudioClip rFinger;
	public AudioClip finger1;
	public AudioClip finger2;
	AudioSource aud;
	
	public TextMesh menuButtonText;
	
	void Start()
	{
		if(resetScores)
		{
			// Saved data is cleared before the buttons read it, because their Start waits a frame
			// first.
			PlayerPrefs.DeleteAll();
		}
		
		// Needs an object tagged GS carrying a DontDestroy; otherwise the rest of Start does not
		// run.
		_dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();
		
		// Must run before the spawn below, which reads btns[0,0].
		SetupArrays();
		
		// Starts with the first act's web, already lowered.
		web = web1;
		web.position = new Vector3(web.position.x, webDown, web.position.z);
		webTarg = webDown;
		
		aud = audio;
		fingers = new AudioClip[2];
		fingers[0] = finger1;
		fingers[1] = finger2;
		
		// Random.Range with ints excludes the upper bound, so this picks index 0 or 1.
		rFinger = fingers[Random.Range(0,fingers.Length)];
		aud.clip = rFinger;
		
		worlds.position = new Vector3(worldPoint1,worlds.position.y,worlds.position.z);
		
		// Spawned from the GameStuff pool at the first button; Update then keeps it on whichever
		// button is selected.
		_btnParticles = PoolManager.Pools["GameStuff"].Spawn(buttonParticles, new Vector3(btns[0,0].position.x, btns[0,0].position.y, -1f), Quaternion.identity);
		
		// Input handling starts only when FadeIn finishes.
		StartCoroutine("FadeIn");
	}
	
	void SetupArrays()
	{
		btns = new Transform[4,20];
		
		btns[0,0] = a1b1;
		btns[0,1] = a1b2;
		btns[0,2] = a1b3;
		btns[0,3] = a1b4;
		btns[0,4] = a1b5;
		btns[0,5] = a1b6;
		btns[0,6] = a1b7;
		btns[0,7] = a1b8;
		btns[0,8] = a1b9;
		btns[0,9] = a1b10;
		btns[0,10] = a1b11;
		btns[0,11] = a1b12;
		btns[0,12] = a1b13;
		btns[0,13] = a1b14;
		btns[0,14] = a1b15;
		btns[0,15] = a1b16;
		btns[0,16] = a1b17;
		btns[0,17] = a1b18;
		btns[0,18] = a1b19;
		btns[0,19] = a1b20;
		btns[1,0] = a2b1;
		btns[1,1] = a2b2;
		btns[1,2] = a2b3;
		btns[1,3] = a2b4;
		btns[1,4] = a2b5;
		btns[1,5] = a2b6;
		btns[1,6] = a2b7;
		btns[1,7] = a2b8;
		btns[1,8] = a2b9;
		btns[1,9] = a2b10;
		btns[1,10] = a2b11;
		btns[1,11] = a2b12;
		btns[1,12] = a2b13;
		btns[1,13] = a2b14;
		btns[1,14] = a2b15;
		btns[1,15] = a2b16;
		btns[1,16] = a2b17;
		btns[1,17] = a2b18;
		btns[1,18] = a2b19;
		btns[1,19] = a2b20;
		btns[2,0] = a3b1;
		btns[2,1] = a3b2;
		btns[2,2] = a3b3;
		btns[2,3] = a3b4;
		btns[2,4] = a3b5;
		btns[2,5] = a3b6;
		btns[2,6] = a3b7;
		btns[2,7] = a3b8;
		btns[2,8] = a3b9;
		btns[2,9] = a3b10;
		btns[2,10] = a3b11;
		btns[2,11] = a3b12;
		btns[2,12] = a3b13;
		btns[2,13] = a3b14;
		btns[2,14] = a3b15;
		btns[2,15] = a3b16;
		btns[2,16] = a3b17;
		btns[2,17] = a3b18;
		btns[2,18] = a3b19;
		btns[2,19] = a3b20;
		btns[3,0] = a4b1;
		btns[3,1] = a4b2;
		btns[3,2] = a4b3;
		btns[3,3] = a4b4;
		btns[3,4] = a4b5;
		btns[3,5] = a4b6;
		btns[3,6] = a4b7;
		btns[3,7] = a4b8;
		btns[3,8] = a4b9;
		btns[3,9] = a4b10;
		btns[3,10] = a4b11;
		btns[3,11] = a4b12;
		btns[3,12] = a4b13;
		btns[3,13] = a4b14;
		btns[3,14] = a4b15;
		btns[3,15] = a4b16;
		btns[3,16] = a4b17;
		btns[3,17] = a4b18;
		btns[3,18] = a4b19;
		btns[3,19] = a4b20;
	}
	
	void SetFilter(int n)
	{
		// Act indices 0 to 3, with act 1 untinted; any other n leaves the target unchanged.
		switch(n)
		{
			case 0:
				targColorFilter = new Color(0,0,0,0);
				break;
			case 1:
				targColorFilter = new Color32(81,23,80,66);
				break;
			case 2:
				targColorFilter = new Color32(119,74,0,61);
				break;
			case 3:
				targColorFilter = new Color32(50,65,80,86);
				break;
		}
	}
	
	IEnumerator FadeIn()
	{
		SetFilter(0);
		
		yield return new WaitForSeconds(0.2f);
		
		// Lowers alpha by 0.1 per frame, so a fully opaque blocker clears in about ten frames.
		while(loadBlocker.color.a > 0)
		{
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a - 0.1f);
			yield return null;
		}
		// Starting Check only now keeps input from acting while the screen is still dark.
		StartCoroutine("Check");
	}
	
	void Update()
	{
		// Lerp with 10*deltaTime covers a fixed fraction of the remaining gap each frame (about a
		// sixth at 60 fps), so the highlight eases in without overshooting.
		_btnParticles.position = Vector3.Lerp(_btnParticles.position, new Vector3(btns[selectedAct,selectedBtn].position.x, btns[selectedAct,selectedBtn].position.y, -1f), 10f*Time.deltaTime);
		
		web.position = new Vector3(web.position.x, Mathf.Lerp(web.position.y, webTarg, 5*Time.deltaTime),web.position.z);
		
		// Act strip eases along x toward worldPointNext.
		worlds.position = new Vector3(Mathf.Lerp(worlds.position.x, worldPointNext,4*Time.deltaTime),worlds.position.y,worlds.position.z);
		
		// MoveTowards steps each channel by at most a fixed amount, so the tint reaches its target
		// exactly; e.g. alpha 0 to 61/255, about 0.24, takes about 0.16 s at 1.5 per second.
		colorFilter.color = new Color(Mathf.MoveTowards(colorFilter.color.r,targColorFilter.r, rgbSpeed*Time.deltaTime),Mathf.MoveTowards(colorFilter.color.g,targColorFilter.g, rgbSpeed*Time.deltaTime),Mathf.MoveTowards(colorFilter.color.b,targColorFilter.b,rgbSpeed*Time.deltaTime),Mathf.MoveTowards(colorFilter.color.a,targColorFilter.a,alphaSpeed*Time.deltaTime));
	}
	
	IEnumerator Check()
	{
		// Seeded from the axes' current state so a stick or d-pad already held when Check starts
		// does not count as a fresh press.
		bool dPadHorDown = Input.GetAxisRaw("DPadHor") == 0 ? false : true;
		bool dPadVerDown = Input.GetAxisRaw("DPadVer") == 0 ? false : true;
		bool jVertDown = Input.GetAxisRaw("LAnalogY") == 0 ? false : true;
		bool jHorDown = Input.GetAxisRaw("LAnalogX") == 0 ? false : true;
		
		while(!chosen)
		{
			// Shoulder buttons or A/D step one act back or forward; each press starts its own
			// ChangeWorldPoint.
			if(Input.GetButtonDown("L1") || Input.GetKeyDown(KeyCode.A))
			{
				StartCoroutine(ChangeWorldPoint(1));
				aud.Play();
			}
			if(Input.GetButtonDown("R1") || Input.GetKeyDown(KeyCode.D))
			{
				StartCoroutine(ChangeWorldPoint(2));
				aud.Play();
			}
			
			float dVert = Input.GetAxisRaw("DPadVer");
			float dHor = Input.GetAxisRaw("DPadHor");
			float jVert = Input.GetAxisRaw("LAnalogY");
			float jHor = Input.GetAxisRaw("LAnalogX");
			
			// An axis counts only on the frame it leaves zero, while its flag is still false. Up
			// and down treat the 20 buttons as rows of five and wrap: index 2 up becomes 17, index
			// 17 down becomes 2.
			if((!dPadVerDown && dVert == -1) || (!jVertDown && jVert == -1) || Input.GetKeyDown(KeyCode.UpArrow))
			{
				if(selectedBtn-5 < 0)
				{
					selectedBtn += 15;
				}
				else
				{
					selectedBtn -= 5;
				}
			}
			else if((!dPadVerDown && dVert == 1) || (!jVertDown && jVert == 1) || Input.GetKeyDown(KeyCode.DownArrow))
			{
				if(selectedBtn+5 > 19)
				{
					selectedBtn -= 15;
				}
				else
				{
					selectedBtn += 5;
				}
			}
			
			// Left and right run through all 20 in order, crossing row ends and wrapping between 0
			// and 19.
			if((!dPadHorDown && dHor == -1) || (!jHorDown && jHor == -1) || Input.GetKeyDown(KeyCode.LeftArrow))
			{
				if(selectedBtn == 0)
				{
					selectedBtn = 19;
				}
				else
				{
					selectedBtn --;
				}
			}
			else if((!dPadHorDown && dHor == 1) || (!jHorDown && jHor == 1) || Input.GetKeyDown(KeyCode.RightArrow))
			{
				if(selectedBtn == 19)
				{
					selectedBtn = 0;
				}
				else
				{
					selectedBtn ++;
				}
			}
			
			// These updates run after the movement checks, so the press frame is seen before its
			// flag is set; returning to zero re-arms the axis.
			if(dPadVerDown && dVert == 0)
				dPadVerDown = false;
			else if(!dPadVerDown && dVert != 0)
				dPadVerDown = true;
			
			if(jVertDown && jVert == 0)
				jVertDown = false;
			else if(!jVertDown && jVert != 0)
				jVertDown = true;
				
			if(dPadHorDown && dHor == 0)
				dPadHorDown = false;
			else if(!dPadHorDown && dHor != 0)
				dPadHorDown = true;
				
			if(jHorDown && jHor == 0)
				jHorDown = false;
			else if(!jHorDown && jHor != 0)
				jHorDown = true;
			
			
			if(Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space))
			{
				// A locked button ignores the confirm press and the loop continues; every grid
				// button needs a LevelSelectorButton.
				if(btns[selectedAct,selectedBtn].GetComponent<LevelSelectorButton>().unlocked)
				{
					chosen = true;
					StartCoroutine(HitButton(btns[selectedAct,selectedBtn], false));
				}
			}
			if(Input.GetButtonDown("B") || Input.GetKeyDown(KeyCode.Escape))
			{
				// Setting chosen ends this loop so a second choice cannot start.
				chosen = true;
				StartCoroutine("MenuLoad");
			}
			yield return null;
		}
	}
	
	IEnumerator MenuLoad()
	{
		// Fades the blocker to opaque at 0.1 per frame, then despawns pooled objects before the
		// scene change.
		while(loadBlocker.color.a < 1)
		{
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a + 0.1f);
			yield return null;
		}
		_dontDestroy.DespawnAll();
		Application.LoadLevel("MainMenu");
	}
	
	IEnumerator ChangeWorldPoint(int n)
	{
		// A first call raises the web and waits 0.3 s before changing act; calls made while
		// another is still running change act at once.
		moveHits ++;
		// Each case moves one act back for n 1 or forward for n 2, staying at act 1 or 4 at the
		// ends; every branch resets selectedBtn to 0.
		switch(intWorldPointNext)
		{
		case 1:
			if(n == 1)
			{
				if(moveHits == 1)
				{
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);
				}
				worldPointNext = worldPoint1;
				selectedAct = 0;
				selectedBtn = 0;
				intWorldPointNext = 1;
			}
			else if(n == 2)
			{
				if(moveHits == 1)
				{
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);
				}
				SetFilter(1);
				worldPointNext = worldPoint2;
				selectedAct = 1;
				selectedBtn = 0;
				intWorldPointNext = 2;
			}
			break;
			
		case 2:
			if(n == 1)
			{
				if(moveHits == 1)
				{
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);
				}
				SetFilter(0);
				worldPointNext = worldPoint1;
				selectedAct = 0;
				selectedBtn = 0;
				intWorldPointNext = 1;
			}
			else if(n == 2)
			{
				if(moveHits == 1)
				{
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);
				}
				SetFilter(2);
				worldPointNext = worldPoint3;
				selectedAct = 2;
				selectedBtn = 0;
				intWorldPointNext = 3;
			}
			break;
			
		case 3:
			if(n == 1)
			{
				if(moveHits == 1)
				{
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);
				}
				SetFilter(1);
				worldPointNext = worldPoint2;
				selectedAct = 1;
				selectedBtn = 0;
				intWorldPointNext = 2;
			}
			else if(n == 2)
			{
				if(moveHits == 1)
				{
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);
				}
				SetFilter(3);
				worldPointNext = worldPoint4;
				selectedAct = 3;
				selectedBtn = 0;
				intWorldPointNext = 4;
			}
			break;
			
		case 4:
			if(n == 1)
			{
				if(moveHits == 1)
				{
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);
				}
				SetFilter(2);
				worldPointNext = worldPoint3;
				selectedAct = 2;
				selectedBtn = 0;
				intWorldPointNext = 3;
			}
			else if(n == 2)
			{
				if(moveHits == 1)
				{
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);
				}
				worldPointNext = worldPoint4;
				selectedAct = 3;
				selectedBtn = 0;
				intWorldPointNext = 4;
			}
			break;
		}
		
		// Each call holds for a second; the web is chosen and lowered only when moveHits is back
		// to 0. Example: after a single press the web rises, the act changes at 0.3 s and the new
		// act's web drops at about 1.3 s.
		yield return new WaitForSeconds(1f);
		
		moveHits --;
		if(moveHits == 0)
		{
			// Exact float comparison matches here because worldPointNext is copied from these
			// fields.
			if(worldPointNext == worldPoint1)
			{
				web = web1;
			}
			else if(worldPointNext == worldPoint2)
			{
				web = web2;
			}
			else if(worldPointNext == worldPoint3)
			{
				web = web3;
			}
			else if(worldPointNext == worldPoint4)
			{
				web = web4;
			}
			webTarg = webDown;
		}
	}
	
	IEnumerator HitButton(Transform button, bool isMenu)
	{
		// Check always passes false; the true path skips the sound and animation and goes straight
		// to GetLevel.
		if(isMenu)
		{
			StartCoroutine(GetLevel(button, isMenu));
		}
		else
		{
			aud.Play();
			// ChangeScale and GetLevel start together: ChangeScale moves the scale targets and
			// finally clears moving and sets load, which GetLevel waits for.
			moving = true;
			StartCoroutine("ChangeScale");
			StartCoroutine(GetLevel(button, isMenu));
			while(moving)
			{
				// Lerping toward targets that change every few hundredths of a second gives a
				// wobble instead of hitting each value.
				button.localScale = new Vector3(Mathf.Lerp(button.localScale.x, xVal, speedX*Time.deltaTime), Mathf.Lerp(button.localScale.y, yVal, speedY*Time.deltaTime), button.localScale.z);
				yield return null;
			}
		}
	}
	
	IEnumerator ChangeScale()
	{
		// Alternates y and x stretches with shrinking swings over at least 0.45 s in total, ending
		// at scale 1.
		yVal = 1.45f;
		yield return new WaitForSeconds(0.03f);
		xVal = 1.55f;
		yield return new WaitForSeconds(0.03f);
		yVal = 0.5f;
		yield return new WaitForSeconds(0.02f);
		xVal = 0.6f;
		yield return new WaitForSeconds(0.04f);
		yVal = 1.4f;
		yield return new WaitForSeconds(0.03f);
		xVal = 1.35f;
		yield return new WaitForSeconds(0.05f);
		yVal = 0.65f;
		yield return new WaitForSeconds(0.02f);
		xVal = 0.75f;
		yield return new WaitForSeconds(0.03f);
		yVal = 1.18f;
		yield return new WaitForSeconds(0.04f);
		xVal = 1.15f;
		yield return new WaitForSeconds(0.02f);
		yVal = 1f;
		yield return new WaitForSeconds(0.04f);
		xVal = 1f;
		yield return new WaitForSeconds(0.1f);
		moving = false;
		
		// Releases GetLevel's wait, so the fade starts only after the animation.
		load = true;
	}
	
	IEnumerator GetLevel(Transform b, bool isMenu)
	{
		// On the menu path lNum stays 0 and world keeps its last value; neither is used there.
		int lNum = 0;
		if(!isMenu)
		{
			LevelSelectorButton bScript = b.GetComponent<LevelSelectorButton>();
			lNum = bScript.lNum;
			world = bScript.world;
		}
		
		while(!load)
		{
			yield return null;
		}
		
		while(loadBlocker.color.a < 1)
		{
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a + 0.1f);
			yield return null;
		}
		
		_dontDestroy.DespawnAll();
		
		if(!isMenu)
		{
			// World name, a space and the number: world "Meaty Meadows" with lNum 3 loads "Meaty
			// Meadows 3".
			Application.LoadLevel(world+" "+lNum);
		}
		else
		{
			Application.LoadLevel("MainMenu");
		}
	}
}
