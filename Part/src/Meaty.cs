/*
 * Turns a meat object into a burst of pooled meat chunks when an object tagged "b" hits it. The
 * first such hit waits 0.1 s. ShakeMeat then eases the sprite's scale toward xVal/yVal and drifts
 * it upward, while ChangeScale steps xVal through three targets over 0.12 s. ChangeScale then
 * stops the wobble, starts Meat, and passes the hit position to the colliding object's Lurch
 * component. Meat adds 4 to the Control timer outside the tutorial, spawns a splat and five
 * chunks, and despawns this object.
 */
using UnityEngine;
using System.Collections;

public class Meaty : MonoBehaviour
{
	public GameObject m1, m2, m3, m4, m5;
	public Transform splat;
	public bool isTutorial;
	public TextMesh tutTime;
	
	GameObject[] m;
	Transform t;
	Monster monster;
	Control _control;
	float speed = 10, xVal = 1.05f, yVal = 1.05f;
	bool moving = true;
	/// <summary>
	/// Set on the first "b" collision and never cleared, so later collisions do nothing.
	/// </summary>
	bool hit;
	
	void Start ()
	{
		t = transform;
		_control = Camera.mainCamera.GetComponent<Control>();
		
		if (!isTutorial)
			monster = GameObject.FindGameObjectWithTag ("g").GetComponent <Monster> ();

		m = new GameObject[5];
		m [0] = m1;
		m [1] = m2;		
		m [2] = m3;	
		m [3] = m4;
		m [4] = m5;
	}

	IEnumerator OnCollisionEnter (Collision other)
	{
		// Only the first hit wobbles and bursts the meat.
		if (other.gameObject.tag == "b" && !hit) {
			hit = true;
			yield return new WaitForSeconds(0.1f);
			StartCoroutine (ShakeMeat (other.gameObject));
		}
	}
	
	IEnumerator Meat ()
	{
		if (!isTutorial)
			_control.AddTime (4);
		
		Transform _splat = PoolManager.Pools["GameStuff"].Spawn(splat, t.position + new Vector3(0f, 0f, -1.2f), Quaternion.Euler(t.rotation.eulerAngles));
		_splat.GetComponentInChildren<tk2dAnimatedSprite>().Play();
		yield return null;

		for (int x = 0; x < 5; x++) {
			// Each chunk picks one of the five prefabs at random, so repeats are possible. Chunks
			// are white, get a scale from 0.08 to 0.4, and have particle emission switched off.
			GameObject rM = m [Random.Range (0, m.Length)];
			Transform newMeat = PoolManager.Pools["GameStuff"].Spawn(rM.transform, t.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.1f, 0.1f), -1.1f), Quaternion.identity);
			tk2dSprite meatSprite = newMeat.GetComponent<tk2dSprite> ();
			meatSprite.color = new Color(1f, 1f, 1f, 1f);
			float rScale = Random.Range (0.08f, 0.4f);
			meatSprite.scale = new Vector3 (rScale, rScale, 1);
			
			ParticleSystem _particleSystem = meatSprite.GetComponentInChildren<ParticleSystem>();
			_particleSystem.enableEmission = false;
			_particleSystem.Clear();
		}
		
		if (isTutorial) {
			tutTime.text = "14.5";
		}
		
		// Despawned only after the chunks are spawned, since their positions are taken from t.
		PoolManager.Pools["LevelPool"].Despawn(t);
	}
	
	IEnumerator ShakeMeat (GameObject o)
	{
		if (!isTutorial)
			StartLegs ();
		
		StartCoroutine (ChangeScale (o));
		moving = true;
		while (moving) {
			tk2dSprite tS = t.GetComponent<tk2dSprite> ();
			tS.scale = new Vector3 (Mathf.Lerp (tS.scale.x, xVal, speed * Time.deltaTime), 
				Mathf.Lerp (tS.scale.y, yVal, speed * Time.deltaTime), tS.scale.z);

			t.position += t.up * 0.0025f;
			yield return null;
		}	
	}

	void StartLegs ()
	{
		monster.chewing = true;
		monster.MoveLegs (1);
	}
	
	IEnumerator ChangeScale (GameObject other)
	{
		xVal = 0.8f;
		yield return new WaitForSeconds (0.05f);
		xVal = 1.4f;
		yield return new WaitForSeconds (0.05f);
		xVal = 1.15f;
		yield return new WaitForSeconds (0.02f);
		moving = false;
		
		StartCoroutine (Meat ());

		if (other.activeInHierarchy)
			other.GetComponent <Lurch> ().HitMeat (t.position);
	}
}
