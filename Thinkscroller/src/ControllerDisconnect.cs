/*
 * Pauses the game while no joystick is connected. After a delay, a per-frame poll waits for an
 * empty joystick list, then a second loop shows a pooled notice, pauses, and on reconnection hides
 * it, resumes and restarts polling; the shared flag hands control between them.
 */
using UnityEngine;
using System.Collections;

public class ControllerDisconnect : MonoBehaviour {

	public Transform controllerGUI;
	private bool controllerDisconnected;

	private IEnumerator Start () {
		DontDestroyOnLoad(transform);
		// Polling starts only after this delay, so an empty joystick list during the first five
		// seconds is ignored.
		yield return new WaitForSeconds(5.0f);
		StartCoroutine(ControllerCheck());
		yield return null;
	}

	private IEnumerator ControllerCheck () {
		while (!controllerDisconnected) {
			int _controllersConnected = Input.GetJoystickNames().Length;
			if (_controllersConnected == 0) {
				controllerDisconnected = true;
				StartCoroutine(DisconnectedController());
			}
			yield return null;
		}

	}

	private IEnumerator DisconnectedController () {
		Camera _cam = Camera.main;
		bool _isLevel = false;
		Vector3 _camPos = _cam.transform.position;
		Transform _controllerGUI = PoolManager.Pools["GameStuff"].Spawn(controllerGUI, new Vector3(_camPos.x, _camPos.y, _camPos.z + 1), Quaternion.identity);
		if (_cam.GetComponent<Control>()) {
			_isLevel = true;
			StartCoroutine(_cam.GetComponent<Control>().Pause());
		} else {
			Time.timeScale = 0;
		}

		while (controllerDisconnected) {
			int _controllersConnected = Input.GetJoystickNames().Length;
			if (_controllersConnected > 0) {
				controllerDisconnected = false;
				PoolManager.Pools["GameStuff"].Despawn(_controllerGUI);
				if (_isLevel) {
					_cam.GetComponent<Control>().Unpause();
				} else {
					Time.timeScale = 1;
				}
			}
			// Frame waits keep running even when timeScale is 0.
			yield return null;
		}
		// The check loop ended when the flag was set, so it must restart here.
		StartCoroutine(ControllerCheck());
	}
}
