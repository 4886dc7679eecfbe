/*
 * Floats a menu letter around its starting local position on two sine waves: 0.03 units sideways
 * and 0.05 units up and down. Each letter gets random speeds from 0.4 to 0.8 unless changeSpeed is
 * set, in which case speed1 and speed2 are used, and random phases keep the letters out of step.
 */
using UnityEngine;

public class MenuLetters : MonoBehaviour
{
    Transform t;
    float timingOffset, timingOffsetX;

    float origY;
    float origX;
    float speed, speedX;
    public bool changeSpeed;
    public float speed1 = 1f;
    public float speed2 = 1f;
    void Start()
    {
        t = transform;

        origY = t.localPosition.y;
        origX = t.localPosition.x;

        speed = Random.Range(0.4f, 0.8f);
        speedX = Random.Range(0.4f, 0.8f);

        if (changeSpeed)
        {
            speed = speed1;
            speedX = speed2;
        }

        timingOffset = Random.value * (Mathf.PI / 2f);
        timingOffsetX = Random.value * (Mathf.PI / 2f);
    }

    void Update()
    {
        t.localPosition = new Vector3(origX + Mathf.Sin((Time.time + timingOffsetX) * speedX) * 0.03f,
        origY + Mathf.Sin((Time.time + timingOffset) * speed) * 0.05f, t.localPosition.z);
    }
}
