/*
 * Drives a creature that rises from below, eats meat and the object tagged "b", and screeches.
 * Start fills arrays from the inspector fields and picks body heights from the camera aspect.
 * StartSeq then runs MoveMonsterY, which every frame eases the body, the jaw parts (uT, lT) and
 * insert toward target fields that Chew, Die and Blowhole keep changing. A meat chunk tagged "mT"
 * that touches the trigger raises meatNum for 0.3 s, and Chew keeps chewing while meatNum is above
 * zero. Catching the "b" object starts Chew and despawns that object; outside the tutorial,
 * Control.Win follows 3.5 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Monster : MonoBehaviour
{
	public Transform uT, lT, insert, grass;
	public GameObject m1, m2, m3, m4, m5;
	public FrontFeeler _left, _right;
	public GrunzelLegSegment
		_leg1,
		_leg2,
		_leg3,
		_leg4,
		_leg5,
		_leg6,
		_leg7,
		_leg8,
		_leg9,
		_leg10,
		_leg11,
		_leg12,
		_leg13,
		_leg14;
	public tk2dAnimatedSprite e1, e2, e3, e4;
	public Eyes p1, p2, p3, p4, p5, p6, p7;
	public AudioClip belch1, belch2, chew1, chew2, chew3, screech1, screech2, screech3, screech4;
	public AudioSource childAud;
	public bool endScreen;
	public bool isTutorial;
	public bool chewing;
	public bool isDead;
	public Tutorial tutorial;
	
	GrunzelLegSegment[] _leg;
	Eyes[] eyes;
	Control _control;
	GameObject lurch;
	AudioClip[] ch, g, screech;
	AudioSource screechSource;
	GameObject[] m;
	AudioSource aud;
	Transform t;
	bool eaten, eatingLurk, playAud;
	/// <summary>
	/// topPoint is the raised height, botPoint the start height, and nextPoint the current target
	/// that MoveMonsterY eases toward. nPL and nPU are the y targets for lT and uT; sTX/eTX,
	/// sBX/eBX and sIX/eIX are rest and target values for uT x, lT x and insert.
	/// </summary>
	float topPoint, botPoint, nPL, nPU, nextPoint, sTX, eTX, sBX, eBX, origGrassPos;
	Vector3 sIX, eIX, camStart;
	Camera cam;
	/// <summary>
	/// Indices of screech clips Blowhole has already played. It is emptied once all four are in it,
	/// so each clip plays once before any repeats.
	/// </summary>
	List<int> usedScreeches = new List<int>();

	/// <summary>
	/// Count of items still in their hold window (0.3 s per meat chunk, 0.5 s for the caught
	/// object). Chew's loop runs while it is above zero.
	/// </summary>
	int meatNum;

	bool canShake = true;
	float speed = 8;

	void Start ()
	{
		t = transform;
		cam = Camera.mainCamera;
		camStart = cam.transform.position;
		aud = audio;
		screechSource = uT.audio;

		if (!isTutorial)
			t.position = new Vector3 (t.position.x, t.position.y, 1.927f);

		if (!grass)
			grass = GameObject.FindGameObjectWithTag ("grass").transform;

		lurch = GameObject.FindGameObjectWithTag ("b");

		_control = Camera.mainCamera.GetComponent <Control> ();

		_leg = new GrunzelLegSegment[14];
		_leg [0] = _leg1;
		_leg [1] = _leg2;
		_leg [2] = _leg3;
		_leg [3] = _leg4;
		_leg [4] = _leg5;
		_leg [5] = _leg6;
		_leg [6] = _leg7;
		_leg [7] = _leg8;
		_leg [8] = _leg9;
		_leg [9] = _leg10;
		_leg [10] = _leg11;
		_leg [11] = _leg12;
		_leg [12] = _leg13;
		_leg [13] = _leg14;

		m = new GameObject[5];
		m [0] = m1;
		m [1] = m2;		
		m [2] = m3;	
		m [3] = m4;
		m [4] = m5;
		
		g = new AudioClip[2];
		g [0] = belch1;
		g [1] = belch2;
		
		ch = new AudioClip[3];
		ch [0] = chew1;
		ch [1] = chew2;
		ch [2] = chew3;

		eyes = new Eyes[7];
		eyes [0] = p1;
		eyes [1] = p2;		
		eyes [2] = p3;	
		eyes [3] = p4;		
		eyes [4] = p5;		
		eyes [5] = p6;		
		eyes [6] = p7;	

		screech = new AudioClip[4];
		screech [0] = screech1;
		screech [1] = screech2;
		screech [2] = screech3;
		screech [3] = screech4;
		
		if (!endScreen)
			foreach (Eyes _eye in eyes)
				_eye.lurch = lurch.transform;

		// Only four aspect ranges are matched: exactly 0.75; between 0.66 and 0.67; 0.5 up to 0.62
		// except 0.6; and 0.6 or 0.62 up to 0.65. For example, a 9:16 screen gives 0.5625 and
		// takes the third branch. Any other aspect leaves the position as it was and topPoint at
		// 0.
		float aspect = cam.aspect;
		
		if (aspect == 0.75f) {
			if (!endScreen)
				if (!isTutorial) {
					t.localPosition = new Vector3 (t.localPosition.x, -2.83f, t.localPosition.z);
					topPoint = -0.98f;
					
					if (grass) {
						grass.position = new Vector3 (grass.position.x, -0.82f, grass.position.z);
					}

				} else {
					topPoint = -7.33f;
					t.localPosition = new Vector3 (t.localPosition.x, -9.2f, t.localPosition.z);
				}
			else {
				topPoint = -2.23f;
				t.localPosition = new Vector3 (t.localPosition.x, -4.22f, t.localPosition.z);
			}
			
		} else if (aspect > 0.66f && aspect < 0.67f) {
			if (!endScreen)
				if (!isTutorial) {
					topPoint = -1.36f;
					t.localPosition = new Vector3 (t.localPosition.x, -3.18f, t.localPosition.z);

					if (grass) {
						grass.position = new Vector3 (grass.position.x, -1.2f, grass.position.z);
					}
				} else {
					topPoint = -7.37f;
					t.localPosition = new Vector3 (t.localPosition.x, -9.49f, t.localPosition.z);
				}
			else {
				topPoint = -2.57f;
				t.localPosition = new Vector3 (t.localPosition.x, -4.6f, t.localPosition.z);
			}
			
		} else if (aspect >= 0.5f && aspect < 0.62f && aspect != 0.6f) {
			if (!endScreen)
				if (!isTutorial) {
					t.localPosition = new Vector3 (t.localPosition.x, -3.5f, t.localPosition.z);
					topPoint = -1.7f;
					
					if (grass) {
						grass.position = new Vector3 (grass.position.x, -1.58f, grass.position.z);
					}

				} else {
					topPoint = -8.23f;
					t.localPosition = new Vector3 (t.localPosition.x, -10.1f, t.localPosition.z);
				}
			else {
				topPoint = -2.59f;
				t.localPosition = new Vector3 (t.localPosition.x, -4.57f, t.localPosition.z);
			}
			
		} else if (aspect == 0.6f || (aspect >= 0.62f && aspect < 0.65f)) {
			if (!endScreen)
				if (!isTutorial) {
					t.localPosition = new Vector3 (t.localPosition.x, -3.25f, t.localPosition.z);
					topPoint = -1.54f;
					
					if (grass) {
						grass.position = new Vector3 (grass.position.x, -1.58f, grass.position.z);
					}
				} else {
					topPoint = -8.23f;
					t.localPosition = new Vector3 (t.localPosition.x, -10.1f, t.localPosition.z);
				}
			else {
				topPoint = -2.59f;
				t.localPosition = new Vector3 (t.localPosition.x, -4.57f, t.localPosition.z);
			}
			
		}

		// botPoint is read after the branches, so it is whatever height the matched branch set,
		// and the body starts at rest there.
		botPoint = t.localPosition.y;
		nextPoint = botPoint;
		uT.localPosition = new Vector3 (uT.localPosition.x, 0.8f, uT.localPosition.z);
		lT.localPosition = new Vector3 (lT.localPosition.x, lT.localPosition.y, -5.67f);
		
		nPL = 0.05f;
		nPU = 0.8f;
		sIX = insert.localPosition;
		eIX = sIX;
		sTX = uT.localPosition.x;
		eTX = sTX;
		sBX = lT.localPosition.x;
		eBX = sBX;
		origGrassPos = grass.position.y;
	}
	
	public IEnumerator EndScreenRoutine ()
	{
		yield return new WaitForSeconds (0.5f);
		StartSeq ();
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (Die ());
	}

	public IEnumerator GrassDown ()
	{
		float targ = -2.76f;
		
		// Each frame Lerp closes 4 * deltaTime of the remaining gap, about 0.067 at 60 fps, so the
		// grass slows as it nears -2.76.
		while (grass.position.y > targ) {
			grass.position = Vector3.Lerp (grass.position, new Vector3 (grass.position.x, targ, grass.position.z), 4 * Time.deltaTime);
			yield return null;
		}
	}

	public IEnumerator GrassUp ()
	{
		// A string-based StopCoroutine only stops coroutines started by name, so StartSeq starts
		// GrassDown by name.
		StopCoroutine ("GrassDown");

		while (grass.position.y < origGrassPos) {
			grass.position = Vector3.Lerp (grass.position, new Vector3 (grass.position.x, origGrassPos, grass.position.z), 4 * Time.deltaTime);
			yield return null;
		}
	}
	
	IEnumerator DespawnMeat (Transform o)
	{
		meatNum++;
		yield return new WaitForSeconds (0.3f);
		meatNum--;

		// The chunk is only returned to the pool if it is still active when the 0.3 s hold ends.
		if (o.gameObject.activeInHierarchy) {
			PoolManager.Pools["GameStuff"].Despawn(o);
		}
	}
	
	public void MoveLegs (int n)
	{
		// n == 1 is the meat reaction: the legs eat meat and Blowhole may run. Any other value
		// sends the legs after the caught object.
		if (n == 1) {
			foreach (GrunzelLegSegment _l in _leg) {
				_l.StartCoroutine (_l.EatMeat ());
			}
			StartCoroutine (Blowhole ());
		} else {
			foreach (GrunzelLegSegment _l in _leg) {
				_l.StartCoroutine (_l.EatLurch ());
			}
		}
	}
	
	IEnumerator Chew ()
	{
		nextPoint = topPoint;
		
		// The belch clip is picked now but only played after chewing ends. Its length also sets
		// the shake time and the later wait.
		AudioClip rBurp = g [Random.Range (0, g.Length)];
		childAud.clip = rBurp;
		
		yield return null;
		
		// Each pass is four 0.2 s jaw poses, so a cycle takes at least 0.8 s, and meatNum is
		// checked only between passes.
		while (meatNum > 0) {
			if (!aud.isPlaying) {
				AudioClip rChew = ch [Random.Range (0, ch.Length)];
				aud.clip = rChew;
				aud.Play ();
			}
			
			nPL = -0.35f;
			nPU = 0.85f;
			eTX = sTX + 0.02f;
			eBX = sBX - 0.02f;
			eIX.y = sIX.y - 0.2f;
			
			yield return new WaitForSeconds (0.2f);
			
			nPL = 0.05f;
			nPU = 0.8f;
			eIX.x = sIX.x + 0.2f;
			
			yield return new WaitForSeconds (0.2f);
			
			nPL = -0.2f;
			nPU = 0.82f;
			eTX = sTX - 0.02f;
			eBX = sBX + 0.02f;
			eIX.y = sIX.y + 0.1f;
			
			yield return new WaitForSeconds (0.2f);
			
			nPL = 0.05f;
			nPU = 0.8f;
			eIX.x = sIX.x - 0.05f;
			
			yield return new WaitForSeconds (0.2f);
		}
		
		if (aud.isPlaying)
			aud.Stop ();
		
		// The belch and its camera shake play only if childAud is not already playing. When the
		// shake ends it calls ResetCam, which puts the camera back at camStart.
		if (!childAud.isPlaying) {
			childAud.Play ();

			if(canShake)
				iTween.ShakePosition (cam.gameObject, iTween.Hash ("x", 0.05f, "y", 0.05f, "time", rBurp.length, "oncomplete", "ResetCam"));
		}
			
		nPL = -0.3f;
		nPU = 0.85f;
		eTX = sTX + 0.02f;
		eBX = sBX - 0.02f;
		eIX.x = sIX.x;
		eIX.y = sIX.y + 0.07f;

		yield return new WaitForSeconds (rBurp.length - 0.5f);
		
		nPL = 0.05f;
		nPU = 0.8f;
		eTX = sTX;
		eBX = sBX;
		eIX.y = sIX.y;
		yield return new WaitForSeconds (1.5f);
		
		// Lowering the body, pulling the feelers in and raising the grass happen only after the
		// belch wait plus 1.5 s.
		nextPoint = botPoint;
		
		if (!endScreen) {
			_left.ChildrenIn ();
			_right.ChildrenIn ();
		}

		if(!isTutorial)
			_control.StartCoroutine (_control.CageUp ());

		StartCoroutine (GrassUp ());

		// Counts completed meals across sessions in PlayerPrefs.
		int eatCount = PlayerPrefs.GetInt ("GrunzelEatCount", 0);
		eatCount++;
		PlayerPrefs.SetInt ("GrunzelEatCount", eatCount);
	}
	
	void ResetCam ()
	{
		cam.transform.position = camStart;
	}
	
	/// <summary>
	/// Only changes target fields, so it relies on MoveMonsterY already running; EndScreenRoutine
	/// calls StartSeq first for that reason. The body sinks to 4 below botPoint half a second
	/// before the screech ends, and isDead is set half a second after that.
	/// </summary>
	IEnumerator Die ()
	{
		screechSource.clip = screech1;
		if(canShake)
			iTween.ShakePosition (cam.gameObject, iTween.Hash ("x", 0.1f, "y", 0.1f, "time", screechSource.clip.length, "oncomplete", "ResetCam"));
		
		screechSource.Play ();
		nPL = -0.35f;
		nPU = 0.85f;
		
		foreach (GrunzelLegSegment _l in _leg) {
			_l.StartCoroutine (_l.EatLurch ());
		}
		
		yield return new WaitForSeconds (screechSource.clip.length - 0.5f);
		
		nextPoint = botPoint - 4;
		
		yield return new WaitForSeconds (0.5f);
		
		isDead = true;
	}
	
	IEnumerator Blowhole ()
	{
		// Only one Blowhole runs at a time. While playAud is set, OnTriggerEnter also ignores meat
		// chunks.
		if (playAud)
			yield break;
		
		if (usedScreeches.Count >= 4)
			usedScreeches.RemoveRange (0, usedScreeches.Count);
		int rScreech = Random.Range (0, 4);
		
		// Retries a random index until an unused one comes up, yielding a frame per retry. Right
		// after a reset, the first pick always succeeds.
		while (usedScreeches.Contains(rScreech)) {
			rScreech = Random.Range (0, 4);
			yield return null;
		}
		usedScreeches.Add (rScreech);

		screechSource.clip = screech [rScreech];
		playAud = true;
		
		yield return new WaitForSeconds (1.5f);

		if(canShake)
			iTween.ShakePosition (cam.gameObject, iTween.Hash ("x", 0.05f, "y", 0.05f, "time", screechSource.clip.length, "oncomplete", "ResetCam"));
		
		screechSource.Play ();
		
		yield return new WaitForSeconds (1f);
		
		// Random.Range with ints excludes the upper bound, so 30 to 37 black chunks are launched.
		// Each goes upward at 5 to 8 units per second and spins toward the side its x velocity
		// points.
		int rNum = Random.Range (30, 38);
		
		for (int i = 0; i < rNum; i++) {
			GameObject rM = m [Random.Range (0, m.Length)];
			Transform newMeat = PoolManager.Pools["GameStuff"].Spawn(rM.transform, t.position + new Vector3 (0, 0, -1f), Quaternion.identity);
			tk2dSprite meatSprite = newMeat.GetComponent<tk2dSprite> ();
			meatSprite.color = new Color (0f, 0f, 0f, 1f);
			float rScale = Random.Range (0.08f, 0.4f);
			meatSprite.scale = new Vector3 (rScale, rScale, 1);
			float rX = Random.Range (-1f, 1f);
			meatSprite.GetComponent<Rigidbody> ().velocity = new Vector3 (rX, Random.Range (5f, 8f), 0);
			int rotDir = 0;
			if (rX >= 0)
				rotDir = 1;
			else
				rotDir = -1;
			meatSprite.GetComponent<ExplosionForce> ().CheckRot (rotDir);
		}
		
		while (screechSource.isPlaying) { 
			yield return null;
		}
		
		playAud = false;
	}
	
	IEnumerator Lurch ()
	{
		// Holds meatNum above zero for 0.5 s. Chew checks meatNum only after one frame, so it runs
		// at least one chewing pass for the caught object.
		meatNum++;
		yield return new WaitForSeconds (0.5f);
		meatNum--;
	}
	
	public void StartSeq ()
	{
		if (!endScreen) {
			_left.StartCoroutine (_left.ChildrenOut ());
			_right.StartCoroutine (_right.ChildrenOut ());
		}
		
		StartCoroutine ("GrassDown");
		eatingLurk = true;
		StartCoroutine (MoveMonsterY ());
		nextPoint = topPoint;
	}
	
	IEnumerator MoveMonsterY ()
	{
		// At speed 8 and 60 fps, the body closes about 4.4% of its gap per frame (8 / 3 / 60),
		// while lT's y closes about 13%. The jaw therefore snaps faster than the body moves.
		while (eatingLurk) {
			
			t.localPosition = new Vector3 (t.localPosition.x,
			                                Mathf.Lerp (t.localPosition.y, nextPoint, speed / 3 * Time.deltaTime), t.localPosition.z);
			
			lT.localPosition = new Vector3 (Mathf.Lerp (lT.localPosition.x, eBX, speed / 4 * Time.deltaTime),
			                                 Mathf.Lerp (lT.localPosition.y, nPL, speed * Time.deltaTime), lT.localPosition.z);
			
			uT.localPosition = new Vector3 (Mathf.Lerp (uT.localPosition.x, eTX, speed / 4 * Time.deltaTime),
			                                 Mathf.Lerp (uT.localPosition.y, nPU, speed / 2 * Time.deltaTime), uT.localPosition.z);
			
			insert.localPosition = new Vector3 (Mathf.Lerp (insert.localPosition.x, eIX.x, speed / 4 * Time.deltaTime),
			                                     Mathf.Lerp (insert.localPosition.y, eIX.y, speed / 4 * Time.deltaTime), insert.localPosition.z);
			yield return null;
		}
	}
	
	IEnumerator OnTriggerEnter (Collider o)
	{
		if (!eaten) {
			// A meat chunk is counted only if it arrives while no Blowhole is running. chewing is
			// set only when no other chunk is pending.
			if (!playAud && o.tag == "mT") {
				if (meatNum == 0)
					chewing = true;

				StartCoroutine(DespawnMeat (o.transform));
			}
		
			if (o.gameObject == lurch) {
				// eaten blocks every later trigger, including meat chunks, for the rest of this
				// object's life.
				eaten = true;
				if (isTutorial)
					tutorial.StartCoroutine (tutorial.NextPage (2));

				eatingLurk = true;
				StartCoroutine (Chew ());
				StartCoroutine (Lurch ());
				MoveLegs (2);
			
				// The caught object is despawned 0.5 s later, the same window for which Lurch
				// holds meatNum.
				PoolManager.Pools["LevelPool"].Despawn(lurch.transform, 0.5f);

				if (isTutorial)
					yield break;
			
				// Gives the chew and belch 3.5 s to play before the round is won.
				yield return new WaitForSeconds (3.5f);
			
				_control.StartCoroutine (_control.Win ());
			}
		}
	}
}
