/*
 * A bobbing, blinking creature that swallows the object tagged "b" on its first collision. Start
 * fills arrays of eight splat prefabs and three splat and three chew sounds, picking one of each
 * at random. Outside the main menu, GetL then fetches the ball and its components. Suck freezes
 * the ball, shrinks and pulls it in, despawns it into "LevelPool", plays the splat sound and
 * spawns the chosen splat from "GameStuff". After that it either advances the tutorial or starts
 * Control's Fail after 1.2 s. Blinks runs alongside and is paused and restarted through the
 * blinking flag.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Bloodsuckers : MonoBehaviour 
{
	public GameObject s9;
	public GameObject s10;
	public GameObject s11;
	public GameObject s12;
	public GameObject s13;
	public GameObject s14;
	public GameObject s15;
	public GameObject s16;
	public ParticleSystem suckInP;
	public ParticleSystem burstParticle;
	public tk2dAnimatedSprite frontAnim;
	public bool mainMenu;
	public bool isTutorial;
	public Tutorial tutorialScript;
	public Rigidbody l;
	public AudioClip spl1;
	public AudioClip spl2;
	public AudioClip spl3;
	public AudioClip suckIn;
	public AudioClip chew1;
	public AudioClip chew2;
	public AudioClip chew3;
	public AudioSource childAud;
	private AudioClip[] ch;
	private GameObject[] s;
	private AudioClip[] spl;
	private AudioClip rSpl;
	private AudioClip rChew;
	private GameObject rS;
	private float origY;
	private float offset;
	private Transform t;
	/// <summary>
	/// Gates the Blinks loop; Suck clears it while swallowing and sets it again afterwards.
	/// </summary>
	private bool blinking					=	true;
	
	/// <summary>
	/// Latches on the first "b" collision so Suck starts only once.
	/// </summary>
	private bool done;
	
	private Control cScript;
	private AudioSource aud;
	private Lurch lurchScript;
	private Rigidbody cL;
	private Transform lT;
	
	void Start () 
	{
		t									=	transform;
		aud									=	audio;
		
		if(!isTutorial) cScript				=	Camera.main.GetComponent<Control>();
		
		tk2dSprite _mySpr					=	GetComponent<tk2dSprite>();
		_mySpr.scale						=	new Vector3(1, 1, 1);
		frontAnim.scale						=	new Vector3(1, 1, 1);
		
		// Random phase between 0 and about 1.57 radians, so creatures bob out of step.
		offset								=	Random.value * 90 * Mathf.Deg2Rad; //90 so we can use Sin and it will have a value we can work with
		
		
		s									=	new GameObject[8];
		s[0]								=	s9;
		s[1]								=	s10;
		s[2]								=	s11;
		s[3]								=	s12;
		s[4]								=	s13;
		s[5]								=	s14;
		s[6]								=	s15;
		s[7]								=	s16;
		
		// One splat prefab chosen for this creature's whole life.
		rS									=	s[Random.Range(0, s.Length)];
		
		spl									=	new AudioClip[3];
		spl[0]								=	spl1;
		spl[1]								=	spl2;
		spl[2]								=	spl3;
		rSpl								=	spl[Random.Range(0, spl.Length)];
		
		ch									=	new AudioClip[3];
		ch[0]								=	chew1;
		ch[1]								=	chew2;
		ch[2]								=	chew3;
		rChew								=	ch[Random.Range(0, ch.Length)];
		
		
		origY								=	t.localPosition.y;
		// The chew plays on the child source so it can overlap the suck-in sound on this object's
		// source.
		childAud.clip						=	rChew;
		
		StartCoroutine(Blinks());
		aud.clip							=	suckIn;
		suckInP.Clear();
		
		if(!mainMenu) StartCoroutine( GetL() );
	}
	
	IEnumerator GetL(){
		// Reads the ball only after two frames. The unbraced if covers only the next line; in the
		// tutorial, l keeps its inspector value and the following three lines still run.
		yield return null; yield return null;
		if(!isTutorial)
		l									=	cScript.ball;
		cL									=	l.GetComponentInChildren<Rigidbody>();
		lT									=	l.transform;
		lurchScript							=	l.GetComponent<Lurch>();
	}
	
	void Update()
	{
		// Zeroes the raw z component of the quaternion, not an Euler angle.
		t.rotation							=	new Quaternion(t.rotation.x, t.rotation.y, 0, t.rotation.w);
		// Bobs 0.05 above and below origY, one cycle every 2π seconds.
		t.localPosition						=	new Vector3(t.localPosition.x, origY + Mathf.Sin(Time.time + offset) * 0.05f, t.localPosition.z);
		
		// Any left click plays the burst, whatever the game state.
		if(Input.GetMouseButtonDown(0)){
			burstParticle.Play();
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(done == false && collision.gameObject.tag == "b")
		{
			done							=	true;
			StartCoroutine( Suck() );
		}
	}
	
	void OnTriggerEnter(Collider c){
		if(c.tag == "b"){
			suckInP.Play();
		}
	}
	
	void OnTriggerExit(Collider c){
		if(c.tag == "b"){
			suckInP.Stop();
		}
	}
	
	IEnumerator Blinks(){
		while(blinking){
			frontAnim.Play("V2");
			
			float waitTime				=	Random.Range(.5f, 3);
			float current				=	0;
			while(current < waitTime){
				if(blinking == false) break;
				yield return new WaitForSeconds(.1f);
				current					+=	.1f;
			}
		}
		
		frontAnim.Play("V3"); //Idle
	}
	
	IEnumerator Suck(){
		// When Control reports a win this returns, and because done is already set, this creature
		// never swallows again.
		if(isTutorial==false && cScript.won) yield break;
		
		blinking							=	false;
		suckInP.Play();
		l.isKinematic						=	true;
		cL.isKinematic						=	true;
		
		if(!isTutorial)
		cScript.lurchDead					=	true;
		
		aud.Play();
		childAud.Play();
		
		// Scale falls 3 units per second, so a unit-scale ball takes about a third of a second.
		// Meanwhile the ball eases toward the creature but keeps its own z.
		while(lT.localScale.x > 0){
			lT.localScale					=	Vector3.MoveTowards(lT.localScale, new Vector3(0, 0, 0), 3 * Time.deltaTime);
			lT.position						=	Vector3.Lerp(lT.position, new Vector3(t.position.x, t.position.y, l.position.z), 5 * Time.deltaTime);
			yield return null;
		}
		
		lurchScript.Unparent();
		PoolManager.Pools["LevelPool"].Despawn(lT);
		
		while(aud.isPlaying) yield return new WaitForSeconds(.1f);
		
		aud.clip							=	rSpl;
		aud.Play();
		
		blinking							=	true;
		suckInP.Stop();
		// The earlier Blinks run ended and played V3 once blinking went false, so it is restarted
		// here.
		StartCoroutine("Blinks");
		
		// Placed 9 units nearer the camera in z than the creature.
		Transform newS						=	PoolManager.Pools["GameStuff"].Spawn(rS.transform, t.position + new Vector3(0, 0, -9), Quaternion.identity);
		
		// In the tutorial the splat gets a FadeSplats marked as tutorial with OnSpawned called
		// directly, and the tutorial moves on instead of failing.
		if(isTutorial){
			
			GameObject newG					=	newS.gameObject;
			FadeSplats newFade				=	newG.AddComponent<FadeSplats>();
			newFade.tutorial				=	true;
			newFade.OnSpawned();
			
			tutorialScript.StartCoroutine(tutorialScript.NextPage(1));
			yield break;
		}
		
		yield return new WaitForSeconds(1.2f);
		cScript.StartCoroutine(cScript.Fail());
	}
}
