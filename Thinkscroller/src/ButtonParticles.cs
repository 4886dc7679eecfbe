/*
 * Replays the cached particle system on spawn; on despawn stops it and clears leftover particles.
 */
using UnityEngine;

	public class ButtonParticles : MonoBehaviour
	{
		private ParticleSystem _p;
		
		void OnDespawned ()
		{
			if(!_p)
				_p = particleSystem;
	
			_p.Stop();
			_p.Clear();
		}

		void OnSpawned()
		{
			if(!_p)
				_p = particleSystem;

			_p.Play();
		}

	}
