// Stand-in for 2D Toolkit's sprites and animations: nothing is drawn, a sprite keeps its colour and
// scale, and an animated sprite keeps the clip that plays now.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dAnimatedSprite : tk2dSprite
{
	/// <summary>
	/// The clip that plays now, or null when stopped.
	/// </summary>
	public string playing;
	public string defaultClip = "default";

	public void Play () { playing = defaultClip; }
	public void Play (string clipName) { playing = clipName; }
	public void Stop () { playing = null; }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public bool playing;

	public void Play () { playing = true; }
}
