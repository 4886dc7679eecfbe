/*
 * Runs the shared level checks with the right arrow as the turn, and adds keyboard and pad checks
 * for the cage, meat, blades, bloodsuckers and saving a score. It also covers the win, lose and
 * pause menus. Choose wins the current level and steps right from the preselected next button.
 * Choose(0) is next, 1 wraps to quit and 2 is retry. The waits give menus and fades time to come
 * up before input is sent.
 */
using UnityEngine;
using Xunit;

public class LevelTests : LevelTest
{
	protected override void TurnRight () { Key(KeyCode.RightArrow); }

	[Fact]
	public void Arrows_and_shoulder_buttons_turn_the_cage_in_eighth_turns () {
		Play();
		Key(KeyCode.RightArrow);
		Assert.True(Find("Cage").audio.isPlaying);
		Wait(3f);
		// One right press leaves the cage at 315, minus an eighth.
		Assert.Equal(315f, Angle(), 0);
		Button("L1");
		Button("L1");
		Wait(3f);
		// Two L1 presses turn it back through 0 to 45.
		Assert.Equal(45f, Angle(), 0);
		Button("R1");
		Wait(3f);
		// After R1, DeltaAngle is used because the rest angle may read as 0 or 360.
		Assert.Equal(0f, Mathf.DeltaAngle(0f, Angle()), 0);
	}

	[Fact]
	public void Meat_bursts_into_chunks_adds_time_and_feeds_the_monster () {
		Play();
		Key(KeyCode.RightArrow);
		Wait(1f);
		float before = float.Parse(Text("Score"));
		Touch("Lurch", "Meat");
		// A bounce that touches it again before it bursts does not burst it twice.
		Part("Lurch", "Meat");
		Touch("Lurch", "Meat");
		Wait(0.4f);
		Assert.False(Find("Meat").activeInHierarchy);
		Assert.Equal(5, Spawned("MeatChunk").Count);
		Assert.True(Get<tk2dSpriteAnimator>("MeatSplatAnim").playing);
		Assert.InRange(float.Parse(Text("Score")), before + 3f, before + 4f);

		Wait(1.3f);
		// About 1.7 s after the meat, the monster's first leg targets a speed of −100.
		Assert.Equal(-100f, Get<GrunzelLegSegment>("MonsterLeg1")._speedTarget);
		Wait(1.5f);
		Assert.InRange(Spawned("MeatChunk").Count, 35, 42);
	}

	[Fact]
	public void A_blade_kills_the_creature_and_the_lose_menu_follows () {
		Play();
		Key(KeyCode.RightArrow);
		Touch("Lurch", "Blade");
		Wait(0.3f);
		Assert.False(Find("Lurch").activeInHierarchy);
		// The creature is gone within 0.3 s, but the lose menu comes only about a second later.
		Assert.Equal(0, Spawned("LoseMenu").Count);
		Wait(1f);
		Assert.Equal(1, Spawned("LoseMenu").Count);
		// The lose text is one of three phrases.
		Assert.Contains(Text("LoseText"), new[] { "Try again!", "Keep trying!", "You lose!" });
	}

	[Fact]
	public void A_bloodsucker_sucks_the_creature_in_and_the_lose_menu_follows () {
		Play();
		Key(KeyCode.RightArrow);
		Touch("Lurch", "Bloodsucker");
		Wait(0.7f);
		Assert.False(Find("Lurch").activeInHierarchy);
		Wait(2f);
		Assert.Equal(1, Spawned("LoseMenu").Count);
	}

	[Fact]
	public void A_lower_score_does_not_replace_a_saved_one () {
		// A saved oldScore of 16000 stops the 13 s win from writing a highScore.
		PlayerPrefs.SetFloat("Act 1 1oldScore", 16000f);
		Control control = Play();
		control.timeLeft = 13f;
		Swallow();
		Wait(6f);
		Assert.False(PlayerPrefs.HasKey("Act 1 1highScore"));

		// Host.Setup resets the world, so the second case runs fresh inside the same check.
		Host.Setup();
		// A pending highScore of 16000 must be kept, not lowered by the 13 s win.
		PlayerPrefs.SetFloat("Act 1 1highScore", 16000f);
		control = Play();
		control.timeLeft = 13f;
		Swallow();
		Wait(6f);
		Assert.Equal(16000f, PlayerPrefs.GetFloat("Act 1 1highScore"));
	}

	/// <summary>
	/// Wins the level, then steps to a button of the win menu (quit, retry, next from the left;
	/// next is chosen at first) and presses it.
	/// </summary>
	static void Choose (int steps) {
		Swallow();
		Wait(6f);
		for (int i = 0; i < steps; i++)
			Key(KeyCode.RightArrow);
		Key(KeyCode.Space);
		Wait(1f);
	}

	[Fact]
	public void The_win_menu_goes_to_the_next_level_retries_or_quits () {
		Play("Act 1 2");
		Choose(0);
		Assert.Equal("Act 1 3", Scene);
		Assert.Equal(0, Spawned("WinMenu").Count);

		Play("Act 1 2");
		// Two steps right from next wrap past quit to retry.
		Choose(2);
		Assert.Equal("Act 1 2", Scene);

		Play("Act 1 2");
		Choose(1);
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void The_pad_moves_the_win_menu_one_step_per_push () {
		Play();
		Swallow();
		Wait(6f);
		// Holding the pad right for half a second still moves one step only, from next to quit.
		Engine.SetAxis("DPadHor", 1f);
		Wait(0.5f);
		Engine.SetAxis("DPadHor", 0f);
		Engine.Step();
		Button("A");
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}

	[Theory]
	[InlineData(true, "EndScreen")]
	[InlineData(false, "LevSelect")]
	public void Next_after_an_acts_last_level_ends_the_game_once_three_acts_are_done (bool done, string scene) {
		// Here act 1 has the oldScore and act 2 the highScore, the reverse of the tap edition, so
		// either key marks an act as done.
		PlayerPrefs.SetFloat("Act 1 20oldScore", 9000f);
		PlayerPrefs.SetFloat("Act 2 20highScore", 9000f);
		if (done)
			PlayerPrefs.SetFloat("Act 3 20oldScore", 9000f);
		Play("Act 1 20");
		Choose(0);
		Assert.Equal(scene, Scene);
	}

	[Fact]
	public void The_lose_menu_retries_or_quits () {
		Control control = Play();
		control.StartCoroutine(control.Fail());
		Wait(1.5f);
		// Space takes the lose menu's preselected retry; left then Space picks quit.
		Key(KeyCode.Space);
		Wait(1f);
		Assert.Equal("Act 1 1", Scene);

		control = Play();
		control.StartCoroutine(control.Fail());
		Wait(1.5f);
		Key(KeyCode.LeftArrow);
		Key(KeyCode.Space);
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void Pause_stops_time_and_sound_and_resumes_them () {
		Play();
		Key(KeyCode.RightArrow);
		AudioSource ambience = Find("LevelAmbience").audio;
		ambience.Play();
		Key(KeyCode.Escape);
		Wait(0.5f);
		Assert.Equal(0f, Time.timeScale);
		// The pause menu slides in to about x = 3.
		Assert.InRange(Find("PauseMenu").transform.position.x, 2.9f, 3.1f);
		Assert.False(ambience.isPlaying);
		string score = Text("Score");
		Wait(1f);
		Assert.Equal(score, Text("Score"));

		Key(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(ambience.isPlaying);
		Wait(0.5f);
		// The countdown runs again once unpaused.
		Assert.NotEqual(score, Text("Score"));

		// Unpausing before time stops, a quarter second in, keeps it running.
		Key(KeyCode.Escape);
		Wait(0.1f);
		Key(KeyCode.Escape);
		Wait(0.5f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void The_pause_menu_retries_or_quits () {
		Play();
		Key(KeyCode.Escape);
		Wait(0.5f);
		// Right then Space picks retry from the pause menu.
		Key(KeyCode.RightArrow);
		Key(KeyCode.Space);
		Wait(1f);
		Assert.Equal("Act 1 1", Scene);
		Assert.Equal(1f, Time.timeScale);

		Play();
		// The start button also opens the pause menu, and left then A picks quit.
		Button("start");
		Wait(0.5f);
		Key(KeyCode.LeftArrow);
		Button("A");
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}
}
