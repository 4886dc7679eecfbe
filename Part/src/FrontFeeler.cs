/*
 * Animates one segment of a feeler chain whose _out and _cont flags are set by another FrontFeeler
 * through ChildrenOut and ChildrenIn. Move waits for _out, eases the local z angle toward
 * _outAngle until _cont, then sways it between random bounds with SetSpeed picking speed targets,
 * and once _out clears it eases toward _inAngle for good. The _start segment also detaches its
 * parent, fixes z depths, and has MoveUp lift the parent, bob it randomly through UpDownMove, then
 * lower it to downPoint.
 */
using UnityEngine;
using System.Collections;

public class FrontFeeler : MonoBehaviour {

	public float _outAngle;
	public float _inAngle;
	public float _target;
	public float minRot;
	public float maxRot;
	public float upPoint;
	public float downPoint;
	public float _speed = 5f;
	public float _speedTarget;
	public bool _out;
	public Transform c1;
	public Transform c2;
	public Transform c3;
	public Transform c4;
	public Transform _parent;
	public FrontFeeler _child1;
	public FrontFeeler _child2;
	public FrontFeeler _child3;
	public bool _start;
	float _euler;
	float _startSpeed;
	float upDownMovement;
	Transform _transform;
	bool _cont;

	void Start () {
		_transform = transform;
		if (_start) {
			_parent.parent = null;
			_parent.position = new Vector3(_parent.position.x, _parent.position.y, -4.5f);
			c1.position = new Vector3(c1.position.x, c1.position.y, -2.449f);
			c2.position = new Vector3(c2.position.x, c2.position.y, -2.449f);
			c3.position = new Vector3(c3.position.x, c3.position.y, -2.449f);
			c4.position = new Vector3(c4.position.x, c4.position.y, -2.449f);
		}

		_startSpeed = _speed;
		_euler = _transform.localEulerAngles.z;
		StartCoroutine(Move());
	}

	public IEnumerator Move () {
		// Polled every 0.1 s, so the swing can begin up to that long after _out is set.
		while (!_out) {
			yield return new WaitForSeconds(.1f);
		}

		_target = _outAngle;
		if (_start)
			StartCoroutine(MoveUp());
		while (!_cont) {
			// Leaves the ease early if retraction comes before _cont is set.
			if (!_out)
				break;
			_euler = Mathf.Lerp(_euler, _target, _speed * Time.deltaTime);
			_transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, _euler);
			yield return null;
		}
		_speedTarget = _speed;

		// Sway bounds sit 0.5 to 4 degrees on either side of the angle reached, e.g. 30 gives a
		// max between 30.5 and 34.
		maxRot = _euler + Random.Range(.5f, 4f);
		minRot = _euler - Random.Range(.5f, 4f);

		StartCoroutine(SetSpeed());
		while (_out) {
			_euler = _transform.localEulerAngles.z;
			_euler += _speed * Time.deltaTime;

			if (_euler >= maxRot && _speedTarget < 0 || _euler < maxRot || _euler <= minRot && _speedTarget > 0 || _euler > minRot)
				_transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, _euler);
			_speed = Mathf.Lerp(_speed, _speedTarget, 5f * Time.deltaTime);
			yield return null;
		}
		_target = _inAngle;
		// Retraction runs at a fifth of the starting speed, e.g. 5 becomes 1.
		_speed = _startSpeed/5f;
		if(_start)
			ChildrenIn();

		while (true) {
			_euler = Mathf.Lerp(_euler, _target, _speed * Time.deltaTime);
			_transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, _euler);
			yield return null;
		}
	}

	IEnumerator MoveUp () {
		while (!_cont) {
			_parent.position = Vector3.Lerp(_parent.position, new Vector3(_parent.position.x, upPoint, _parent.position.z), 3f * Time.deltaTime);
			yield return null;
		}

		StartCoroutine(UpDownMove());

		while (_out) {
			_parent.position = Vector3.Lerp(_parent.position, new Vector3(_parent.position.x, upDownMovement, _parent.position.z), .6f * Time.deltaTime);
			yield return null;
		}

		while (true) {
			_parent.position = Vector3.Lerp(_parent.position, new Vector3(_parent.position.x, downPoint, _parent.position.z), 3f * Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator UpDownMove () {

		float _y = _parent.position.y;
		while (_out) {
			upDownMovement = _y + Random.Range(-.7f, .7f);
			yield return new WaitForSeconds(Random.Range(.5f,1.5f));
		}

	}

	IEnumerator SetSpeed () {
		while (_out) {
			if (_euler >= maxRot) {
				// A negative target once past maxRot and a positive one below minRot turn the sway
				// back; between the bounds the target holds.
				_speedTarget = Random.Range(-1f, -5f);
			}
			else if (_euler <= minRot) {
				_speedTarget = Random.Range(1f, 5f);
			}
			yield return null;
		}
	}

	public void ChildrenIn () {
		// Clears the flags only; each segment's Move loop sees _out false on its next frame and
		// retracts.
		_out = false;
		_child1._out = false;
		_child2._out = false;
		_child3._out = false;
	}

	public IEnumerator ChildrenOut () {
		// _cont is set a second after _out, giving every segment that long to ease outward.
		_out = true;
		_child1._out = true;
		_child2._out = true;
		_child3._out = true;
		yield return new WaitForSeconds(1f);
		_cont = true;
		_child1._cont = true;
		_child2._cont = true;
		_child3._cont = true;
	}
}
