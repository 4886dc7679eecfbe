/*
 * Runs one level scene. Start caches scene objects, adds AudioPaused to the audio sources, fits
 * the layout to the screen aspect, and fades in before the Lurch appears. Clicks that hit no
 * collider turn the cage in 45° steps, which Update eases toward each frame; the first such click
 * drops the ball and starts the countdown. The public Win and Fail coroutines spawn a pooled
 * result menu and wait for a button, which leads to FadeOut and a scene load. The won, failed,
 * lurchDead and loading flags stop these paths from overlapping.
 */
using UnityEngine;
using System.Collections;

public class Control : MonoBehaviour 
{
	public GameObject cage, pauseMenu, lWall, rWall, tWall, winMenu, loseMenu; //Objects
	/// <summary>
	/// timeLeft starts at 1 so that the loop in Timer runs on its first pass. newAngle is the
	/// cage's target z angle, which Update eases toward.
	/// </summary>
	public float  timeLeft = 1.0f, speed = 5.0f, newCageSize = 1, newAngle;
	public Rigidbody ball;
	AudioClip rFinger;
	AudioClip[] creaks;
	AudioClip[] fingers;
	/// <summary>
	/// filterColor picks a case in SetFilter (0 to 3). lastLevelInAct selects which act's
	/// final-level score keys Start checks.
	/// </summary>
	public int thisLevelNumber = 10, filterColor, lastLevelInAct;
	/// <summary>
	/// Stays transparent black unless SetFilter picks a tint, so filter 0 draws nothing.
	/// </summary>
	Color targLoadBlocker = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	public bool won, failed, lurchDead, winLoseButtonContinue, stopMouseClick, isAct1L4, lurchStarted, kiipReward;
	public tk2dSprite loadBlocker, paBu, colorFilter;
	public TextMesh scoreIndicator;
	public AudioClip creak1, creak2, creak3, creak4, creak5, creak6, creak7, creak8, creak9, creak10, creak11, creak12, 
		creak13, creak14, creak15, finger1, finger2;
	/// <summary>
	/// Holds 15 seconds until Timer starts. From then on it is the absolute Time.time at which the
	/// countdown ends.
	/// </summary>
	float startTime = 15.0f;
	AudioSource[] allAudioSources;
	AudioSource cageAudio, aud, bgmAudio, ambience;
	GameObject bgm;
	Transform cageT, pauseMenT, thisT, scorePanelT, _clouds, _pausePlayButton;
	Vector3 scorePanelVal = new Vector3(0, 0, 0);
	Camera cam;
	TextMesh winMenuScore;
	float flashScoreTarget = 1.0f;
	Material scoreIndicMat;
	RaycastHit hit;
	public GameObject l1, l2, l3, l4;
	GameObject[] l;
	tk2dSprite playButton;
	float halfScreenPoint, currScore, finalScore, origCagePos, origCloudsPos, bgmVolume;
	/// <summary>
	/// cageRot is the cage's index in a ring of eight 45° steps. gameMusicOn is 1 when music is
	/// enabled.
	/// </summary>
	int cageRot, clickCount, pauseSlideSpeed = 5, actComplete, gameMusicOn = 1;
	bool scorePanelDo, paused, firstTouch, shakeEat, timerStopped, chosenButton, belowFiveLeft, loading;
	Lurch ballScript;
	DontDestroy dontDestroy;
	Vector3 currentEuler = new Vector3(0, 0, 0), pauseMenSt = Vector3.zero, pauseMenEn = Vector3.zero, pauseMenNew = Vector3.zero;
	float camAspect;
	
	void Start()
	{
		// Resets the time scale because a previous scene may have been left in the paused state
		// (scale 0).
		Time.timeScale = 1;
        cam = camera;
		camAspect = cam.aspect;
		cage.GetComponent<MeshRenderer>().enabled = false;
		thisT = transform;
		cageAudio = cage.GetComponent<AudioSource>();
		allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		_clouds = GameObject.FindGameObjectWithTag("cl").transform;
		_pausePlayButton = paBu.transform;
		origCloudsPos = _clouds.position.y;
		// Every source found here gets an AudioPaused, so Pause and Unpause can read its flag
		// without a null check. Sources created after Start are not in allAudioSources.
		foreach(AudioSource a in allAudioSources)
		{
			if(!a.GetComponent<AudioPaused>()) // Attach AudioPaused script to all AudioSources that don't have it
				a.gameObject.AddComponent<AudioPaused>();
		}
		bgm = GameObject.FindGameObjectWithTag("bgm");
		ambience = GameObject.FindGameObjectWithTag("bgmC").audio;
		bgmAudio = bgm.audio;
		scorePanelT = scoreIndicator.transform.parent;
		// GetInt falls back to 0, but a key that was never saved is forced to 1, so music is on by
		// default.
		gameMusicOn = PlayerPrefs.GetInt("GameMusic", 0);

        if (!PlayerPrefs.HasKey("GameMusic")) 
		{
			gameMusicOn = 1;
		}
		
		aud = audio;
		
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
		
		fingers = new AudioClip[2];
		fingers[0] = finger1; 
		fingers[1] = finger2; 
		
		pauseMenT = pauseMenu.transform;
		cageT = cage.transform;
		
		// actComplete becomes 1 only when lastLevelInAct is 1 to 4 and no old or high score has
		// been saved for the level named "Act N 20" of that act.
		if(lastLevelInAct > 0)
		{
			switch(lastLevelInAct)
			{
			case 1:
				if(!PlayerPrefs.HasKey("Act 1 20oldScore") && !PlayerPrefs.HasKey("Act 1 20highScore"))
				{
					actComplete = 1;
				}
			break;
			case 2:
				if(!PlayerPrefs.HasKey("Act 2 20oldScore") && !PlayerPrefs.HasKey("Act 2 20highScore"))
				{
					actComplete = 1;
				}
			break;
			case 3:
				if(!PlayerPrefs.HasKey("Act 3 20oldScore") && !PlayerPrefs.HasKey("Act 3 20highScore"))
				{
					actComplete = 1;
				}
			break;
			case 4:
				if(!PlayerPrefs.HasKey("Act 4 20oldScore") && !PlayerPrefs.HasKey("Act 4 20highScore"))
				{
					actComplete = 1;
				}
			break;
			}
		}
		
		// Clicks at or right of this x turn the cage one way, and clicks left of it turn the other
		// way (see Rot).
		halfScreenPoint = Screen.width / 2;
		
		ballScript = ball.GetComponent<Lurch>();
		scoreIndicator.text = startTime.ToString ("00.0");
		
		scoreIndicMat = scoreIndicator.renderer.material;
		scoreIndicMat.color = new Color(scoreIndicMat.color.r, scoreIndicMat.color.g, scoreIndicMat.color.b, 1.0f);
		
		dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();
		origCagePos = cageT.position.y;
		
		// ScreenSetup must run after cageT, scorePanelT and pauseMenT are cached, and it sets
		// pauseMenSt. That is why pauseMenNew is copied from pauseMenSt only afterwards.
		ScreenSetup();

		pauseMenNew = pauseMenSt; 
		StartCoroutine(FadeIn());
	}

	/// <summary>
	/// Picks a hand-tuned layout by camera aspect (width/height). 0.75 and 0.6 are matched exactly,
	/// and 0.6 is excluded from the 0.5–0.62 band so it gets its own branch. The 0.6 and 0.62–0.65
	/// branches keep the scene's orthographic size. An aspect outside every branch keeps the scene
	/// positions, and pauseMenSt stays at its zero default.
	/// </summary>
	void ScreenSetup()
	{
		cageT.localScale = new Vector3(newCageSize, newCageSize, newCageSize);
		
		if(camAspect == (3.0f / 4.0f)) // 3 / 4
		{
			scorePanelT.position = new Vector3(-1.13f, 3.0f, -15.0f);
			pauseMenSt = new Vector3(1.98f, -1.0f, -15.0f);
			pauseMenEn = new Vector3(1.06f, -1.0f, -15.0f);
			cageT.position = new Vector3(thisT.position.x, 1.58f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.9f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(1.93f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 2.62f, tWall.transform.localPosition.z);
			
			cam.orthographicSize = 2.34f;
		}
		else if(camAspect >= 0.66f && camAspect < 0.7f) // 2 / 3
		{
			scorePanelT.position = new Vector3(-1.24f, 3.37f, -15.0f);
			pauseMenSt = new Vector3(2.03f, -1.44f, -15.0f);
			pauseMenEn = new Vector3(1.12f, -1.13f, -15.0f);
			cageT.position = new Vector3(thisT.position.x, 1.76f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.95f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(2.0f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 2.98f, tWall.transform.localPosition.z);
			
			cam.orthographicSize = 2.73f;
		}
		else if(camAspect >= 0.5f && camAspect < 0.62f && camAspect != 0.6f)
		{	
			scorePanelT.position = new Vector3(-1.15f, 3.77f, -15.0f);
			pauseMenSt = new Vector3(2.06f, -1.8f, -15.0f);
			pauseMenEn = new Vector3(1.03f, -1.8f, -15.0f);
			cageT.position = new Vector3(thisT.position.x, 2.05f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.9f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(1.93f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 3.34f, tWall.transform.localPosition.z);
			
			cam.orthographicSize = 3.1f;
		}
		else if(camAspect == 0.6f) // 9 / 15
		{
			scorePanelT.position = new Vector3(-1.15f, 3.64f, -15.0f);
			pauseMenSt = new Vector3(1.97f, -1.59f, -15.0f);
			pauseMenEn = new Vector3(1.03f, -1.598f, -15.0f);
			cageT.position = new Vector3(thisT.position.x, 2.05f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.9f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(1.93f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 3.34f, tWall.transform.localPosition.z);
		}
		else if(camAspect >= 0.62f && camAspect < 0.65f) // 5 / 8 (iPhone)
		{
			scorePanelT.position = new Vector3(-1.15f, 3.57f, -15.0f);
			pauseMenSt = new Vector3(2.05f, -1.59f, -15.0f);
			pauseMenEn = new Vector3(1.16f, -1.598f, -15.0f);
			cageT.position = new Vector3(thisT.position.x, 2.05f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.9f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(1.93f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 3.34f, tWall.transform.localPosition.z);
		}

		// Moves the wall tops to the cage's depth, which the branch above has just set.
		Transform wallTops = GameObject.FindGameObjectWithTag("wl").transform;
		wallTops.position = new Vector3(wallTops.position.x, wallTops.position.y, cageT.position.z);
		pauseMenT.position = pauseMenSt;
	}
	
	IEnumerator StopMouseClick()
	{
		return null;
	}
	
	void Update () 
	{
		if(Input.GetMouseButtonDown(0) && !stopMouseClick) // If left mouse button pressed, isn't playing and clicks aren't blocked.
		{
			// Only colliders within 20 units of the camera count as hits. Any click that misses
			// them counts as a cage turn.
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit, 20.0f))
			{	
				if(hit.collider)
				{
					if(hit.collider.tag == "r")
					{
						Retry ();
					}
					if(hit.collider.tag == "p")
					{
						if(!paused)
						{
							// The play button sprite is fetched on the first pause click, and
							// Unpause reuses it later.
							if(!playButton)
								playButton = hit.collider.GetComponentInChildren<tk2dSprite>();		
							
							StartCoroutine(Pause());
						}
						else 
						{
							Unpause();
						}
					}
					if(hit.collider.tag == "m")
					{
						Quit();
					}		
				}
			}
			else
			{			
				if(!won && !failed && !paused && lurchStarted)
					Rot(Input.mousePosition.x);
			}
		}
		
		
		// Runs every frame, so the pause menu slides and the cage turns smoothly. Both use
		// Time.deltaTime, so they freeze once Pause sets the time scale to zero.
		pauseMenT.position = new Vector3(Mathf.Lerp(pauseMenT.position.x, pauseMenNew.x, pauseSlideSpeed * Time.deltaTime), pauseMenT.position.y, pauseMenT.position.z);
		// LerpAngle takes the shorter way around. Going from 0 to 315 therefore turns back 45°
		// rather than forward 315°.
		currentEuler = new Vector3(currentEuler.x, currentEuler.y, Mathf.LerpAngle (currentEuler.z, newAngle, speed * Time.deltaTime));
		cageT.eulerAngles = new Vector3(cageT.eulerAngles.x, cageT.eulerAngles.y, currentEuler.z);	
	}
	
	void Rot(float mousePos) // Manages the rotations of the cage
	{
		// The first turn releases the ball to physics and starts the countdown, so the timer does
		// not run before the player acts.
		if(!firstTouch)
		{
			firstTouch = true;
			ball.isKinematic = false;
			StartCoroutine(Timer());	
		}
		
		// A new random creak starts only when the previous one has finished, so rapid clicks do
		// not cut sounds off.
		if(!cageAudio.isPlaying) // Play cage rotation audio clip
		{
			AudioClip creak = creaks[Random.Range(0,creaks.Length)];
			cageAudio.clip = creak;
			cageAudio.Play(); // Play sound			
		}
		
		// Right-half clicks step cageRot down and left-half clicks step it up, wrapping between 0
		// and 7. For example, from 0 a right click gives 7, which maps below to 315°.
		switch(cageRot)                                                             
		{
		case 0:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 7;
			}
			else
			{
				cageRot = 1;
			}
		break;
		case 1:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 0;	
			}
			else
			{
				cageRot = 2;
			}
		break;
		case 2:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 1;	
			}
			else
			{
				cageRot = 3;
			}
		break;
		case 3:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 2;	
			}
			else
			{
				cageRot = 4;
			}
		break;
		case 4:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 3;	
			}
			else
			{
				cageRot = 5;
			}
		break;
		case 5:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 4;	
			}
			else
			{
				cageRot = 6;
			}
		break;
		case 6:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 5;	
			}
			else
			{
				cageRot = 7;
			}
		break;
		case 7:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 6;	
			}
			else
			{
				cageRot = 0;
			}			
		break;
		}
		
		// Each step is cageRot × 45 degrees.
		switch(cageRot)                                                             
		{
		case 0:
			newAngle = 0.0f;
		break;
		case 1:
			newAngle = 45.0f;
		break;
		case 2:
			newAngle = 90.0f;
		break;
		case 3:
			newAngle = 135.0f;
		break;
		case 4:
			newAngle = 180.0f;
		break;
		case 5:
			newAngle = 225.0f;
		break;
		case 6:
			newAngle = 270.0f;
		break;
		case 7:
			newAngle = 315.0f;
		break;
		}
	}
	
	void SetFilter() // Sets the color filter to different colors
	{
		switch(filterColor)
		{
			case 0: // No filter
				break;
			case 1: // Purple
				targLoadBlocker = new Color32(81, 23, 80, 66);
				break;
			case 2: // Orange, brown-ish
				targLoadBlocker = new Color32(119, 74, 0, 73);
				break;
			case 3: // Slate blue
				targLoadBlocker = new Color32(50, 65, 80, 86);
				break;
		}
		colorFilter.color = targLoadBlocker;
	}
	
	IEnumerator FadeIn() // Fade in at the start of the game
	{
		SetFilter();
		yield return new WaitForSeconds(0.1f);
		// Alpha drops by 0.1 each frame, so a fully opaque blocker clears in about ten frames.
		// Only then is the Lurch told to appear.
		while(loadBlocker.color.a > 0.0f)
		{
			float colA = loadBlocker.color.a;
			colA -= 0.1f;
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, colA);
			yield return null;	
		}
		ballScript.StartCoroutine(ballScript.Appear());	
	}
	
	IEnumerator FadeOut(int n) // Fade to black at the end of the game
	{
		// loading lets SawKill skip starting Fail once a scene change has begun. Time is restored
		// because a fade can start from the pause menu while the scale is 0.
		loading = true;
		Time.timeScale = 1;
		
		while(loadBlocker.color.a < 1.0f)
		{
			float colA = loadBlocker.color.a;
			colA += 0.1f;
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, colA);
			yield return null;	
		}
		
		// Pooled objects are despawned before the next level loads.
		dontDestroy.DespawnAll();
		
		yield return null;
		
		// Make sure the background music is playing and the respective script know that it's playing
		if(!bgmAudio.isPlaying && gameMusicOn == 1)
		{
			bgmAudio.Play();
			bgm.GetComponent<AudioPaused>().paused = false; 
		}
		
		switch(n) // Depending on quit, retry, or next
		{
			case 1: // Load main menu
				Application.LoadLevel("MainMenu");
				break;
			case 2:	// Retry
				Application.LoadLevel(Application.loadedLevel);
				break;
			case 3: // Next
				// On this level, Next goes to the end screen only if acts 1, 2 and 3 each have an
				// old or high score saved for their level 20. Otherwise it returns to level
				// select.
				if(isAct1L4)
				{
					if(PlayerPrefs.HasKey("Act 1 20oldScore") || PlayerPrefs.HasKey("Act 1 20highScore"))
					{
						if(PlayerPrefs.HasKey("Act 2 20oldScore") || PlayerPrefs.HasKey("Act 2 20highScore"))
						{
							if(PlayerPrefs.HasKey("Act 3 20oldScore") || PlayerPrefs.HasKey("Act 3 20highScore"))
							{
								Application.LoadLevel("EndScreen");
							}
							else
							{
								Application.LoadLevel("LevSelect");
							}
						}
						else
						{
							Application.LoadLevel("LevSelect");
						}
					}
					else
					{
						Application.LoadLevel("LevSelect");
					}
				}
				else
				{
					// Loads the next scene by build index, so levels must be ordered consecutively
					// in the build settings.
					Application.LoadLevel(Application.loadedLevel + 1);
				}
				break;
		}
	}
	
	IEnumerator ScoreIndicatorFade() // Fade the timer placeholder
	{
		while(scoreIndicMat.color.a > 0.0f)
		{
			float colA = scoreIndicMat.color.a;
			colA -= 0.1f;
			scoreIndicMat.color = new Color(scoreIndicMat.color.r, scoreIndicMat.color.g, scoreIndicMat.color.b, colA);
			yield return null;	
		}
	}
	
	public IEnumerator ScrollScore() // Progressively increase the score
	{
		while(currScore < finalScore)
		{
			// Counts up at 5000 points per second. A score of 12000 takes 2.4 s to scroll.
			currScore = Mathf.MoveTowards(currScore, finalScore, 5000.0f * Time.deltaTime);
			winMenuScore.text = currScore.ToString("00000");
			yield return null;
		}
	}
	
	/// <summary>
	/// Eases the panel scale toward whatever ScorePanelChange sets, and stops when that coroutine
	/// clears scorePanelDo.
	/// </summary>
	IEnumerator ScorePanel() // Makes score panel pop up (this is very jenky)
	{
		scorePanelDo = true;
		StartCoroutine(ScorePanelChange());
		while(scorePanelDo)
		{
			scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(scorePanelVal.x, scorePanelVal.y, 1), 11 * Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Sets a squash-and-stretch sequence of targets 0.04 s apart. It ends at scale zero, so the
	/// panel shrinks away, and after a further 0.5 s it ends the lerp loop (about 0.78 s in total).
	/// </summary>
	IEnumerator ScorePanelChange() // Changes the values for the coroutine above (above, above, above)
	{
		scorePanelVal.x = 1.2f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.y = 1.4f;
		yield return new WaitForSeconds(0.04f);
		
		scorePanelVal.x = 0.8f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.y = 0.7f;
		yield return new WaitForSeconds(0.04f);
		
		scorePanelVal.x = 1.1f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.y = 1;
		yield return new WaitForSeconds(0.04f);
		
		scorePanelVal.x = 0;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.y = 0;				
		yield return new WaitForSeconds(0.5f);
		
		scorePanelDo = false;
	}
	
	public IEnumerator Win() // Score and establish win
	{
		// A dead Lurch turns a late win into a failure. The failed guard keeps Fail from starting
		// a second menu.
		if(lurchDead || failed)
		{
			if(lurchDead && !failed)
			{
				StartCoroutine(Fail());
			}
			yield return false;
			yield break;
		}	
		
		if(actComplete == 1)
		{
			switch(lastLevelInAct)
			{
			case 1:

				break;
			case 2:

				break;
			case 3:

				break;
			case 4:

				break;
			}
		}
		
		// Setting won ends the Timer loop and makes Fail return at once.
		won = true;
		
		yield return new WaitForSeconds(1.0f);
		
		// The score is 1200 per second left. For example, 10 s gives 12000 points, which is 2
		// stars.
		finalScore = timeLeft * 1000.0f * 1.2f;
		StartCoroutine(ScorePanel());
		string lName = Application.loadedLevelName;
		StartCoroutine(ScoreIndicatorFade());
		
		Transform menu = PoolManager.Pools["GameStuff"].Spawn(winMenu.transform, new Vector3(0.25f, 3, -15), Quaternion.identity);
		PlaySound();
		WinLoseMenu winMenuScript = menu.GetComponent<WinLoseMenu>();
		winMenuScore = winMenuScript.score;
		TextMesh quit = winMenuScript.quit, retry = winMenuScript.retry, next = winMenuScript.next;
		chosenButton = false;
		
		Collider qR = quit.collider, rR = retry.collider, nR = next.collider, fb = winMenuScript.fb.collider, tw = winMenuScript.tw.collider;
		tk2dSprite st1 = winMenuScript.star1, st2 = winMenuScript.star2, st3 = winMenuScript.star3;
		float highScore;
		
		// Compares with the value stored under the level name plus "oldScore", and saves a higher
		// score under the "highScore" key.
		highScore = PlayerPrefs.GetFloat(lName + "oldScore", 0);
		
		if(finalScore > highScore) // If high score, save high score as last score
		{
			PlayerPrefs.SetFloat(lName + "highScore", finalScore);
			PlayerPrefs.Save();
		}

		int fadeNo = 0;
		
		// The star thresholds 7000, 11000 and 15000 need about 5.84 s, 9.17 s and 12.5 s left.
		if(finalScore >= 7000.0f)
			fadeNo = 1;
		
		if(finalScore >= 11000.0f)
			fadeNo = 2;

		if(finalScore >= 15000.0f)
			fadeNo = 3;
		
		if(fadeNo > 0)
		winMenuScript.StartCoroutine(winMenuScript.FadeStars(fadeNo));
		
		// Runs once per frame until quit, retry or next is hit. After a hit it waits for
		// winLoseButtonContinue before fading out. The share buttons open a page and keep the loop
		// going.
		while(!chosenButton)
		{
			if(Input.GetMouseButtonDown(0) && !paused && !stopMouseClick)
			{
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, 20.0f))
				{	
					if(hit.collider)
					{
						if(hit.collider == qR)
						{
							chosenButton = true;
							winMenuScript.StartCoroutine(winMenuScript.ChosenButton(1));
							PlaySound();
							while(!winLoseButtonContinue)
							{
								yield return null;
							}
							StartCoroutine(FadeOut(1));
							break;
						}
						else if(hit.collider == rR)
						{
							chosenButton = true;
							winMenuScript.StartCoroutine(winMenuScript.ChosenButton(2));
							PlaySound();
							while(!winLoseButtonContinue)
							{
								yield return null;
							}
							StartCoroutine(FadeOut(2));
							break;
						}
						else if(hit.collider == nR)
						{
							chosenButton = true;
							winMenuScript.StartCoroutine(winMenuScript.ChosenButton(3));
							PlaySound();
							while(!winLoseButtonContinue)
							{
								yield return null;
							}
							StartCoroutine(FadeOut(3));
							break;
						}
						else if(hit.collider == fb)
						{
							Application.OpenURL("https://www.facebook.com/samplestudiopage");
						}
						else if(hit.collider == tw)
						{
							Application.OpenURL("https://www.twitter.com/samplestudiopage");
						}
					}
				}
			}
			yield return null;
		}
		
		// Once a button is chosen, earned stars are forced fully visible and the score snaps to
		// its final value, even if their animations have not finished.
		if(fadeNo >= 1)
		{
			st1.color = new Color(st1.color.r, st1.color.g, st1.color.b, 1.0f);
		}
		
		if(fadeNo >= 2)
		{
			st2.color = new Color(st2.color.r, st2.color.g, st2.color.b, 1.0f);
		}
		
		if(fadeNo == 3)
		{
			st3.color = new Color(st3.color.r, st3.color.g, st3.color.b, 1.0f);
		}
		
		currScore = finalScore;
		winMenuScore.text = currScore.ToString("00000");
	}

	/// <summary>
	/// Reports full achievement progress only when the saved star total equals one of the listed
	/// milestones exactly.
	/// </summary>
	void CheckStars()
	{
		int currStars = PlayerPrefs.GetInt("TotalStars", 0);
		
		switch(currStars)
		{
		case 5:
		GameCenterSingleton.Instance.ReportAchievementProgress("grp.miseria5Stars", 100);
		break;
		case 10:
		GameCenterSingleton.Instance.ReportAchievementProgress("grp.miseria10Stars", 100);
		break;
		case 50:
		GameCenterSingleton.Instance.ReportAchievementProgress("grp.miseria50Stars", 100);
		break;
		case 100:
		GameCenterSingleton.Instance.ReportAchievementProgress("grp.miseria100Stars", 100);
		break;
		case 200:
		GameCenterSingleton.Instance.ReportAchievementProgress("grp.miseria200Stars", 100);
		break;
		case 240:
		GameCenterSingleton.Instance.ReportAchievementProgress("grp.miseria240Stars", 100);
		break;
		}
	}

	public IEnumerator SawKill() // Windmill know it killed the Lurchs
	{
		// The one-second delay lets the kill play out. If a fade-out has started by then, no
		// failure menu is shown.
		yield return new WaitForSeconds(1.0f);
		if(!loading)
			StartCoroutine(Fail());
	}
	
    public IEnumerator Fail() // Lurch or windmill killed Lurch
	{
		// The guard makes Fail a no-op after a win or a first failure, so only one result menu is
		// ever spawned.
		if(failed || won)
		{
			yield return false;
			yield break;
		}			
		
		failed = true;
		
		StartCoroutine(ScorePanel());
		StartCoroutine(ScoreIndicatorFade());
		
		Transform menu = PoolManager.Pools["GameStuff"].Spawn(loseMenu.transform, new Vector3(0.25f, 2.67f, -15), Quaternion.identity);
		PlaySound();
		WinLoseMenu winMenuScript = menu.GetComponent<WinLoseMenu>();
        TextMesh quit = winMenuScript.quit, retry = winMenuScript.retry;
		chosenButton = false;
		Collider qR = quit.collider, rR = retry.collider;
		
		while(!chosenButton)
		{
			// While paused, clicks here are ignored so pause-menu taps do not choose a result
			// button.
			if(!paused)
			{
				if(Input.GetMouseButtonDown(0))
				{
					Ray ray = cam.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					if(Physics.Raycast(ray, out hit, 20.0f))
					{	
						if(hit.collider)
						{
							if(hit.collider == qR)
							{
								chosenButton = true;
								winMenuScript.StartCoroutine(winMenuScript.ChosenButton(1));
								PlaySound();
								while(!winLoseButtonContinue)
								{
									yield return null;
								}
								StartCoroutine(FadeOut(1));
								break;
							}
							else if(hit.collider == rR)
							{
								chosenButton = true;
								winMenuScript.StartCoroutine(winMenuScript.ChosenButton(2));
								PlaySound();
								while(!winLoseButtonContinue)
								{
									yield return null;
								}
								StartCoroutine(FadeOut(2));
								break;
							}
						}
					}
				}	
			}
			yield return null;
		}	
	}
	
	/// <summary>
	/// Keeps shakeEat true for 0.1 s plus one frame. That is the length of the upward nudge in
	/// CageDown and CloudsDown.
	/// </summary>
	IEnumerator ShakeEat()
	{
		yield return new WaitForSeconds(0.1f);
		yield return null;
		shakeEat = false;	
	}
	
	public IEnumerator CageDown() // When Lurch steps on scale, get eaten
	{
		shakeEat = true; // First move Lurch up a little bit to simulate inertia
		// Started by name so that CloudsUp can stop it with StopCoroutine("CloudsDown"). Unity
		// stops coroutines by name only if they were started by name.
		StartCoroutine("CloudsDown");
		StartCoroutine(ShakeEat());
		// The cage first rises toward y 1.8 while shakeEat holds, then sinks toward 1.1.
		float targ = 1.8f;
		while(shakeEat)
		{
			cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, targ, cageT.position.z), 2 * Time.deltaTime);
			yield return null;
		}
		
		targ = 1.1f;
		while(cageT.position.y > targ) // Move Lurch down slooowwwwwwly
		{
			cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, targ, cageT.position.z), 3 * Time.deltaTime);
			yield return null;
		}
	}
	
	public IEnumerator CageUp() // If Lurch didn't step on scale in time, remove Lurch/increase Lurch count
	{
		StartCoroutine(CloudsUp());
		// This only stops a CageDown run that was started with its name string.
		StopCoroutine("CageDown");
		
		while(cageT.position.y < origCagePos)
		{
			cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, origCagePos, cageT.position.z), 3 * Time.deltaTime);
			yield return null;
		}
	}
	
	public IEnumerator CloudsDown()
	{
		// The clouds move toward y 0.4 during the nudge, then drop toward −1.5.
		float targ = 0.4f;
		while(shakeEat)
		{
			_clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, targ, _clouds.position.z), 5 * Time.deltaTime);
			yield return null;
		}
		
		targ = -1.5f;
		while(_clouds.position.y > targ)
		{
			_clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, targ, _clouds.position.z), 5 * Time.deltaTime);
			yield return null;
		}
	}
	
	public IEnumerator CloudsUp()
	{
		StopCoroutine("CloudsDown");
		
		while(_clouds.position.y < origCloudsPos)
		{
			_clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, origCloudsPos, _clouds.position.z), 5 * Time.deltaTime);
			yield return null;
		}
	}
	
	IEnumerator FadeBGM()
	{
		// Saves the volume so that FadeInBGM can raise the music back to it. Each frame the volume
		// changes by 0.1.
		bgmVolume = bgmAudio.volume;
		
		while(bgmAudio.volume > 0)
		{
			bgmAudio.volume -= 0.1f;
			yield return null;
		}
	}
	
	IEnumerator FadeInBGM()
	{
		bgmAudio.Play();
		bgm.GetComponent<AudioPaused>().paused = false;
		
		while(bgmAudio.volume < bgmVolume)
		{
			bgmAudio.volume += 0.1f;
			yield return null;
		}
	}
	
	/// <summary>
	/// The time scale is zeroed only after a 0.25 s wait, so the button swap, the menu slide and
	/// the music fade get time to run first, and not at all if unpaused by then. WaitForSeconds
	/// would never finish once time is stopped.
	/// </summary>
	IEnumerator Pause() // Pause the game
	{
		paused = true;
		PlaySound();
		playButton.color = new Color(1, 1, 1, 1);
		paBu.color = new Color(1, 1, 1, 0);
		_pausePlayButton.localScale = new Vector3(1.38f, 1.38f, 1f);
		pauseSlideSpeed = 10;
		pauseMenNew = pauseMenEn;
		ambience.Pause();
		if(gameMusicOn == 1)
			StartCoroutine(FadeBGM());
		
		yield return new WaitForSeconds(0.25f);
		if(!paused)
			yield break;
		Time.timeScale = 0;
		iTween.Stop(cam.gameObject);
		
		// Skips destroyed sources and this object's own source, so the click sound can finish.
		// Only sources that were playing are flagged, so Unpause resumes just those.
		foreach(AudioSource audioS in allAudioSources)
		{
			if(audioS)
			{
				AudioPaused ps = audioS.GetComponent<AudioPaused>();
				if(audioS.isPlaying && audioS != aud)
				{
					audioS.Pause();
					ps.paused = true;
				}
			}
		}		
	}
	
	void Unpause() // Resume the game
	{
		PlaySound();
		_pausePlayButton.localScale = new Vector3(1, 1, 1);
		pauseMenNew = pauseMenSt;
		pauseSlideSpeed = 5;
		playButton.color = new Color(1, 1, 1, 0);
		paBu.color = new Color(1, 1, 1, 1);
		ambience.Play();
		if(gameMusicOn == 1)
			StartCoroutine(FadeInBGM());
		Time.timeScale = 1;
		paused = false;
		
		foreach(AudioSource audioS in allAudioSources)
		{
			if(audioS)
			{
				AudioPaused ps = audioS.GetComponent<AudioPaused>();
				// Only flagged sources on active objects are restarted. Play restarts a clip from
				// its beginning rather than resuming it.
				if(ps.paused && ps.gameObject.activeInHierarchy)
				{
					ps.paused = false;
					audioS.Play();
				}
			}
		}	
	}
	
	void Retry()
	{
		PlaySound();
		ambience.Play();
		
		if(gameMusicOn == 1)
			StartCoroutine(FadeInBGM());
		
		StartCoroutine(FadeOut(2));
	}
	
	void Quit()
	{
		PlaySound();
		ambience.Play();
		
		if(gameMusicOn == 1)
			StartCoroutine(FadeInBGM());
		
		StartCoroutine(FadeOut(1));
	}
	
	public void AddTime(int val)
	{
		// While the timer runs, moving the end time is enough because Timer recalculates every
		// frame. After it stops, timeLeft and the display are recalculated here.
		if(!timerStopped)
		{
			startTime += val;
		}
		else
		{
			startTime += val;
			timeLeft = startTime - Time.time;
			scoreIndicator.text = timeLeft.ToString ("00.0");
		}
	}
	
	IEnumerator FlashScore()
	{
		StartCoroutine(FlashScoreTarg());
		// While under five seconds remain, the panel eases toward a target that FlashScoreTarg
		// switches between 1.1 and 0.9 every 0.3 s. Afterwards it eases back to scale 1.
		while(belowFiveLeft && !timerStopped)
		{
			scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(flashScoreTarget, flashScoreTarget, 1), 5 * Time.deltaTime);
			yield return null;
		}
		
		// Move back to normal size
		flashScoreTarget = 1;
		
		while(!belowFiveLeft && !timerStopped && scorePanelT.localScale.x != flashScoreTarget)
		{
			flashScoreTarget = 1;
			scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(flashScoreTarget, flashScoreTarget, 1), 5 * Time.deltaTime);
			yield return null;
		}
	}
	
	IEnumerator FlashScoreTarg()
	{
		while(belowFiveLeft && !timerStopped)
		{
			flashScoreTarget = 1.1f;
			yield return new WaitForSeconds(0.3f);
			flashScoreTarget = 0.9f;
			yield return new WaitForSeconds(0.3f);
		}
		
		flashScoreTarget = 1;
	}
	
	public IEnumerator Timer() // When Lurch gets on the ball, start timer, if timer runs out, you failed
	{
		startTime = 15.0f;
		// Turns the 15 seconds into an absolute end time. For example, starting at Time.time 10
		// gives 25, so at 21.5 timeLeft is 3.5 and the flashing starts.
		startTime = Time.time + startTime;
		while(timeLeft  > 0 && !won && !failed && !lurchDead)
		{
			timeLeft = startTime - Time.time;
			
			if(timeLeft < 0.0f)
			{
				timeLeft = 0.0f;
			}
			
			if(!belowFiveLeft)
			{
				if(timeLeft < 5.0f)
				{
					belowFiveLeft = true;
					StartCoroutine(FlashScore());
				}
			}
			else
			{
				// AddTime can push the remaining time back above five seconds. Clearing the flag
				// ends the flashing and lets it restart later.
				if(timeLeft > 5.0f)
				{
					belowFiveLeft = false;
				}
			}
			
			scoreIndicator.text = timeLeft.ToString ("00.0");
			yield return null;
		}
		// This stops further flashing and makes AddTime update the display directly.
		timerStopped = true;
		if(won)
		{
			yield return false;
			yield break;
		}
		
		// timeLeft is clamped to exactly 0 when time runs out, so this branch runs only on a
		// timeout and not after a death.
		if(timeLeft == 0)
		{
			ballScript.StartCoroutine(ballScript.DestroySelf(gameObject, true));
		}
		
		if(!lurchDead) // If lurch isn't dead, then the player didn't kill the lurchs in time.
		{
			StartCoroutine(Fail());
		}
	}
	
	void PlaySound()
	{
		// Picks one of the two finger clips at random on this object's own source. Play restarts
		// any clip already playing.
		rFinger = fingers[Random.Range(0,fingers.Length)];
		aud.clip = rFinger;
		aud.Play ();
	}
}
