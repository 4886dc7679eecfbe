using System;
using UnityEngine;
using Xunit;

/// <summary>
/// What the level tests of both editions share: starting a level, the swallow that wins it,
/// counting pooled instances, the time left that a score needs, and the tests whose steps are
/// the same in both editions but for the turn. Each edition runs them on its own Control.
/// </summary>
public abstract class LevelTest : GameTest
{
	/// <summary>
	/// The edition's input for one eighth turn to the right.
	/// </summary>
	protected abstract void TurnRight ();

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

	[Fact]
	public void First_turn_releases_the_creature_and_starts_the_countdown () {
		Load("Act 1 1");
		TurnRight();
		Wait(1.2f);
		Assert.Equal(0f, Angle(), 1);
		Assert.True(Find("Lurch").rigidbody.isKinematic);
		Assert.Equal("15.0", Text("Score"));

		TurnRight();
		Assert.False(Find("Lurch").rigidbody.isKinematic);
		Wait(1f);
		Assert.Matches(@"^1[34]\.\d$", Text("Score"));
	}

	[Fact]
	public void The_countdown_running_out_kills_the_creature () {
		Play();
		TurnRight();
		Wait(15.5f);
		Assert.Equal("00.0", Text("Score"));
		Assert.False(Find("Lurch").activeInHierarchy);
		Assert.Equal(1, Spawned("LoseMenu").Count);
	}

	[Fact]
	public void The_monster_swallowing_the_creature_wins_the_round () {
		Play();
		Transform cage = Find("Cage").transform, clouds = Find("Clouds").transform, grass = Find("MonsterGrass").transform;
		float cageY = cage.position.y, cloudsY = clouds.position.y, grassY = grass.position.y;
		TurnRight();
		Swallow();
		Assert.True(cage.position.y < cageY - 0.2f);
		Wait(8f);
		// Cage, clouds and grass go back up once the monster has eaten.
		Assert.Equal(cageY, cage.position.y, 0.1f);
		Assert.Equal(cloudsY, clouds.position.y, 0.1f);
		Assert.Equal(grassY, grass.position.y, 0.1f);
		Assert.Equal(1, Spawned("WinMenu").Count);
		float score = float.Parse(Text("WinScore"));
		Assert.Matches(@"^\d{5}$", Text("WinScore"));
		// The countdown runs on while the monster chews, 4 s in all.
		Assert.InRange(score, 10.9f * 1200f, 11.1f * 1200f);
		Assert.Equal(score, PlayerPrefs.GetFloat("Act 1 1highScore"), 0);
		Assert.True(Get<tk2dSprite>("Star2").color.a >= 1f);
		Assert.Equal(0f, Get<tk2dSprite>("Star3").color.a);
	}

	[Theory]
	[InlineData(7000f, 1)]
	[InlineData(11000f, 2)]
	[InlineData(15000f, 3)]
	public void Each_star_needs_its_score (float threshold, int stars) {
		float t = TimeFor(threshold);
		Assert.Equal(stars, StarsFor(t));
		Host.Setup();
		Assert.Equal(stars - 1, StarsFor(Previous(t)));
	}

	[Fact]
	public void After_the_round_a_second_outcome_does_nothing () {
		Control control = Play();
		control.StartCoroutine(control.Fail());
		control.StartCoroutine(control.Fail());
		control.StartCoroutine(control.Win());
		Wait(2f);
		Assert.Equal(1, Spawned("LoseMenu").Count);
		Assert.Equal(0, Spawned("WinMenu").Count);

		Host.Setup();
		control = Play();
		Swallow();
		Wait(4f);
		control.StartCoroutine(control.Fail());
		Wait(3f);
		Assert.Equal(1, Spawned("WinMenu").Count);
		Assert.Equal(0, Spawned("LoseMenu").Count);
	}
}
