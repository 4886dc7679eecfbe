/*
 * Handles a piece of meat that bursts when an object tagged "b" strikes it. After a 0.1 s delay it
 * squashes and creeps along its up axis for about 0.12 s. It then spawns a splat and five random
 * chunks from the "GameStuff" pool, tells the striking Lurch where it was hit, and despawns itself
 * into "LevelPool". Outside the tutorial it also adds 4 via Control.AddTime and sets the Monster
 * chewing; in the tutorial it writes a fixed time text instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Meaty : MonoBehaviour
{

    public GameObject m1, m2, m3, m4, m5;
    GameObject[] m;

    Transform t;

    Monster monster;
    public Transform splat;

    Control _control;

    float speed = 10f;
    float xVal = 1.05f, yVal = 1.05f;
    bool moving = true;
    bool hit;

    public bool isTutorial;
    public TextMesh tutTime;
    void Start()
    {
        t = transform;
        _control = Camera.main.GetComponent<Control>();
        if (!isTutorial)
            monster = GameObject.FindGameObjectWithTag("g").GetComponent<Monster>();

        m = new GameObject[5];
        m[0] = m1;
        m[1] = m2;
        m[2] = m3;
        m[3] = m4;
        m[4] = m5;
    }

    /// <summary>
    /// Runs as a coroutine so the 0.1 s delay can come before the shake; only objects tagged "b"
    /// react, and only the first hit bursts the piece.
    /// </summary>
    IEnumerator OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "b" && !hit)
        {
            hit = true;
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(ShakeMeat(other.gameObject));
        }
    }

    IEnumerator Meat()
    {
        if (!isTutorial)
            _control.AddTime(4);

        // The splat sits 1.2 units nearer the camera, in front of the chunks at 1.1.
        Transform _splat = PoolManager.Pools["GameStuff"].Spawn(splat, t.position + new Vector3(0f, 0f, -1.2f), Quaternion.Euler(t.rotation.eulerAngles));
        _splat.GetComponentInChildren<tk2dSpriteAnimator>().Play();
        yield return null;
        int x = 0;
        while (x < 5)
        {
            // Each of the five chunks picks one of m1 to m5, so repeats are possible.
            GameObject rM = m[Random.Range(0, m.Length)];
            Transform newMeat = PoolManager.Pools["GameStuff"].Spawn(rM.transform, t.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.1f, 0.1f), -1.1f), Quaternion.identity);
            tk2dSprite meatSprite = newMeat.GetComponent<tk2dSprite>();
            meatSprite.color = new Color(1, 1, 1, 1);
            // Uniform chunk size from 0.08 to 0.4, with full opacity set first.
            float rScale = Random.Range(0.08f, 0.4f);
            meatSprite.scale = new Vector3(rScale, rScale, 1f);
            ParticleSystem _particleSystem = meatSprite.GetComponentInChildren<ParticleSystem>();
            // Emission is turned off and cleared so a chunk reused from the pool shows no leftover
            // particles.
            _particleSystem.enableEmission = false;
            _particleSystem.Clear();
            x++;
        }

        if (isTutorial)
            tutTime.text = "14.5";

        PoolManager.Pools["LevelPool"].Despawn(t);
    }

    IEnumerator ShakeMeat(GameObject o)
    {
        if (!isTutorial)
            StartLegs();

        StartCoroutine(ChangeScale(o));

        moving = true;

        tk2dSprite tS = t.GetComponent<tk2dSprite>();
        while (moving)
        {
            tS.scale = new Vector3(Mathf.Lerp(tS.scale.x, xVal, speed * Time.deltaTime),
            Mathf.Lerp(tS.scale.y, yVal, speed * Time.deltaTime), tS.scale.z);
            // Drifts 0.0025 units along its own up axis each frame while shaking.
            t.position = t.position + t.up * 0.0025f;
            yield return null;
        }
    }

    void StartLegs()
    {
        monster.chewing = true;
        monster.MoveLegs(1);
    }

    /// <summary>
    /// Steps the x scale target through 0.8, 1.4 and 1.15 over 0.12 s, then ends the shake, bursts
    /// the meat and reports the hit, but only if the striker is still active.
    /// </summary>
    IEnumerator ChangeScale(GameObject other)
    {
        xVal = 0.8f;
        yield return new WaitForSeconds(0.05f);

        xVal = 1.4f;
        yield return new WaitForSeconds(0.05f);

        xVal = 1.15f;
        yield return new WaitForSeconds(0.02f);

        moving = false;

        StartCoroutine(Meat());
        if (other.activeInHierarchy)
            other.GetComponent<Lurch>().HitMeat(t.position);
    }
}
