using UnityEngine;

/// <summary>
/// Asks for a rating once: the first call opens the store page, later ones do nothing.
/// </summary>
public class RateAppCheck : MonoBehaviour {

	public string storeURL;

	public void EndScreen () {
		// The flag is saved so the store page opens only once, across launches too.
		if (PlayerPrefs.GetInt("RateAsked", 0) == 0) {
			PlayerPrefs.SetInt("RateAsked", 1);
			Application.OpenURL(storeURL);
		}
	}
}
