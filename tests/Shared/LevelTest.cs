using System;
using UnityEngine;

/// <summary>
/// What the level tests of both editions share: starting a level, the swallow that wins it,
/// counting pooled instances, and the time left that a score needs.
/// </summary>
public abstract class LevelTest : GameTest
{
	/// <summary>
	/// Loads a level and waits until the creature has faded in.
	/// </summary>
	protected static Control Play (string level = "Act 1 1") {
		Load(level);
		Wait(1.2f);
		return Get<Control>("Main Camera");
	}

	/// <summary>
	/// The creature sits on the seat, the monster rises and swallows it.
	/// </summary>
	protected static void Swallow () {
		Touch("Lurch", "Seat");
		Wait(0.5f);
		Touch("Lurch", "Monster");
	}

	protected static int Active (string name) {
		int n = 0;
		foreach (Transform t in Find("GameStuff").transform)
			if (t.name == name && t.gameObject.activeSelf)
				n++;
		return n;
	}

	protected static float Angle () { return Find("Cage").transform.eulerAngles.z; }

	protected static float Previous (float f) { return BitConverter.Int32BitsToSingle(BitConverter.SingleToInt32Bits(f) - 1); }

	/// <summary>
	/// The smallest time left that scores at least the given points.
	/// </summary>
	protected static float TimeFor (float score) {
		float t = score / 1200f;
		while (t * 1000f * 1.2f < score)
			t = BitConverter.Int32BitsToSingle(BitConverter.SingleToInt32Bits(t) + 1);
		while (Previous(t) * 1000f * 1.2f >= score)
			t = Previous(t);
		return t;
	}

	/// <summary>
	/// Wins the level with the given time left and counts the stars the win menu shows.
	/// </summary>
	protected static int StarsFor (float timeLeft) {
		Play().timeLeft = timeLeft;
		Swallow();
		Wait(7f);
		int stars = 0;
		for (int i = 1; i <= 3; i++)
			if (Get<tk2dSprite>("Star" + i).color.a >= 1f)
				stars++;
		return stars;
	}
}
