/*
 * Shared paused flag that BGM's Switch loop reads before starting another track.
 */
using UnityEngine;

public class AudioPaused : MonoBehaviour {
	public bool paused;
}
