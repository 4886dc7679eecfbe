/*
 * Spawns the prefab from the named pool at this object's position and rotation every spawnInterval
 * seconds, for as long as the coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class ReallySimpleParticleSpawner : MonoBehaviour
{
    public string poolName;
    public ParticleSystem prefab;
    public float spawnInterval = 1.0f;

    void Start()
    {
        StartCoroutine(ParticleSpawner());
    }

    IEnumerator ParticleSpawner()
    {
        while(true)
        {
            PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation);
            // spawnInterval is read again on each pass, so a change takes effect at the next wait.
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
