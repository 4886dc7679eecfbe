/*
 * Swings a leg segment's world z angle between minRot and maxRot, with SetSpeed choosing a random
 * speed of 5–20 in the opposite direction at each limit. EatMeat, after 1.3 s, drives the angle
 * down to minRot at speed -100 and then resumes the idle swing, while EatLurch drives it up to
 * maxRot at 100. _chewing stops SetSpeed from overwriting those targets, and _eatingLurk makes
 * EatMeat quit and leave control to EatLurch.
 */
using UnityEngine;
using System.Collections;

public class GrunzelLegSegment : MonoBehaviour {

	public float minRot;
	public float maxRot;
	public bool isMiddle;
	Transform _transform;
	public float _speed;
	public float _speedTarget;
	public Monster _monster;
	float _euler;
	bool _chewing;
	bool _eatingLurk;
	bool _dead;

	void Start () {
		_transform = transform;
		_speed = 0;
		_speedTarget = 5;
		StartCoroutine(SetSpeed());
		StartCoroutine(Legs());
	}

	IEnumerator Legs () {

		while (!_dead) {
			_euler = _transform.eulerAngles.z;
			_euler += _speed * Time.deltaTime;

			// eulerAngles reports 0–360, so 350 is turned into -10 before it is compared with the
			// limits.
			if (_euler < -180f) {
				_euler += 360f;
			}
			else if (_euler > 180f) {
				_euler -= 360f;
			}

			if (_euler >= maxRot && _speedTarget < 0 || _euler < maxRot || _euler <= minRot && _speedTarget > 0 || _euler > minRot)
				_transform.eulerAngles = new Vector3(_transform.eulerAngles.x, _transform.eulerAngles.y, _euler);
			_speed = Mathf.Lerp(_speed, _speedTarget, 5f * Time.deltaTime);
			yield return null;

		}
	}

	public IEnumerator EatMeat () {
		yield return new WaitForSeconds(1.3f);

		while (!_eatingLurk) {
			_chewing = true;
			if (_euler <= minRot)
				break;
			_speedTarget = -100f;
			yield return null;
		}

		if (_eatingLurk)
			yield break;

		_speedTarget = 5;
		_chewing = false;

	}

	public IEnumerator EatLurch () {
		_eatingLurk = true;
		yield return null;

		while (_euler < maxRot) {
			_chewing = true;
			_speedTarget = 100f;
			yield return null;
		}
		_chewing = false;
	}
	
	IEnumerator SetSpeed () {
		while (true) {
			if (!_chewing) {
				if (_euler >= maxRot) {
					_speedTarget = Random.Range(-5f, -20f);
				}
				else if (_euler <= minRot) {
					_speedTarget = Random.Range(5f, 20f);
				}
			}
			yield return null;
		}
	}

}
