// Stand-in for iTween: only the position shake that the game calls, run by a component on the
// shaken object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float amountX, amountY, duration, elapsed;
	string onComplete;
	Vector3 start;

	public static Hashtable Hash (params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>
	/// Shakes the target by up to x and y for "time" seconds, fading out, then puts it back and
	/// sends "oncomplete" to it.
	/// </summary>
	public static void ShakePosition (GameObject target, Hashtable args) {
		iTween shake = target.AddComponent<iTween>();
		shake.amountX = Get(args, "x");
		shake.amountY = Get(args, "y");
		shake.duration = Get(args, "time");
		shake.onComplete = args["oncomplete"] as string;
		shake.start = target.transform.position;
	}

	/// <summary>
	/// Ends every tween on the target where it stands.
	/// </summary>
	public static void Stop (GameObject target) {
		foreach (Component c in target.components.ToArray()) {
			iTween t = c as iTween;
			if (t) {
				t.enabled = false;
				Destroy(t);
			}
		}
	}

	static float Get (Hashtable args, string key) {
		object v = args[key];
		return v == null ? 0f : System.Convert.ToSingle(v);
	}

	void Update () {
		elapsed += Time.deltaTime;
		if (elapsed >= duration) {
			transform.position = start;
			enabled = false;
			Destroy(this);
			if (onComplete != null)
				gameObject.SendMessage(onComplete);
			return;
		}
		float fade = 1f - elapsed / duration;
		transform.position = start + new Vector3(Random.Range(-amountX, amountX) * fade, Random.Range(-amountY, amountY) * fade, 0f);
	}
}
