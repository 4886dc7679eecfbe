/*
 * Runs the main menu scene. Start sets the camera size and the music label and fades the blocker
 * out, while Update bobs the bat and Blink loops its animation. Check polls clicks, raycasts them
 * to a button and starts Wobble, which follows the scale keyframes that Change writes into xVal
 * and yVal. After the keyframes, the music toggle just clears wobbling, and the other buttons fade
 * out and load a scene. Every click also pushes nearby rigidbodies tagged "g".
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour
{
	public Transform play;
	public Transform bat;
	public Transform music;
	public Transform tut;
	public Transform credits;
	public Collider moreGames;
	public Collider creditsCol;
	public Collider gameMusic;
	public tk2dSprite loadblocker;
	public tk2dAnimatedSprite blink;
	public TextMesh musicText;
	public AudioClip s1;
	public AudioClip s2;
	AudioClip[] s;
	AudioClip rS;
	bool clicked;
	DontDestroy dontDestroy;
	Camera cam;
	float xVal = 1.0f;
	float yVal = 1.0f;
	bool wobbling;
	float origY = 1;
	float timingOffset;
	int tutDone;
	bool musicOn = true;
	BGM bgm;

	void Start ()
	{
		cam = camera;
		s = new AudioClip[2];
		s[0] = s1;
		s[1] = s2;
		rS = s[Random.Range(0,s.Length)];
		audio.clip = rS;
		StartCoroutine(FadeIn());
		dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();
		float aspect = cam.aspect;
		// Only an aspect exactly equal to 0.75 gets 2.79; every other ratio, including the 0.66 to
		// 0.7 band, gets 3.0.
		if(aspect >= 0.66f && aspect < 0.7f)
		{
			cam.orthographicSize = 3.0f;
		}
		else if(aspect == 0.75f)
		{
			cam.orthographicSize = 2.79f;
		}
		else
		{
			cam.orthographicSize = 3.0f;
		}
		StartCoroutine(Check());
		StartCoroutine(Blink());
		// A random phase between 0 and π/2 so the bat's bob starts at a random point.
		timingOffset = Random.value*Mathf.PI/2;
		origY = bat.position.y;
		// A stored 1 sends Play to level select; anything else, including the default 0, sends it
		// to the tutorial.
		tutDone = PlayerPrefs.GetInt("Tut", 0);
		bgm = GameObject.FindGameObjectWithTag("bgm").GetComponent<BGM>();
		if(PlayerPrefs.HasKey("GameMusic"))
		{
			// A stored 1 means on and 2 means off; any other value leaves musicOn true and the
			// label unchanged.
			int _gM = PlayerPrefs.GetInt("GameMusic", 1);
			if(_gM == 1)
			{
				musicOn = true;
				musicText.text = "On";
			}
			else if(_gM == 2)
			{
				musicOn = false;
				musicText.text = "Off";
			}
		}
		else if(!PlayerPrefs.HasKey("GameMusic"))
		{
			musicOn = true;
			musicText.text = "On";
		}
	}

	void Update ()
	{
		// Bobs 0.1 above and below the starting height, one cycle every 2π seconds.
		bat.position = new Vector3(bat.position.x, origY + ((Mathf.Sin(timingOffset + Time.time))*0.1f), bat.position.z);
	}

	IEnumerator Blink()
	{
		while(true)
		{
			blink.Play();
			yield return new WaitForSeconds(Random.Range(0.5f,3.0f));
		}

	}

	IEnumerator Wobble(int n)
	{
		// While wobbling is true, Check ignores button hits.
		wobbling = true;
		StartCoroutine(Change(n));
		Transform but = play;
		switch(n)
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
		while(wobbling == true)
		{
			// Eases the button a fraction 8·Δt per frame toward the current keyframe, so the
			// squash follows Change with some lag.
			but.localScale = Vector3.Lerp(but.localScale, new Vector3(xVal,yVal,1.0f), 8.0f*Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator Change(int n)
	{
		// Alternates y and x stretches over 0.40 s in all, narrowing from 1.55/0.5 toward 0.9.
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
		yVal = 0.9f;
		yield return new WaitForSeconds(0.04f);
		xVal = 0.9f;
		yield return new WaitForSeconds(0.05f);
		// The music button (n 3) only ends the wobble and stays in the menu; the other buttons
		// fade out and change scene.
		if(n == 3)
		{
		yield return new WaitForSeconds(0.03f);
		wobbling = false;
		}
		else
		{
			StartCoroutine(FadeOut(n));
		}
	}

	IEnumerator FadeIn()
	{
		while(loadblocker.color.a > 0.0f)
		{
			float colA = loadblocker.color.a;
			// Alpha falls 0.05 per frame, so a full blocker clears in about 20 frames.
			colA -= 0.05f;
			loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, colA);
			yield return null;
		}
	}

	IEnumerator FadeOut(int n)
	{
		while(loadblocker.color.a < 1.0f)
		{
			float colA = loadblocker.color.a;
			colA += 0.05f;
			loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, colA);
			yield return null;
		}
		// Pooled objects are despawned before the scene changes; n 3 never reaches here.
		dontDestroy.DespawnAll();
		if(n == 1)
		{
			if(tutDone == 1)
			{
				Application.LoadLevel("LevSelect");
			}
			else
			{
				Application.LoadLevel("Tutorial");
			}
		}
		else if(n == 2)
		{
			Application.LoadLevel("Tutorial");
		}
		else if(n == 4)
		{
			Application.LoadLevel("Credits");
		}

	}

	IEnumerator Check()
	{
		while(!clicked)
		{
			// Runs until a scene-changing button sets clicked; the music toggle leaves clicked
			// false so polling continues.
			if(Input.GetMouseButtonDown(0))
			{
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(wobbling == false)
				{
					if(Physics.Raycast(ray, out hit, 30.0f))
					{
						if(hit.collider)
						{
							if(hit.collider.tag == "p")
							{
								StartCoroutine(Wobble(1));
								audio.Play();
								clicked = true;
							}
							else if(hit.collider.tag == "sP")
							{
								StartCoroutine(Wobble(2));
								audio.Play();
								clicked = true;
							}
							else if(hit.collider == gameMusic)
							{
								SwitchGameMusic();
								StartCoroutine(Wobble(3));
								audio.Play();
							}
							else if(hit.collider == creditsCol)
							{
								StartCoroutine(Wobble(4));
								audio.Play();
								clicked = true;
							}
							else if(hit.collider == moreGames)
							{
								Application.OpenURL("market://search?q=Sample Studio");
							}
						}
					}
				}
				// Every click pushes each rigidbody tagged "g" within 100 units of the ray origin,
				// even while a button is wobbling.
				float radius = 100.0f;
				float power = 1000.0f;
				Vector3 explosionPos = ray.origin;
				Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
				foreach (Collider nearby in colliders)
				{
					if (nearby.rigidbody)
					{
						if(nearby.rigidbody.tag == "g")
							nearby.rigidbody.AddExplosionForce(power, explosionPos, radius, 0.0f);
					}
				}
			}
			yield return null;
		}
	}

	void SwitchGameMusic()
	{
		// Flips background music and the label; the choice is not written to PlayerPrefs here.
		if(musicOn == true)
		{
			bgm.TurnOff();
			musicText.text = "off";
			musicOn = false;
		}
		else if(musicOn == false)
		{
			bgm.TurnOn();
			musicText.text = "on";
			musicOn = true;
		}
	}
}
