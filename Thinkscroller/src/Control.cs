/*
 * Runs one level: left and right input turns the cage in 45-degree steps, a countdown starts on
 * the first turn, and the time left when the level is won becomes the score. Start caches objects
 * found by tag, then FadeIn reveals the scene and tells the ball's Lurch script to appear. Rot
 * releases the ball and starts Timer, which ends in a failure, a ball destruction or nothing if
 * the level was already won. Win and Fail each show a pooled menu, read edge-detected pad and
 * keyboard input until a button is confirmed, then call FadeOut to load the next scene. The won,
 * failed, lurchDead and paused flags are shared by these coroutines and gate input and each other.
 * Pause freezes Time.timeScale and pauses playing AudioSources, marking them through AudioPaused
 * so Unpause restarts only those.
 */
using UnityEngine;
using System.Collections;

public class Control : MonoBehaviour {

    /// <summary>
    /// Seconds left on the countdown, rewritten every frame by Timer and clamped at 0. Win turns it
    /// into the score at 1200 points per second, so 9.2 s gives 11040.
    /// </summary>
    public float timeLeft = 1f;
    /// <summary>
    /// Fraction-per-second rate for the cage's eased turn in Update.
    /// </summary>
    float speed = 3f;
    public float newCageSize = 1f;
    /// <summary>
    /// Target cage Z angle from Rot, always a multiple of 45 between 0 and 315.
    /// </summary>
    public float newAngle;
    public GameObject cage;
    public GameObject pauseMenu;
    public GameObject lWall;
    public GameObject rWall;
    public GameObject tWall;
    public GameObject winMenu;
    public GameObject loseMenu;
    public GameObject guiAlert;
    public GameObject controllerGUI;
    public Rigidbody ball;
    public int thisLevelNumber = 10;
    public int filterColor;
    public int lastLevelInAct;
    public bool won = false;
    public bool failed = false;
    public bool lurchDead = false;
    /// <summary>
    /// Win and Fail wait on this after starting the menu's ChosenButton and only then start
    /// FadeOut; it is only read in this class.
    /// </summary>
    public bool winLoseButtonContinue = false;
    /// <summary>
    /// Mirrors won, refreshed every 0.5 s by StopMouseClick, and blocks cage turning in Update.
    /// </summary>
    public bool stopMouseClick = false;
    /// <summary>
    /// Changes which scene FadeOut(3) loads: the end screen or level select instead of the next
    /// build index.
    /// </summary>
    public bool isAct1L4 = false;
    /// <summary>
    /// Must be true before Update accepts turn input; it is only read in this class.
    /// </summary>
    public bool lurchStarted = false;
    public bool kiipReward = false;
    public bool checkGiftiz = false;
    tk2dSprite loadBlocker;
    public tk2dSprite paBu;
    tk2dSprite colorFilter;
    /// <summary>
    /// Tint that SetFilter applies to the color filter; it stays fully transparent when filterColor
    /// is 0 or any value other than 1 to 3.
    /// </summary>
    Color targLoadBlocker = new Color(0f, 0f, 0f, 0f);
    public TextMesh scoreIndicator;
    public Transform buttonParticles;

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

    public AudioClip finger1;
    public AudioClip finger2;
    AudioClip rFinger;

    AudioClip[] creaks;
    AudioClip[] fingers;

    public GameObject l1;
    public GameObject l2;
    public GameObject l3;
    public GameObject l4;
    GameObject[] l;

    AudioSource[] allAudioSources;
    AudioSource cageAudio;
    AudioSource aud;
    AudioSource bgmAudio;
    AudioSource ambience;

    /// <summary>
    /// Holds the 15 s budget until Timer turns it into the absolute Time.time deadline; AddTime
    /// adds seconds to whichever form it holds.
    /// </summary>
    float startTime = 15f;
    /// <summary>
    /// Rot compares its argument with this to pick a direction; keyboard and shoulder buttons pass
    /// this value plus or minus 1.
    /// </summary>
    float halfScreenPoint;
    float currScore;
    float finalScore;
    float origCagePos;
    float origCloudsPos;
    /// <summary>
    /// Scale that FlashScore eases the score panel toward; FlashScoreTarg swaps it between 1.1 and
    /// 0.9.
    /// </summary>
    float flashScoreTarget = 1f;
    /// <summary>
    /// Music volume saved by FadeBGM so FadeInBGM can raise it back to the same level.
    /// </summary>
    float bgmVolume;

    GameObject bgm;

    /// <summary>
    /// Cage step index 0 to 7; newAngle is index times 45.
    /// </summary>
    int cageRot = 0;
    int clickCount = 0;
    int pauseSlideSpeed = 5;
    /// <summary>
    /// 1 when music is on; Pause, Unpause, Retry and Quit only fade music when it is 1.
    /// </summary>
    int gameMusicOn = 1;
    /// <summary>
    /// Index into _pauseArray: 0 resumes, 1 retries, 2 quits, as handled in PauseSelection.
    /// </summary>
    int selectedPauseBtn = 0;

    Vector3 scorePanelVal = new Vector3(0f, 0f, 0f);
    Vector3 currentEuler = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Pause menu off-screen and on-screen positions, set in ScreenSetup; pauseMenNew is the one
    /// Update slides toward.
    /// </summary>
    Vector3 pauseMenSt = new Vector3(0f, 0f, 0f);
    Vector3 pauseMenEn = new Vector3(0f, 0f, 0f);
    Vector3 pauseMenNew = new Vector3(0f, 0f, 0f);

    Transform cageT;
    Transform pauseMenT;
    Transform thisT;
    Transform scorePanelT;
    Transform _clouds;
    Transform _pausePlayButton;
    Transform[] _pauseArray;
    /// <summary>
    /// Null until SpawnParticles runs 1 s after a menu opens, so the Win and Fail loops test it
    /// before moving it.
    /// </summary>
    Transform _buttonParticles;

    Camera cam;

    TextMesh winMenuScore;

    RaycastHit hit;

    /// <summary>
    /// Keeps ScorePanel running; ScorePanelChange clears it at the end of its sequence.
    /// </summary>
    bool scorePanelDo = false;
    bool paused = false;
    /// <summary>
    /// Set by the first Rot so the ball is released and Timer started only once.
    /// </summary>
    bool firstTouch = false;
    /// <summary>
    /// True for about 0.1 s after CageDown starts; CageDown and CloudsDown both switch from their
    /// first to their second target when it clears.
    /// </summary>
    bool shakeEat = false;
    /// <summary>
    /// Set when Timer's loop ends; afterwards AddTime also recomputes and shows timeLeft, since
    /// Timer no longer does.
    /// </summary>
    bool timerStopped = false;
    /// <summary>
    /// Ends the Win or Fail selection loop; reset at the start of each.
    /// </summary>
    bool chosenButton;
    /// <summary>
    /// True while fewer than 5 s remain; entering this state starts FlashScore, and AddTime pushing
    /// past 5 s clears it.
    /// </summary>
    bool belowFiveLeft = false;
    /// <summary>
    /// Set by FadeOut so a pending SawKill does not open the lose menu during the scene change.
    /// </summary>
    bool loading = false;
    bool controllerDisconnected = false;

    Material scoreIndicMat;

    Lurch ballScript;
    DontDestroy dontDestroy;

	// Use this for initialization
	void Start () {
        // The level must run at normal speed even if time was left at 0.
        Time.timeScale = 1f;
        cam = camera;
        cam.orthographicSize = 2.15f;
        cage.GetComponent<MeshRenderer>().enabled = false;
        thisT = transform;
        cageAudio = cage.GetComponent<AudioSource>();
        // A snapshot of the AudioSources that exist now; Pause and Unpause only walk this array.
        allAudioSources = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        _clouds = GameObject.FindGameObjectWithTag("cl").transform;
        _pausePlayButton = paBu.transform;
        origCloudsPos = _clouds.position.y;

        // Every source gets an AudioPaused component because Unpause reads it from each source
        // without a null check.
        foreach (AudioSource aud in allAudioSources) {
            if (!aud.GetComponent<AudioPaused>()) {
                aud.gameObject.AddComponent<AudioPaused>();
            }
        }

        loadBlocker = GameObject.FindGameObjectWithTag("lb").GetComponent<tk2dSprite>();
        colorFilter = GameObject.FindGameObjectWithTag("cf").GetComponent<tk2dSprite>();

        colorFilter.transform.localPosition = new Vector3(0f, 1f, 1f);

        bgm = GameObject.FindGameObjectWithTag("bgm");
        ambience = GameObject.FindGameObjectWithTag("bgmC").audio;
        bgmAudio = bgm.audio;

        scorePanelT = scoreIndicator.transform.parent;

        // GetInt returns 0 for a missing key, so the HasKey check below treats a missing setting
        // as music on, while a stored 0 means off.
        gameMusicOn = PlayerPrefs.GetInt("GameMusic", 0);

        if (!PlayerPrefs.HasKey("GameMusic")) {
            gameMusicOn = 1;
        }

        // Order must match the actions in PauseSelection: 0 resume, 1 retry, 2 quit.
        _pauseArray = new Transform[3];
        _pauseArray[0] = GameObject.FindGameObjectWithTag("p").transform;
        _pauseArray[1] = GameObject.FindGameObjectWithTag("r").transform;
        _pauseArray[2] = GameObject.FindGameObjectWithTag("m").transform;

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
        // Integer division before the float assignment, so an odd width rounds down, e.g. 1025
        // gives 512.
        halfScreenPoint = Screen.width / 2;

        ballScript = ball.GetComponent<Lurch>();
        // Shows the full 15.0 before the first turn starts Timer.
        scoreIndicator.text = startTime.ToString("00.0");
        scoreIndicMat = scoreIndicator.renderer.material;
        // Forces full opacity so ScoreIndicatorFade starts from an opaque indicator.
        scoreIndicMat.color = new Color(scoreIndicMat.color.r, scoreIndicMat.color.g, scoreIndicMat.color.b, 1f);

        dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();

        origCagePos = cageT.position.y;

        ScreenSetup();

        // Must follow ScreenSetup, which is what sets pauseMenSt; before it the target would be
        // the zero vector and Update would slide the menu to x 0.
        pauseMenNew = pauseMenSt;
        StartCoroutine(FadeIn());
	}

    /// <summary>
    /// Places the walls, cage, score panel and pause menu at fixed world positions for the 2.15
    /// orthographic size set in Start; the pause menu starts off to the right at x 4.62 and slides
    /// in to x 3.
    /// </summary>
    void ScreenSetup() {
        scorePanelT.position = new Vector3(-3f, 2.97f, -15f);
        pauseMenSt = new Vector3(4.62f, -0.62f, -15f);
        pauseMenEn = new Vector3(3f, -0.62f, -15f);

        cageT.position = new Vector3(thisT.position.x, 1.7f, 3.45f);

        lWall.transform.localPosition = new Vector3(-3.97f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
        rWall.transform.localPosition = new Vector3(3.985f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);

        tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 2.6f, tWall.transform.localPosition.z);

        Transform wlObj = GameObject.FindGameObjectWithTag("wl").transform;
        // Moves the wl-tagged object to the cage's depth, keeping its x and y.
        wlObj.position = new Vector3(wlObj.position.x, wlObj.position.y, cageT.position.z);

        pauseMenT.position = pauseMenSt;
    }

    /// <summary>
    /// Never exits on its own; after Win starts it, won stays set here, so turn input stays
    /// blocked.
    /// </summary>
    IEnumerator StopMouseClick() {
        while (true) {
            if (won) {
                stopMouseClick = true;
            } else {
                stopMouseClick = false;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    void Update() {
        // Pause sets paused before its 0.25 s wait, so a second press inside that window calls
        // Unpause and Pause then returns without stopping time.
        if (Input.GetButtonDown("start") || Input.GetKeyDown(KeyCode.Escape)) {
            if (!paused) {
                StartCoroutine(Pause());
            } else {
                Unpause();
            }
        }

        // Turns are accepted only mid-level; each press moves exactly one step.
        if (!won && !failed && !paused && lurchStarted && !stopMouseClick) {
            if (Input.GetButtonDown("R1") || Input.GetKeyDown(KeyCode.RightArrow)) {
                Rot(halfScreenPoint + 1f);
            } else if (Input.GetButtonDown("L1") || Input.GetKeyDown(KeyCode.LeftArrow)) {
                Rot(halfScreenPoint - 1f);
            }
        }

        // Each frame covers pauseSlideSpeed times deltaTime of the remaining distance, e.g. about
        // a sixth per frame at speed 10 and 60 fps; with timeScale 0 deltaTime is 0 and the slide
        // halts.
        pauseMenT.position = new Vector3(Mathf.Lerp(pauseMenT.position.x, pauseMenNew.x, pauseSlideSpeed * Time.deltaTime), pauseMenT.position.y, pauseMenT.position.z);
        // The angle is kept in currentEuler and eased with LerpAngle, which takes the short way
        // round, so 315 to 0 turns +45 degrees rather than -315.
        currentEuler = new Vector3(currentEuler.x, currentEuler.y, Mathf.LerpAngle(currentEuler.z, newAngle, speed * Time.deltaTime));
        cageT.eulerAngles = new Vector3(cageT.eulerAngles.x, cageT.eulerAngles.y, currentEuler.z);
    }

    void Rot(float mousePos) {
        // The first turn makes the ball physical and starts the countdown.
        if (!firstTouch) {
            firstTouch = true;
            ball.isKinematic = false;
            StartCoroutine(Timer());
        }

        // A new random creak starts only when none is playing, so rapid turns do not cut one
        // another off.
        if (!cageAudio.isPlaying) {
            AudioClip rCreak = creaks[Random.Range(0, creaks.Length)];
            cageAudio.clip = rCreak;
            cageAudio.Play();
        }

        // A right press (at or above halfScreenPoint) lowers the index and a left press raises it,
        // both wrapping around 0 and 7; from 0 a right press gives 7, i.e. 315 degrees.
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

        switch(cageRot) {
            case 0:
                newAngle = 0f;
                break;
            case 1:
                newAngle = 45f;
                break;
            case 2:
                newAngle = 90f;
                break;
            case 3:
                newAngle = 135f;
                break;
            case 4:
                newAngle = 180f;
                break;
            case 5:
                newAngle = 225f;
                break;
            case 6:
                newAngle = 270f;
                break;
            case 7:
                newAngle = 315f;
                break;
        }
    }

    void SetFilter() {
        // Only values 1 to 3 change the tint; the colors are applied as given.
        switch (filterColor) {
            case 0:
                break;
            case 1:
                targLoadBlocker = new Color32(81, 23, 80, 66);
                break;
            case 2:
                targLoadBlocker = new Color32(119, 74, 0, 73);
                break;
            case 3:
                targLoadBlocker = new Color32(50, 65, 80, 86);
                break;
        }
        colorFilter.color = targLoadBlocker;
    }

    IEnumerator FadeIn() {
        SetFilter();
        yield return new WaitForSeconds(0.1f);
        // Alpha falls 0.1 per frame, so an opaque blocker clears in about 10 frames; the test is >
        // 0 so a slightly negative alpha still ends the loop.
        while (loadBlocker.color.a > 0) {
            float colA = loadBlocker.color.a;
            colA -= 0.1f;
            loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, colA);
            yield return null;
        }
        // Started on the ball's script so Appear runs on the ball's own MonoBehaviour.
        ballScript.StartCoroutine(ballScript.Appear());

        yield break;
    }

    IEnumerator FadeOut(int n) {
        // Set first so SawKill cannot open the lose menu while the screen fades.
        loading = true;

        // FadeOut is also reached from the pause menu, where timeScale is 0.
        Time.timeScale = 1f;
        while (loadBlocker.color.a < 1) {
            float colA = loadBlocker.color.a;
            colA += 0.1f;
            loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, colA);
            yield return null;
        }

        // Runs only once the blocker is fully opaque, so the despawn is hidden.
        dontDestroy.DespawnAll();
        
        yield return null;
        // Restarts the music if it is on but was left stopped, and clears its AudioPaused mark.
        if (!bgmAudio.isPlaying && gameMusicOn == 1) {
            bgmAudio.Play();
            bgm.GetComponent<AudioPaused>().paused = false;
        }

        // 1 loads the main menu, 2 reloads this scene, 3 moves on.
        switch (n) {
            case 1:
                Application.LoadLevel("MainMenu");
                break;
            case 2:
                Application.LoadLevel(Application.loadedLevel);
                break;
            case 3:
                if (isAct1L4) {
                    // The end screen loads only when each of the three acts has either score key
                    // saved for its "20" level name; otherwise level select.
                    if ((PlayerPrefs.HasKey("Act 1 20oldScore") || PlayerPrefs.HasKey("Act 1 20highScore")) && (PlayerPrefs.HasKey("Act 2 20oldScore") || PlayerPrefs.HasKey("Act 2 20highScore")) && (PlayerPrefs.HasKey("Act 3 20oldScore") || PlayerPrefs.HasKey("Act 3 20highScore"))) {
                        Application.LoadLevel("EndScreen");
                    } else {
                        Application.LoadLevel("LevSelect");
                    }
                } else {
                    Application.LoadLevel(Application.loadedLevel + 1);
                }
                break;
        }
    }

    IEnumerator ScoreIndicatorFade() {
        // Same 0.1-per-frame fade as FadeIn, hiding the countdown text once a menu opens.
        while (scoreIndicMat.color.a > 0) {
            float colA = scoreIndicMat.color.a;
            colA -= 0.1f;
            scoreIndicMat.color = new Color(scoreIndicMat.color.r, scoreIndicMat.color.g, scoreIndicMat.color.b, colA);
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Counts up at 5000 points per second, so 12000 takes 2.4 s; it writes winMenuScore, which Win
    /// sets when it spawns the menu.
    /// </summary>
    public IEnumerator ScrollScore() {
        while (currScore < finalScore) {
            currScore = Mathf.MoveTowards(currScore, finalScore, 5000f * Time.deltaTime);
            winMenuScore.text = currScore.ToString("00000");
            yield return null;
        }
    }

    /// <summary>
    /// Eases the panel's scale toward scorePanelVal at 11 times deltaTime per frame while
    /// ScorePanelChange keeps changing the target.
    /// </summary>
    IEnumerator ScorePanel() {
        scorePanelDo = true;
        StartCoroutine(ScorePanelChange());
        while (scorePanelDo) {
            scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(scorePanelVal.x, scorePanelVal.y, 1f), 11f * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator ScorePanelChange() {
        // x and y targets change 0.04 s apart for a squash-and-stretch, end at 0 so the panel
        // shrinks away, and after 0.5 s more stop ScorePanel.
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
        scorePanelVal.y = 1f;
        yield return new WaitForSeconds(0.04f);

        scorePanelVal.x = 0f;
        yield return new WaitForSeconds(0.04f);
        scorePanelVal.y = 0f;
        yield return new WaitForSeconds(0.5f);

        scorePanelDo = false;
    }

    public IEnumerator Win() {
        // A dead ball or an earlier failure blocks the win; a dead ball with no failure yet is
        // sent to Fail.
        if (lurchDead || failed) {
            if (lurchDead && !failed) {
                StartCoroutine(Fail());
            }
            yield break;
        }

        won = true;
        StartCoroutine(StopMouseClick());
        yield return new WaitForSeconds(1f);

        // timeLeft is already frozen because Timer stops updating once won is set.
        finalScore = timeLeft * 1000f * 1.2f; //SCORE!

        StartCoroutine(ScorePanel());

        string lName = Application.loadedLevelName;

        StartCoroutine(ScoreIndicatorFade());
        Transform menu = PoolManager.Pools["GameStuff"].Spawn(winMenu.transform, new Vector3(0.25f, 3f, -15f), Quaternion.identity);
        PlaySound();

        WinLoseMenu winMenuScript = menu.GetComponent<WinLoseMenu>();

        winMenuScore = winMenuScript.score;
        TextMesh quit = winMenuScript.quit;
        TextMesh retry = winMenuScript.retry;
        TextMesh next = winMenuScript.next;

        chosenButton = false;
        Transform quitT = quit.transform;
        Transform retryT = retry.transform;
        Transform nextT = next.transform;
        Transform[] selectableBtns = new Transform[3];
        selectableBtns[0] = quitT;
        selectableBtns[1] = retryT;
        selectableBtns[2] = nextT;
        int selectedBtn = 2;

        tk2dSprite st1 = winMenuScript.star1;
        tk2dSprite st2 = winMenuScript.star2;
        tk2dSprite st3 = winMenuScript.star3;

        float highScore = PlayerPrefs.GetFloat(lName + "oldScore", 0f);
        float newHighScore = PlayerPrefs.GetFloat(lName + "highScore", 0f);
        int fadeNo = 0;

        // The new score is saved only if it beats both stored keys for this scene.
        if ((finalScore > highScore) && (finalScore > newHighScore)) {
            PlayerPrefs.SetFloat(lName + "highScore", finalScore);
            PlayerPrefs.Save();
        }

        // Star thresholds: 7000, 11000 and 15000 points need about 5.83 s, 9.17 s and 12.5 s left;
        // 10 s gives 12000 and two stars.
        if (finalScore >= 7000f) {
            fadeNo = 1;
        }
        if (finalScore >= 11000f) {
            fadeNo = 2;
        }
        if (finalScore >= 15000f) {
            fadeNo = 3;
        }

        if (fadeNo > 0) {
            winMenuScript.StartCoroutine(winMenuScript.FadeStars(fadeNo));
        }

        StartCoroutine(SpawnParticles(selectableBtns, selectedBtn));

        // Starts with the current axis state so a stick already held when the menu opens does not
        // move the selection.
        bool dPadDown = Input.GetAxisRaw("DPadHor") == 0 ? false : true;
        bool jPadDown = Input.GetAxisRaw("LAnalogX") == 0 ? false : true;

        while (!chosenButton) {
            float horizontalDPad = Input.GetAxisRaw("DPadHor");
            float jPadHor = Input.GetAxisRaw("LAnalogX");

            // Right wraps 2 to 0 and left wraps 0 to 2 over quit, retry, next; it starts on next.
            if ((!dPadDown && horizontalDPad == 1) || (!jPadDown && jPadHor == 1) || (Input.GetKeyDown(KeyCode.RightArrow))) {
                if (selectedBtn == 2) {
                    selectedBtn = 0;
                } else {
                    selectedBtn++;
                }
            } else if ((!dPadDown && horizontalDPad == -1) || (!jPadDown && jPadHor == -1) || (Input.GetKeyDown(KeyCode.LeftArrow))) {
                if (selectedBtn == 0) {
                    selectedBtn = 2;
                } else {
                    selectedBtn--;
                }
            }

            // Held state is updated after acting, so one push moves one step until the axis
            // returns to 0.
            if (dPadDown && horizontalDPad == 0) {
                dPadDown = false;
            } else if (!dPadDown && horizontalDPad != 0) {
                dPadDown = true;
            }

            if (jPadDown && jPadHor == 0) {
                jPadDown = false;
            } else if (!jPadDown && jPadHor != 0) {
                jPadDown = true;
            }

            if (_buttonParticles) {
                // Eases the particles toward the selected button, 2 units nearer the camera.
                _buttonParticles.position = Vector3.Lerp(_buttonParticles.position, new Vector3(selectableBtns[selectedBtn].position.x, selectableBtns[selectedBtn].position.y, selectableBtns[selectedBtn].position.z - 2f), 10f * Time.deltaTime);
            }

            // Confirming passes the same code to the menu's ChosenButton and to FadeOut: 1 quit, 2
            // retry, 3 next.
            if (Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space)) {
                if (selectedBtn == 0) {
                    chosenButton = true;
                    winMenuScript.StartCoroutine(winMenuScript.ChosenButton(1));
                    PlaySound();
                    while (!winLoseButtonContinue) {
                        yield return null;
                    }
                    StartCoroutine(FadeOut(1));
                } else if (selectedBtn == 1) {
                    chosenButton = true;
                    winMenuScript.StartCoroutine(winMenuScript.ChosenButton(2));
                    PlaySound();
                    while (!winLoseButtonContinue) {
                        yield return null;
                    }
                    StartCoroutine(FadeOut(2));
                } else if (selectedBtn == 2) {
                    chosenButton = true;
                    winMenuScript.StartCoroutine(winMenuScript.ChosenButton(3));
                    PlaySound();
                    while (!winLoseButtonContinue) {
                        yield return null;
                    }
                    StartCoroutine(FadeOut(3));
                }
            }
            yield return null;
        }

        // Whatever FadeStars and ScrollScore have reached, the earned stars go to full alpha and
        // the score text shows the final value.
        if (fadeNo >= 1) {
            st1.color = new Color(st1.color.r, st1.color.g, st1.color.b, 1f);
        }
        if (fadeNo >= 2) {
            st2.color = new Color(st2.color.r, st2.color.g, st2.color.b, 1f);
        }
        if (fadeNo == 3) {
            st3.color = new Color(st3.color.r, st3.color.g, st3.color.b, 1f);
        }

        currScore = finalScore;
        winMenuScore.text = currScore.ToString("00000");

        yield break;
    }

    IEnumerator SpawnParticles(Transform[] selectableBtns, int selectedBtn) {
        // The particles appear 1 s after the menu, at the button selected when this started; the
        // menu loops then move them.
        yield return new WaitForSeconds(1f);
        _buttonParticles = PoolManager.Pools["GameStuff"].Spawn(buttonParticles, new Vector3(selectableBtns[selectedBtn].position.x, selectableBtns[selectedBtn].position.y, selectableBtns[selectedBtn].position.z - 2f), Quaternion.identity);

        yield break;
    }

    public IEnumerator SawKill() {
        yield return new WaitForSeconds(1f);
        // Skipped once FadeOut has begun.
        if (!loading) {
            StartCoroutine(Fail());
        }
    }

    public IEnumerator Fail() {
        // Only the first of Win or Fail takes effect.
        if (failed || won) {
            yield break;
        }

        failed = true;

        StartCoroutine(ScorePanel());
        StartCoroutine(ScoreIndicatorFade());
        Transform menu = PoolManager.Pools["GameStuff"].Spawn(loseMenu.transform, new Vector3(0.25f, 2.67f, -15f), Quaternion.identity);
        PlaySound();

        WinLoseMenu winMenuScript = menu.GetComponent<WinLoseMenu>();

        TextMesh quit = winMenuScript.quit;
        TextMesh retry = winMenuScript.retry;

        chosenButton = false;
        Transform quitT = quit.transform;
        Transform retryT = retry.transform;
        Transform[] selectableBtns = new Transform[2];
        selectableBtns[0] = quitT;
        selectableBtns[1] = retryT;
        // With two buttons, any horizontal push swaps quit and retry; it starts on retry.
        int selectedBtn = 1;

        bool dPadDown = Input.GetAxisRaw("DPadHor") == 0 ? false : true;
        bool jPadDown = Input.GetAxisRaw("LAnalogX") == 0 ? false : true;

        StartCoroutine(SpawnParticles(selectableBtns, selectedBtn));

        while (!chosenButton) {
            float horizontalDPad = Input.GetAxisRaw("DPadHor");
            float jHor = Input.GetAxisRaw("LAnalogX");

            if ((!dPadDown && horizontalDPad != 0) || (!jPadDown && jHor != 0) || (Input.GetKeyDown(KeyCode.RightArrow)) || (Input.GetKeyDown(KeyCode.LeftArrow))) {
                if (selectedBtn == 1) {
                    selectedBtn = 0;
                } else {
                    selectedBtn = 1;
                }
            }

            if (dPadDown && horizontalDPad == 0) {
                dPadDown = false;
            } else if (!dPadDown && horizontalDPad != 0) {
                dPadDown = true;
            }

            if (jPadDown && jHor == 0) {
                jPadDown = false;
            } else if (!jPadDown && jHor != 0) {
                jPadDown = true;
            }

            if (_buttonParticles) {
                _buttonParticles.position = Vector3.Lerp(_buttonParticles.position, new Vector3(selectableBtns[selectedBtn].position.x, selectableBtns[selectedBtn].position.y, selectableBtns[selectedBtn].position.z - 2f), 10f * Time.deltaTime);
            }

            if (Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space)) {
                if (selectedBtn == 0) {
                    chosenButton = true;
                    winMenuScript.StartCoroutine(winMenuScript.ChosenButton(1));
                    PlaySound();
                    while (!winLoseButtonContinue) {
                        yield return null;
                    }
                    StartCoroutine(FadeOut(1));
                } else if (selectedBtn == 1) {
                    chosenButton = true;
                    winMenuScript.StartCoroutine(winMenuScript.ChosenButton(2));
                    PlaySound();
                    while (!winLoseButtonContinue) {
                        yield return null;
                    }
                    StartCoroutine(FadeOut(2));
                }
            }
            yield return null;
        }

        yield break;
    }

    IEnumerator ShakeEat() {
        // Keeps shakeEat true for about 0.1 s plus a frame.
        yield return new WaitForSeconds(0.1f);
        yield return null;
        shakeEat = false;
    }

    /// <summary>
    /// Two phases: ease toward 1.8 while shakeEat lasts, about 0.1 s, then settle to 1.1. CageUp
    /// stops this by name and eases back to the start height.
    /// </summary>
    public IEnumerator CageDown() {
        shakeEat = true;
        StartCoroutine("CloudsDown");
        StartCoroutine(ShakeEat());

        float targ = 1.8f;
        // Eases down toward 1.8 during shakeEat, then toward 1.1 until at or below it.
        while (shakeEat) {
            cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, targ, cageT.position.z), 2f * Time.deltaTime);
            yield return null;
        }

        targ = 1.1f;
        while (cageT.position.y > targ) {
            cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, targ, cageT.position.z), 3f * Time.deltaTime);
            yield return null;
        }

        yield break;
    }

    public IEnumerator CageUp() {
        StartCoroutine(CloudsUp());
        StopCoroutine("CageDown");
        while (cageT.position.y < origCagePos) {
            cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, origCagePos, cageT.position.z), 3f * Time.deltaTime);
            yield return null;
        }

        yield break;
    }

    public IEnumerator CloudsDown() {
        float targ = 0.4f;
        // Clouds ease toward 0.4 during shakeEat, then down toward -1.5.
        while (shakeEat) {
            _clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, targ, _clouds.position.z), 5f * Time.deltaTime);
            yield return null;
        }

        targ = -1.5f;
        while (_clouds.position.y > targ) {
            _clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, targ, _clouds.position.z), 5f * Time.deltaTime);
            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// Stopping by name only affects coroutines started with a string, so CageDown starts
    /// CloudsDown by name.
    /// </summary>
    public IEnumerator CloudsUp() {
        StopCoroutine("CloudsDown");
        while (_clouds.position.y < origCloudsPos) {
            _clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, origCloudsPos, _clouds.position.z), 5f * Time.deltaTime);
            yield return null;
        }

        yield break;
    }

    IEnumerator FadeBGM() {
        // Saves the volume first, then lowers it 0.1 per frame, so a volume of 1 reaches 0 in 10
        // frames.
        bgmVolume = bgmAudio.volume;
        while (bgmAudio.volume > 0f) {
            bgmAudio.volume -= 0.1f;
            yield return null;
        }
        yield break;
    }

    IEnumerator FadeInBGM() {
        bgmAudio.Play();
        bgm.GetComponent<AudioPaused>().paused = false;
        // Raises 0.1 per frame until reaching the saved level, so a saved 0.65 ends at 0.7 after 7
        // frames.
        while (bgmAudio.volume < bgmVolume) {
            bgmAudio.volume += 0.1f;
            yield return null;
        }
        yield break;
    }

    IEnumerator PauseSelection() {
        // Same edge detection as the win menu: a held stick counts only after it returns to 0.
        bool dDown = Input.GetAxisRaw("DPadHor") == 0 ? false : true;
        bool jDown = Input.GetAxisRaw("LAnalogX") == 0 ? false : true;

        while (paused) {
            if (!controllerDisconnected) {
                float horAxis = Input.GetAxisRaw("DPadHor");
                float jAxis = Input.GetAxisRaw("LAnalogX");

                // Selection wraps across the three buttons; the chosen one is scaled to 1.38 and
                // the previous one restored to 1, with timeScale set to 1 during the change and
                // back to 0 after.
                if ((!dDown && horAxis == -1) || (!jDown && jAxis == -1) || (Input.GetKeyDown(KeyCode.LeftArrow))) {
                    Time.timeScale = 1f;
                    _pauseArray[selectedPauseBtn].localScale = new Vector3(1f, 1f, 1f);
                    if (selectedPauseBtn == 0) {
                        selectedPauseBtn = 2;
                    } else {
                        selectedPauseBtn--;
                    }
                    _pauseArray[selectedPauseBtn].localScale = new Vector3(1.38f, 1.38f, 1f);
                    Time.timeScale = 0f;
                } else if ((!dDown && horAxis == 1) || (!jDown && jAxis == 1) || (Input.GetKeyDown(KeyCode.RightArrow))) {
                    Time.timeScale = 1f;
                    _pauseArray[selectedPauseBtn].localScale = new Vector3(1f, 1f, 1f);
                    if (selectedPauseBtn == 2) {
                        selectedPauseBtn = 0;
                    } else {
                        selectedPauseBtn++;
                    }
                    _pauseArray[selectedPauseBtn].localScale = new Vector3(1.38f, 1.38f, 1f);
                    Time.timeScale = 0f;
                }

                if (!dDown && horAxis != 0) {
                    dDown = true;
                } else if (dDown && horAxis == 0) {
                    dDown = false;
                }

                if (!jDown && jAxis != 0) {
                    jDown = true;
                } else if (jDown && jAxis == 0) {
                    jDown = false;
                }

                // Unpause, Retry or Quit, by the index order of _pauseArray.
                if (Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space)) {
                    if (selectedPauseBtn == 0) {
                        Unpause();
                    } else if (selectedPauseBtn == 1) {
                        Retry();
                    } else if (selectedPauseBtn == 2) {
                        Quit();
                    }
                }
            }
            yield return null;
        }

        // Once unpaused, every button returns to normal scale.
        for (int i = 0; i < 3; i++) {
            _pauseArray[i].localScale = new Vector3(1f, 1f, 1f);
        }

        yield break;
    }

    /// <summary>
    /// The slide and sound run first. Time stops only after 0.25 s, if still paused, so the menu can
    /// start moving, since the pause menu is moved by Update with deltaTime.
    /// </summary>
    public IEnumerator Pause() {
        paused = true;
        PlaySound();
        _pausePlayButton.localScale = new Vector3(1.38f, 1.38f, 1f);
        pauseSlideSpeed = 10;
        pauseMenNew = pauseMenEn;

        // Ambience pauses at once while music fades over frames, since time still runs during the
        // 0.25 s wait.
        ambience.Pause();
        if (gameMusicOn == 1) {
            StartCoroutine(FadeBGM());
        }

        yield return new WaitForSeconds(0.25f);
        if (!paused) {
            yield break;
        }
        StartCoroutine(PauseSelection());
        Time.timeScale = 0f;
        iTween.Stop(cam.gameObject);

        // Only sources playing at this moment are paused and marked; aud is skipped so button
        // clicks stay audible.
        foreach (AudioSource audioS in allAudioSources) {
            if (audioS) {
                AudioPaused pauser = audioS.GetComponent<AudioPaused>();
                if (audioS.isPlaying) {
                    if (audioS != aud) {
                        audioS.Pause();
                        pauser.paused = true;
                    }
                }
            }
        }

        yield break;
    }

    public void Unpause() {
        PlaySound();
        _pausePlayButton.localScale = new Vector3(1f, 1f, 1f);
        pauseMenNew = pauseMenSt;
        pauseSlideSpeed = 5;

        ambience.Play();
        if (gameMusicOn == 1) {
            StartCoroutine(FadeInBGM());
        }
        // Cleared before time resumes; Timer waits on paused and PauseSelection ends when it sees
        // false.
        paused = false;

        foreach (AudioSource audioS in allAudioSources) {
            if (audioS) {
                AudioPaused pauser = audioS.GetComponent<AudioPaused>();
                // Only sources this pause marked, and whose objects are still active, are
                // restarted.
                if (pauser.paused && pauser.gameObject.activeInHierarchy) {
                    pauser.paused = false;
                    audioS.Play();
                }
            }
        }

        Time.timeScale = 1f;
    }

    void Retry() {
        PlaySound();
        // Sound is restored before FadeOut, which resets timeScale and loads the scene.
        ambience.Play();
        if (gameMusicOn == 1) {
            StartCoroutine(FadeInBGM());
        }
        StartCoroutine(FadeOut(2));
    }

    void Quit() {
        PlaySound();
        ambience.Play();
        if (gameMusicOn == 1) {
            StartCoroutine(FadeInBGM());
        }
        StartCoroutine(FadeOut(1));
    }

    public void AddTime(int val) {
        // While Timer runs it reads the moved deadline next frame; once stopped, the display is
        // updated here, e.g. deadline 30, val 3, Time.time 25 shows 08.0.
        if (!timerStopped) {
            startTime += val;
        } else {
            startTime += val;
            timeLeft = startTime - Time.time;
            scoreIndicator.text = timeLeft.ToString("00.0");
        }
    }

    IEnumerator FlashScore() {
        StartCoroutine(FlashScoreTarg());
        // Pulses the panel while below five seconds, then eases it back to scale 1.
        while (belowFiveLeft && !timerStopped) {
            scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(flashScoreTarget, flashScoreTarget, 1f), 5f * Time.deltaTime);
            yield return null;
        }

        flashScoreTarget = 1f;
        while (!belowFiveLeft && !timerStopped && (scorePanelT.localScale.x != flashScoreTarget)) {
            flashScoreTarget = 1f;
            scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(flashScoreTarget, flashScoreTarget, 1f), 5f * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator FlashScoreTarg() {
        // Swaps the target every 0.3 s, a 0.6 s pulse, and resets it to 1 when the state ends.
        while (belowFiveLeft && !timerStopped) {
            flashScoreTarget = 1.1f;
            yield return new WaitForSeconds(0.3f);
            flashScoreTarget = 0.9f;
            yield return new WaitForSeconds(0.3f);
        }
        flashScoreTarget = 1f;
    }

    public IEnumerator Timer() {
        startTime = 15f;
        // Converts the 15 s budget into an absolute deadline; AddTime moves this deadline.
        startTime = Time.time + startTime;
        while (timeLeft > 0f && !won && !failed && !lurchDead) {
            // Holds here while paused; Time.time is scaled and stops advancing once timeScale is
            // 0.
            while (paused) {
                yield return null;
            }

            timeLeft = startTime - Time.time;

            // Clamped so the display never goes negative and the exact zero test below holds when
            // time runs out.
            if (timeLeft < 0f) {
                timeLeft = 0f;
            }

            // Crossing below 5 s starts one flash; rising above 5 s again re-arms it.
            if (!belowFiveLeft) {
                if (timeLeft < 5f) {
                    belowFiveLeft = true;
                    StartCoroutine(FlashScore());
                }
            } else {
                if (timeLeft > 5f) {
                    belowFiveLeft = false;
                }
            }

            scoreIndicator.text = timeLeft.ToString("00.0");

            yield return null;
        }
        timerStopped = true;

        // A win keeps the frozen timeLeft for scoring; running out destroys the ball, and a
        // failure follows unless the ball is already dead.
        if (won) {
            yield break;
        }
        if (timeLeft == 0) {
            ballScript.StartCoroutine(ballScript.DestroySelf(gameObject, true));
        }
        if (!lurchDead) {
            StartCoroutine(Fail());
        }
    }

    void PlaySound() {
        // A random click on aud, the one source Pause leaves playing.
        rFinger = fingers[Random.Range(0, fingers.Length)];
        aud.clip = rFinger;
        aud.Play();
    }

}
