/*
 * Runs the main menu. Start picks one of two confirm sounds, fills a five-slot button row, spawns
 * a particle marker from the "GameStuff" pool, reads the saved tutorial and music settings, and
 * after 0.2 s fades the load blocker out. Only once that fade ends does Check begin polling d-pad,
 * left stick and arrow keys to move the selection, with A or Space confirming it. A confirm starts
 * a squash-and-stretch wobble: play, tutorial and credits then fade out and load a scene, music
 * toggles the BGM in place, and quit opens a confirm dialog. The clicked and wobbling flags are
 * shared between these coroutines to gate input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MainMenu : MonoBehaviour
{
    public Transform play, bat, music, tut, credits, quit;
    public Transform btnParticles;
    public GameObject quitConfirm;


    public GameObject yesOn, yesOff, noOn, noOff;


    /// <summary>
    /// Choice inside the quit dialog, separate from selectedBtn: 0 means No is highlighted, 1 means
    /// Yes.
    /// </summary>
    int _selectedBtn = 0;

    public tk2dSprite loadblocker;
    public tk2dSpriteAnimator blink;

    public AudioClip s1, s2;
    AudioClip[] s;
    AudioClip rS;

    DontDestroy dontDestroy;
    bool clicked;

    /// <summary>
    /// Random phase in [0, π/2) that offsets the bat's sine bob.
    /// </summary>
    float timingOffset;
    /// <summary>
    /// Target scale that Wobble lerps the pressed button toward; Change steps these values over
    /// time.
    /// </summary>
    float xVal = 1;
    float yVal = 1;
    /// <summary>
    /// Saved "Tut" flag; only the value 1 sends Play straight to level select.
    /// </summary>
    int tutDone;

    float origY = 1;
    public Collider gameMusic;
    public TextMesh musicText;
    bool musicOn = true;
    BGM bgm;
    bool wobbling;


    Transform[] btnArray;
    /// <summary>
    /// Index into btnArray; it starts at 2, the play button.
    /// </summary>
    int selectedBtn = 2;
    Transform _buttonParticles;
    IEnumerator Start()
    {
        s = new AudioClip[2];
        s[0] = s1;
        s[1] = s2;

        // The integer Random.Range excludes its maximum, so this picks s[0] or s[1].
        rS = s[Random.Range(0, s.Length)];
        audio.clip = rS;

        // Check moves through indices 0 to 4 and wraps at both ends, so this order is the
        // navigation order.
        btnArray = new Transform[5];

        btnArray[0] = quit;
        btnArray[1] = music;
        btnArray[2] = play;
        btnArray[3] = tut;
        btnArray[4] = credits;

        // Spawned 1 unit nearer the camera than the button so the particles draw in front of it.
        _buttonParticles = PoolManager.Pools["GameStuff"].Spawn(btnParticles, new Vector3(play.position.x, play.position.y, play.position.z - 1f),  Quaternion.identity);

        dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();
        StartCoroutine(Blink());

        timingOffset = Random.value * (Mathf.PI / 2f);
        origY = bat.position.y;

        tutDone = PlayerPrefs.GetInt("Tut", 0);

        bgm = GameObject.FindGameObjectWithTag("bgm").GetComponent<BGM>();

        // A stored 1 means on and a stored 2 means off; any other stored value changes nothing,
        // leaving musicOn true and the text as set in the scene.
        if (PlayerPrefs.HasKey("GameMusic"))
        {
            int intM = PlayerPrefs.GetInt("GameMusic", 1);

            if (intM == 1)
            {
                musicOn = true;
                musicText.text = "On";
            }
            if (intM == 2)
            {
                musicOn = false;
                musicText.text = "Off";
            }
        }
        else if (!PlayerPrefs.HasKey("GameMusic"))
        {
            musicOn = true;
            musicText.text = "On";
        }

        yield return new WaitForSeconds(.2f);
        StartCoroutine(FadeIn());
    }

    void Update()
    {
        // Bobs 0.1 units above and below the start height, with one full cycle every 2π seconds.
        bat.position = new Vector3(bat.position.x, origY + Mathf.Sin(timingOffset + Time.time) * 0.1f, bat.position.z);

        // A lerp factor of 10·deltaTime moves the marker about a sixth of the remaining distance
        // per frame at 60 fps, so it eases into place.
        _buttonParticles.position = Vector3.Lerp(_buttonParticles.position, new Vector3(btnArray[selectedBtn].position.x, btnArray[selectedBtn].position.y, btnArray[selectedBtn].position.z - 1f), 10f * Time.deltaTime);
    }
    IEnumerator Blink()
    {
        while (true)
        {
            blink.Play();
            // Plays the blink again after a random gap of 0.5 to 3 s.
            yield return new WaitForSeconds(Random.Range(.5f, 3f));
        }
    }
    #region MenuButtons
    /// <summary>
    /// The code n selects the button (1 play, 2 tutorial, 3 music, 4 credits; anything else keeps
    /// play) and is passed on to Change and then FadeOut. The scale lerp keeps running until
    /// wobbling is cleared.
    /// </summary>
    IEnumerator Wobble(int n)
    {
        wobbling = true;
        StartCoroutine(Change(n));
        Transform but = play;

        switch (n)
        {
            case 1:
                but = play;
                break;
            case 2:
                but = tut;
                break;
            case 3:
                but = music;
                break;
            case 4:
                but = credits;
                break;
        }

        while (wobbling)
        {
            but.localScale = Vector3.Lerp(but.localScale, new Vector3(xVal, yVal, 1), 8f * Time.deltaTime);
            yield return null;
        }
    }
    /// <summary>
    /// Alternates x and y targets through shrinking overshoots (y 1.45, x 1.55, y 0.5, down to 0.9
    /// each) over about 0.4 s in total, which gives the bouncy squash.
    /// </summary>
    IEnumerator Change(int n)
    {
        yVal = 1.45f;
        yield return new WaitForSeconds(0.03f);

        xVal = 1.55f;
        yield return new WaitForSeconds(0.03f);

        yVal = 0.5f;
        yield return new WaitForSeconds(0.02f);

        xVal = .6f;
        yield return new WaitForSeconds(0.04f);

        yVal = 1.4f;
        yield return new WaitForSeconds(0.03f);

        xVal = 1.35f;
        yield return new WaitForSeconds(0.05f);

        yVal = .65f;
        yield return new WaitForSeconds(0.02f);

        xVal = .75f;
        yield return new WaitForSeconds(0.03f);

        yVal = 1.18f;
        yield return new WaitForSeconds(0.04f);

        xVal = 1.15f;
        yield return new WaitForSeconds(0.02f);

        yVal = .9f;
        yield return new WaitForSeconds(0.04f);

        xVal = .9f;
        yield return new WaitForSeconds(0.05f);
        // With code 3 the menu stays open, so the wobble is stopped and Check accepts input again;
        // every other code fades out and loads a scene, with the lerp still running until then.
        if (n == 3 || n == 6)
        {
            yield return new WaitForSeconds(0.03f);
            wobbling = false;
        }
        else
            StartCoroutine(FadeOut(n));
    }
    #endregion

    IEnumerator FadeIn()
    {
        // Alpha drops by 0.05 per frame, so a blocker that starts fully opaque clears in about 20
        // frames.
        while (loadblocker.color.a > 0)
        {
            var colA = loadblocker.color.a;
            colA -= .05f;
            loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, colA);

            yield return null;
        }
        // Input polling starts only after the screen is visible.
        StartCoroutine(Check());
    }
    IEnumerator FadeOut(int n)
    {
        while (loadblocker.color.a < 1)
        {
            var colA = loadblocker.color.a;
            colA += .05f;
            loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, colA);
            yield return null;
        }
        // Pooled objects are despawned before the scene change.
        dontDestroy.DespawnAll();
        if (n == 1)
        {
            if (tutDone == 1)
                Application.LoadLevel("LevSelect");
            else
                Application.LoadLevel("Tutorial");
        }
        else if (n == 2)
        {
            Application.LoadLevel("Tutorial");
        }
        else if (n == 4)
        {
            Application.LoadLevel("Credits");
        }
    }
    IEnumerator Check()
    {
        // Records whether an axis is already held at entry, so a direction held before polling
        // begins is not counted as a press.
        bool dPadDown = Input.GetAxisRaw("DPadHor") == 0 ? false : true;
        bool jsAxisDown = Input.GetAxisRaw("LAnalogX") == 0 ? false : true;

        while (!clicked)
        {
            float horizontalDPad = Input.GetAxisRaw("DPadHor");
            float jsAxis = Input.GetAxisRaw("LAnalogX");

            // An axis counts as a press only on the frame it leaves zero, because && binds tighter
            // than ||; arrow keys use GetKeyDown. Example: from index 4, Right wraps to 0.
            if (!dPadDown && horizontalDPad == 1 || !jsAxisDown && jsAxis == 1 || Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (selectedBtn == 4)
                {
                    selectedBtn = 0;
                }
                else
                {
                    selectedBtn += 1;
                }
            }
            else if (!dPadDown && horizontalDPad == -1 || !jsAxisDown && jsAxis == -1 || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (selectedBtn == 0)
                {
                    selectedBtn = 4;

                }
                else
                {
                    selectedBtn -= 1;
                }
            }

            // Axis resets - for menulocker - dpad hor
            if ((dPadDown) && (horizontalDPad == 0))
            {
                dPadDown = false;
            }
            else if ((!dPadDown) && (horizontalDPad != 0))
            {
                dPadDown = true;
            }
            // Axis resets - for menulocker - ljs hor
            if ((jsAxisDown) && (jsAxis == 0))
            {
                jsAxisDown = false;
            }
            else if ((!jsAxisDown) && (jsAxis != 0))
            {
                jsAxisDown = true;
            }

            if (Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space))
            {
                // Presses are ignored while a wobble is running, which blocks repeated music
                // toggles mid-animation.
                if (!wobbling)
                {

                    if (selectedBtn == 0)
                    {
                        // Setting clicked ends this loop; Quit starts a new Check if the player
                        // answers No.
                        StartCoroutine(Quit());
                        clicked = true;
                    }

                    if (selectedBtn == 1)
                    {
                        // clicked stays false here, so this loop keeps polling after the music
                        // toggle.
                        SwitchGameMusic();
                        StartCoroutine(Wobble(3));
                        audio.Play();
                    }

                    if (selectedBtn == 2)
                    {
                        StartCoroutine(Wobble(1));
                        audio.Play();
                        clicked = true;
                    }

                    if (selectedBtn == 3)
                    {
                        StartCoroutine(Wobble(2));
                        audio.Play();
                        clicked = true;
                    }
                    if (selectedBtn == 4)
                    {
                        StartCoroutine(Wobble(4));
                        audio.Play();

                        clicked = true;
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Shows the quit dialog with No highlighted and waits for an answer. Yes saves prefs, fades
    /// the BGM and quits; No closes the dialog and restarts Check.
    /// </summary>
    IEnumerator Quit()
    {
        quitConfirm.SetActive(true);
        yesOn.SetActive(false);
        yesOff.SetActive(true);
        noOn.SetActive(true);
        noOff.SetActive(false);

        bool _selected = false;

        bool _dPadAxisDown = Input.GetAxisRaw("DPadHor") == 0 ? false : true;
        bool _jsAxisDown = Input.GetAxisRaw("LAnalogX") == 0 ? false : true;

        // Waits one frame so the same A or Space press that opened the dialog is not read as an
        // answer here.
        yield return null;
        while (!_selected)
        {
            float dpAxis = Input.GetAxisRaw("DPadHor");
            float jsAxis = Input.GetAxisRaw("LAnalogX");

            // Any fresh horizontal press in either direction swaps between the two options.
            if ((!_dPadAxisDown && (dpAxis == 1 || dpAxis == -1)) || (!_jsAxisDown && (jsAxis == 1 || jsAxis == -1)) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (_selectedBtn == 0)
                {
                    _selectedBtn = 1;
                    yesOn.SetActive(true);
                    yesOff.SetActive(false);
                    noOn.SetActive(false);
                    noOff.SetActive(true);
                }
                else
                {
                    _selectedBtn = 0;
                    yesOn.SetActive(false);
                    yesOff.SetActive(true);
                    noOn.SetActive(true);
                    noOff.SetActive(false);
                }
            }

            // Axis resets - dpad hor
            if ((_dPadAxisDown) && (dpAxis == 0))
            {
                _dPadAxisDown = false;
            }
            else if ((!_dPadAxisDown) && (dpAxis != 0))
            {
                _dPadAxisDown = true;
            }
            // Axis resets - ljs hor
            if ((_jsAxisDown) && (jsAxis == 0))
            {
                _jsAxisDown = false;
            }
            else if ((!_jsAxisDown) && (jsAxis != 0))
            {
                _jsAxisDown = true;
            }

            if (Input.GetButtonDown("A") || Input.GetKeyDown(KeyCode.Space))
            {
                if (_selectedBtn == 1)
                {
                    _selected = true;

                }
                else
                {
                    // The one-frame wait keeps the restarted Check from seeing this same button
                    // press; clicked is reset so its loop can run.
                    yield return null;
                    _selected = true;
                    clicked = false;
                    quitConfirm.SetActive(false);
                    StartCoroutine(Check());
                    yield break;
                }
            }
            yield return null;
        }

        PlayerPrefs.Save();
        AudioSource bgmAud = bgm.audio;

        // BGM volume falls by 0.05 per frame, so full volume reaches zero in about 20 frames
        // before the application quits.
        while (bgmAud.volume > 0)
        {
            bgmAud.volume -= .05f;
            yield return null;
        }

        Application.Quit();
    }

    /// <summary>
    /// Flips between on and off, sends the matching call to the BGM component and updates the
    /// label.
    /// </summary>
    void SwitchGameMusic()
    {
        if (musicOn)
        {
            bgm.TurnOff();
            musicText.text = "off";
            musicOn = false;
        }

        else if (!musicOn)
        {
            bgm.TurnOn();

            musicText.text = "on";
            musicOn = true;
        }
    }
}
