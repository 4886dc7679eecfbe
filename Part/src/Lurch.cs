/*
 * Drives a physics-driven creature whose collision and trigger callbacks choose reactions by the
 * other object's tag. Start caches components, gathers the clips and splat prefabs into arrays and
 * starts the blink loop. Contact with "c" objects sprays wood and runs ShowSpikes with SpeedUp and
 * SlowRotate, which share rotateSpeed with Update's spike spin. Contact with "bl" runs
 * DestroySelf, which spawns pooled splats, shrinks the object and despawns it. The three
 * eye-expression coroutines share the pissed, surprised and areyousure flags, so only one runs at
 * a time, and each pauses Blink and then restarts it.
 */
using UnityEngine;
using System.Collections;

public class Lurch : MonoBehaviour
{
	public float lParts = 2.5f;
	public float rParts = 2.5f;
	public float tParts = 2.5f;
	public float bParts = 2.5f;
	public Transform spikes;
	public Transform smokePuff;
	public Rigidbody eyes;
	public ParticleSystem woodSpray;
	public GameObject woodParts;
	public GameObject s1;
	public GameObject s2;
	public GameObject s3;
	public GameObject s4;
	public GameObject s5;
	public GameObject s6;
	public GameObject s7;
	public GameObject s8;
	public GameObject s9;
	public GameObject s10;
	public GameObject s11;
	public GameObject s12;
	public GameObject s13;
	public GameObject s14;
	public GameObject s15;
	public GameObject s16;
	public GameObject s17;
	public GameObject s18;
	public GameObject s19;
	public GameObject s20;
	public GameObject s21;
	public GameObject s22;
	public GameObject s23;
	public GameObject s24;
	public GameObject s25;
	public GameObject s26;
	public GameObject s27;
	public GameObject s28;
	public GameObject lS1;
	public GameObject lS2;
	public AudioClip col1;
	public AudioClip col2;
	public AudioClip col3;
	public AudioClip col4;
	public AudioClip col5;
	public AudioClip col6;
	public AudioClip col7;
	public AudioClip col8;
	public AudioClip spl1;
	public AudioClip spl2;
	public AudioClip spl3;
	public AudioClip spl4;
	public AudioClip spl5;
	public AudioClip spl6;
	public AudioClip whir;
	public AudioClip sawcut;
	public AudioClip squeal1;
	public AudioClip squeal2;
	public AudioClip squeal3;
	public AudioClip squeal4;
	public AudioSource childAud;
	public AudioSource whirAud;
	AudioClip rSpl;
	/// <summary>
	/// Read by Blink on every 0.1 s step; clearing it ends the running Blink loop within one step.
	/// </summary>
	bool blinking = true;
	/// <summary>
	/// Cleared on the first "bl" contact so OnCollisionEnter ignores every later collision while
	/// DestroySelf runs.
	/// </summary>
	bool alive = true;
	bool speedUp;
	bool touchingWood;
	bool pissed;
	bool surprised;
	bool areyousure;
	bool canPlayCollision;
	/// <summary>
	/// Ensures the kinematic freeze in OnCollisionEnter happens only on the first "cM", "mE" or
	/// "sP" contact.
	/// </summary>
	bool firstTouch;
	/// <summary>
	/// Degrees per second applied to the spikes in Update; set to 1000 on "c" contact, raised by
	/// SpeedUp and lowered by SlowRotate.
	/// </summary>
	int rotateSpeed;
	AudioClip[] spl;
	AudioClip[] squeals;
	AudioClip[] cols;
	Transform t;
	Transform eyeT;
	AudioSource aud;
	Rigidbody r;
	Rigidbody eyeR;
	GameObject[] s;
	GameObject[] lS;
	tk2dAnimatedSprite eyeA;
	tk2dSprite lurkA;
	tk2dSprite spikeSprite;
	Control cScript;
	Monster monster;
	public CapsuleCollider col;
	public bool isTutorial;
	public Tutorial tutorialScript;

	public int tutMode = 1;

	/// <summary>
	/// Collider radius at rest and with spikes out; Start lowers both to 0.13 and 0.155 in the
	/// tutorial.
	/// </summary>
	float colNormSize = 0.15f;
	float colUpSize = 0.18f;

	void Start ()
	{
		t = transform;
		aud = audio;
		eyeT = eyes.transform;
		eyeA = eyeT.GetComponent<tk2dAnimatedSprite>();
		spikeSprite = spikes.GetComponent<tk2dSprite>();
		lurkA = GetComponent<tk2dSprite>();
		r = rigidbody;
		// cScript is assigned only here, so Appear and every cScript call below need a
		// non-tutorial instance.
		if(!isTutorial)
		{
			cScript = Camera.main.GetComponent<Control>();
			// Outside the tutorial the body, spikes and eyes start fully transparent so Appear can
			// fade them in.
			lurkA.color = new Color(lurkA.color.r, lurkA.color.g, lurkA.color.b, 0);
			spikeSprite.color = new Color(spikeSprite.color.r, spikeSprite.color.g, spikeSprite.color.b, 0);
			eyeA.color = new Color(eyeA.color.r, eyeA.color.g, eyeA.color.b, 0);
		}
		else
		{
			colNormSize = 0.13f;
			colUpSize = 0.155f;
		}
		monster = GameObject.FindGameObjectWithTag("g").GetComponent<Monster>();
		woodSpray.Stop(); 
		woodSpray.Clear(); 
		if(!col)
		{
			col = GetComponent<CapsuleCollider>();
		}
		col.radius = colNormSize;
		spikes.localScale = new Vector3 (1.0f,1.0f,1.0f);
		spikes.GetComponent<tk2dSprite>().scale = new Vector3 (0.6f,0.6f,1.0f);
		eyes.centerOfMass = new Vector3 (0.0f,-0.2f,0.0f);

		squeals = new AudioClip[4];
		squeals[0] = squeal1;
		squeals[1] = squeal2;
		squeals[2] = squeal3;
		squeals[3] = squeal4;

		s = new GameObject[28];
		s[0] = s1;
		s[1] = s2;
		s[2] = s3;
		s[3] = s4;
		s[4] = s5;
		s[5] = s6;
		s[6] = s7;
		s[7] = s8;
		s[8] = s9;
		s[9] = s10;
		s[10] = s11;
		s[11] = s12;
		s[12] = s13;
		s[13] = s14;
		s[14] = s15;
		s[15] = s16;
		s[16] = s17;
		s[17] = s18;
		s[18] = s19;
		s[19] = s20;
		s[20] = s21;
		s[21] = s22;
		s[22] = s23;
		s[23] = s24;
		s[24] = s25;
		s[25] = s26;
		s[26] = s27;
		s[27] = s28;
		spl = new AudioClip[6];
		spl[0] = spl1;
		spl[1] = spl2;
		spl[2] = spl3;
		spl[3] = spl4;
		spl[4] = spl5;
		spl[5] = spl6;

		cols = new AudioClip[8];
		cols[0] = col1;
		cols[1] = col2;
		cols[2] = col3;
		cols[3] = col4;
		cols[4] = col5;
		cols[5] = col6;
		cols[6] = col7;
		cols[7] = col8;

		lS = new GameObject[2];
		lS[0] = lS1;
		lS[1] = lS2;
			
		// CanPlayAudio keeps PlayCollision silent for the first 0.5 s after Start.
		StartCoroutine (Blink());
		eyeR = eyeT.rigidbody;
		StartCoroutine(CanPlayAudio());
	}

	public IEnumerator Appear()
	{
		yield return new WaitForSeconds(0.2f);
		// The smoke is spawned 0.1 in front on z and parented to the cage so it moves with it.
		Transform newSmokePuff = PoolManager.Pools["GameStuff"].Spawn(smokePuff, t.position + new Vector3(0,0,-0.1f), Quaternion.identity);
		newSmokePuff.parent = cScript.cage.transform;
		ParticleSystem[] smokes = newSmokePuff.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem s in smokes)
		{
			s.Play();
		}
		yield return new WaitForSeconds(0.2f);
		// Raises all three alphas by 0.1 per frame, so from 0 the fade takes about ten frames
		// before lurchStarted is set.
		while (lurkA.color.a < 1.0f)
		{
			lurkA.color = new Color(lurkA.color.r, lurkA.color.g, lurkA.color.b, lurkA.color.a + 0.1f);
			spikeSprite.color = new Color(spikeSprite.color.r, spikeSprite.color.g, spikeSprite.color.b, spikeSprite.color.a + 0.1f);
			eyeA.color = new Color(eyeA.color.r, eyeA.color.g, eyeA.color.b, eyeA.color.a + 0.1f);
			yield return null;
		}
		cScript.lurchStarted = true;
	}

	IEnumerator Blink()
	{
		while(blinking)
		{
		eyeA.Play ("Blinks");
		// The wait is counted in 0.1 s steps so a cleared blinking flag is noticed quickly; a 1.23
		// s wait, for example, runs 13 steps.
		float waitTime = Random.Range(0.5f,3.0f);
		float n = 0;
		while(n < waitTime)
		{
			if(!blinking)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
			n += 0.1f;
		}
		}
	}

	IEnumerator Pissed()
	{
		// Returns at once if any expression is already showing, so expressions never overlap or
		// restart Blink twice.
		if(pissed || surprised || areyousure)
		{
			yield break;
		}
		pissed = true;
		blinking = false;
		eyeA.Play ("PissedOff");
		yield return new WaitForSeconds(0.66f);
		blinking = true;
		// Blink is restarted only after blinking is true again, otherwise the new loop would exit
		// immediately.
		eyeA.Stop ();
		StartCoroutine(Blink());
		pissed = false;
	}

	IEnumerator Surprise()
	{
		if(pissed || surprised || areyousure)
		{
			yield break;
		}
		surprised = true;
		blinking = false;
		eyeA.Play ("Surprise");
		yield return new WaitForSeconds(0.66f);
		blinking = true;
		eyeA.Stop ();
		StartCoroutine(Blink());
		surprised = false;
	}

	IEnumerator AreYouSure()
	{
		if(pissed || surprised || areyousure)
		{
			yield break;
		}
		areyousure = true;
		blinking = false;
		eyeA.Play ("AreYouSure");
		yield return new WaitForSeconds(0.66f);
		blinking = true;
		eyeA.Stop ();
		StartCoroutine(Blink());
		areyousure = false;
	}

	/// <summary>
	/// Sets speedUp and adds 50 per frame for as long as it is true; SlowRotate clears the flag.
	/// </summary>
	IEnumerator SpeedUp()
	{
		speedUp = true;
		while(speedUp == true)
		{
			rotateSpeed += 50;
			yield return null;
		}
	}

	IEnumerator SlowRotate()
	{
		speedUp = false;
		// Subtracts 80 per frame and stops at zero or below; 1500, for example, takes 19 frames
		// and ends at -20.
		while(rotateSpeed > 0)
		{
			rotateSpeed -= 80;
			yield return null;
		}
	}

	IEnumerator ShowSpikes()
	{
		// Runs while touchingWood stays true: spikes grow toward 1.35 at 2 units per second, the
		// collider toward colUpSize, and the eye is twisted.
		while(touchingWood == true)
		{
			spikes.localScale = Vector3.MoveTowards(spikes.localScale,new Vector3(1.35f,1.35f,1.0f),2.0f*Time.deltaTime);
			col.radius = Mathf.MoveTowards(col.radius,colUpSize,5.0f*Time.deltaTime);
			eyeR.AddTorque(new Vector3 (0,0,-5.0f)*100*Time.deltaTime);
			yield return null;
		}
			// After contact ends it waits 1 s; a renewed contact starts its own ShowSpikes, so
			// this one exits.
			yield return new WaitForSeconds(1.0f);
		if(touchingWood == true)
			{
				yield break;
			}
		StartCoroutine(SlowRotate());
		// The loop ends on spike scale alone; from 1.35 the spikes need 0.35 s while the radius
		// drops from 0.18 to 0.15 in 0.15 s, so both settle.
		while(spikes.localScale != new Vector3 (1.0f,1.0f,1.0f))
		{
			spikes.localScale = Vector3.MoveTowards(spikes.localScale,new Vector3 (1.0f,1.0f,1.0f),1.0f*Time.deltaTime);
			col.radius = Mathf.MoveTowards(col.radius,colNormSize,0.2f*Time.deltaTime);
			yield return null;
		}
	}

	public void Unparent()
	{
		woodSpray.transform.parent = null;
		woodSpray.enableEmission = false;
	}

	/// <summary>
	/// Treats c's parent as the pooled wood object; an active c spawns woodParts in its place and
	/// despawns it, and both branches stop the spray.
	/// </summary>
	public void DestroyWood(Transform c)
	{
		if(c.gameObject.activeInHierarchy == true)
		{
			PoolManager.Pools["LevelPool"].Spawn(woodParts.transform,c.parent.position,Quaternion.Euler(c.parent.eulerAngles));
			PoolManager.Pools["LevelPool"].Despawn(c.parent);
			woodSpray.enableEmission = false;
			touchingWood = false;
		}
		else
		{
			woodSpray.enableEmission = false;
			touchingWood = false;
		}
	}

	public IEnumerator DestroySelf(GameObject c, bool isNull)
	{
		if(!isNull && !isTutorial)
			cScript.lurchDead = true;
		GameObject rSplat = lS[Random.Range(0,lS.Length)];
		// The large splat is placed 9 units in front on z and scaled to 2.2.
		Transform newS = PoolManager.Pools["GameStuff"].Spawn(rSplat.transform, t.position + new Vector3(0,0,-9.0f), Quaternion.identity);
		newS.GetComponent<tk2dAnimatedSprite>().Play();
		newS.GetComponentInChildren<tk2dAnimatedSprite>().Play();
		GameObject rS;
		newS.GetComponent<tk2dSprite>().scale = new Vector3 (2.2f,2.2f,1f);
		// Detaching the spray keeps it out of the shrink below and out of the despawn that ends
		// this coroutine.
		woodSpray.transform.parent = null;
		woodSpray.enableEmission = false;
		if(isTutorial)
		{
			GameObject newG = newS.gameObject;
			FadeSplats newFade = newG.AddComponent<FadeSplats>();
			newFade.tutorial = true;
			newFade.OnSpawned();
		}
		// Only a real collider gets the saw sound and three small splats, each offset up to 0.5 in
		// x and y and kept unfaded outside the tutorial.
		if(!isNull)
		{
			c.audio.clip = sawcut;
			c.audio.Play();
			yield return new WaitForSeconds(0.05f);
			rS = s[Random.Range(0,s.Length)];
			Transform _newSmallS = PoolManager.Pools["GameStuff"].Spawn(rS.transform, t.position + new Vector3(Random.Range(-0.5f,0.5f),Random.Range(-0.5f,0.5f),-9.0f), Quaternion.identity);
			if(!isTutorial)
			{
				_newSmallS.GetComponent<FadeSplats>().dontFade = true;
			}
			yield return new WaitForSeconds(0.01f);
			rS = s[Random.Range(0,s.Length)];
			_newSmallS = PoolManager.Pools["GameStuff"].Spawn(rS.transform, t.position + new Vector3(Random.Range(-0.5f,0.5f),Random.Range(-0.5f,0.5f),-9.0f), Quaternion.identity);
			if(!isTutorial)
			{
				_newSmallS.GetComponent<FadeSplats>().dontFade = true;
			}
			yield return new WaitForSeconds(0.01f);
			rS = s[Random.Range(0,s.Length)];
			_newSmallS = PoolManager.Pools["GameStuff"].Spawn(rS.transform, t.position + new Vector3(Random.Range(-0.5f,0.5f),Random.Range(-0.5f,0.5f),-9.0f), Quaternion.identity);
			if(!isTutorial)
			{
				_newSmallS.GetComponent<FadeSplats>().dontFade = true;
			}
		}
		rSpl = spl[Random.Range(0,spl.Length)];
		aud.clip = rSpl;
		aud.Play();
		// Shrinks at 20 units per second, so a scale of 1 reaches zero in 0.05 s before the kill
		// is reported and the object despawned.
		while(t.localScale.x > 0.0f)
		{
			t.localScale = Vector3.MoveTowards(t.localScale,new Vector3(0,0,0),20.0f*Time.deltaTime);
			yield return null;
		}
		if(!isNull && !isTutorial)
			cScript.StartCoroutine(cScript.SawKill());
		// In the tutorial, tutMode 2 advances the tutorial page once the creature is gone.
		if(tutMode == 2)
		{
			tutorialScript.StartCoroutine(tutorialScript.NextPage(1));
		}
		// The active check keeps an object that is already inactive from being despawned.
		if(gameObject.activeInHierarchy)
		{
			PoolManager.Pools["LevelPool"].Despawn(t);
		}
	}

	public void HitMeat(Vector3 n)
	{
		// Spawns one random small splat at n's x and y, 9 units in front on z.
		GameObject a = s[Random.Range(0,s.Length)];
		PoolManager.Pools["GameStuff"].Spawn(a.transform, new Vector3(n.x,n.y,-9.0f), Quaternion.identity);
	}

	void PlayCollision()
	{
		if(canPlayCollision == false)
		{
			return;
		}
		AudioClip a = cols[Random.Range(0,cols.Length)];
		childAud.clip = a;
		childAud.Play();
	}

	IEnumerator CanPlayAudio()
	{
		yield return new WaitForSeconds(0.5f);
		canPlayCollision = true;
	}
		
	void Update () 
	{
		spikes.Rotate (new Vector3 (0,0,1)*rotateSpeed*Time.deltaTime); 
	}

	void FixedUpdate()
	{
		// Waking the body each physics step keeps it from sleeping while at rest.
		if(r.IsSleeping())
		{
			r.WakeUp();
		}
	}
	
	IEnumerator OnCollisionEnter(Collision c)
	{
		if(alive)
		{
		string cTag = c.gameObject.tag;
		// Contact with "mE" plays the splat clip below instead of a collision sound.
		if(cTag != "mE")
			PlayCollision();
		if(cTag == "c")
		{
			StartCoroutine(Pissed());
			woodSpray.enableEmission = true;
			woodSpray.Play();
			touchingWood = true;
			whirAud.Play ();
			// Spin starts at 1000 and SpeedUp then adds 50 per frame until ShowSpikes calls
			// SlowRotate.
			rotateSpeed = 1000;
			StartCoroutine(ShowSpikes());
			StartCoroutine(SpeedUp());
		}
		if(cTag == "bl")
		{
			alive = false;
			StartCoroutine(DestroySelf(c.gameObject, false));
		}
			
		if(cTag == "cM" || cTag == "mE" || cTag == "sP") //CAGE, MONSTER EYE, SPECIAL PART
		{
			// The 0.1 s delay lets the first contact resolve before physics is frozen.
			if(firstTouch == false && !isTutorial)
			{
				firstTouch = true;
				yield return new WaitForSeconds(0.1f);
				r.isKinematic = true; //PAUSE PHYSICS FOR NOW
			}
			StartCoroutine(Surprise());
			if(cTag == "mE")
			{
				rSpl = spl[Random.Range(0,spl.Length)];
				aud.clip = rSpl;
				aud.Play();
				// The eye is twisted every frame for as long as the "mE" object stays active.
				while(c.gameObject.activeInHierarchy == true) //SPIN!
				{
					eyeR.AddTorque(new Vector3 (0,0,-1)*20000*Time.deltaTime);
					yield return null;
				}
			}
		}
		}
	}

	void OnCollisionStay(Collision c)
	{
		if(c.gameObject.tag == "c")
		{
			// Aims the spray at the "c" object and keeps touchingWood set on every physics step of
			// the contact.
			woodSpray.transform.LookAt(c.transform.position);
			touchingWood = true;
		}
	}

	IEnumerator OnCollisionExit(Collision c)
	{
		if(c.gameObject.tag == "c")
		{
			// Clears touchingWood one frame after leaving a "c" object, which ends ShowSpikes's
			// grow loop and starts its 1 s countdown.
			yield return null;
			woodSpray.enableEmission = false;
			touchingWood = false;
		}
	}

	IEnumerator OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "e2") //GET SAT ON
		{
			// Unparents the creature and moves it to z -2.45 before the monster sequence runs.
			t.parent = null;
			monster.StartSeq();
			t.position = new Vector3(t.position.x,t.position.y,-2.45f);
			if(!isTutorial)
				cScript.StartCoroutine("CageDown");
			yield return new WaitForSeconds(0.3f);
			AudioClip rSqueal = squeals[Random.Range(0,squeals.Length)];
			aud.clip = rSqueal;
			// This volume stays set on aud, so DestroySelf's splat clip later also plays at 0.7.
			aud.volume = 0.7f;
			aud.Play();
		}
		if(other.tag == "bS") //JUST CHANGE EYES
		{
			StartCoroutine(AreYouSure());
		}
	}
}
