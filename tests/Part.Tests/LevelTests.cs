/*
 * Runs the shared level checks from LevelTest with taps as the turn input, and adds click-driven
 * checks for the cage turn, the meat burst, score saving and the win, lose and pause menus. Each
 * check starts a level through Play, then acts with clicks, touches and waits on the engine clock.
 * It then reads scene names, pooled copies, prefs and sprite alphas. Win swallows the creature and
 * waits until the win menu is up, so its buttons can be clicked.
 */
using UnityEngine;
using Xunit;

public class LevelTests : LevelTest
{
	// Screen points that show no collider, on the right and left halves.
	protected override void TurnRight () { Click(600f, 100f); }
	static void TapLeft () { Click(40f, 100f); }

	[Fact]
	public void Taps_on_either_half_turn_the_cage_in_eighth_turns () {
		Play();
		TurnRight();
		Assert.True(Find("Cage").audio.isPlaying);
		Wait(3f);
		// One right tap turns the cage an eighth clockwise, so once the turn settles its z angle
		// reads 315, which is minus 45.
		Assert.Equal(315f, Angle(), 0);
		// Two left taps from 315 go back through 0 and on to 45.
		TapLeft();
		TapLeft();
		Wait(3f);
		Assert.Equal(45f, Angle(), 0);
	}

	[Fact]
	public void Meat_bursts_into_chunks_adds_time_and_feeds_the_monster () {
		Play();
		TurnRight();
		Wait(1f);
		// The score text holds the countdown seconds; the meat has to add between 3 and 4 of them.
		float before = float.Parse(Text("Score"));
		Touch("Lurch", "Meat");
		// A bounce that touches it again before it bursts does not burst it twice.
		Part("Lurch", "Meat");
		Touch("Lurch", "Meat");
		Wait(0.4f);
		Assert.False(Find("Meat").activeInHierarchy);
		// Five chunks come out at once; 2.8 s later between 35 and 42 active chunks are pooled.
		Assert.Equal(5, Spawned("MeatChunk").Count);
		Assert.Equal("default", Get<tk2dAnimatedSprite>("MeatSplatAnim").playing);
		Assert.InRange(float.Parse(Text("Score")), before + 3f, before + 4f);
		Assert.True(Get<Monster>("Monster").chewing);
		Wait(2.8f);
		Assert.InRange(Spawned("MeatChunk").Count, 35, 42);
	}

	[Fact]
	public void A_score_below_the_old_one_is_not_saved () {
		// 13 s left scores at most 13 × 1200 = 15600, under the saved 16000, so no highScore key
		// may be written.
		PlayerPrefs.SetFloat("Act 1 1oldScore", 16000f);
		Play().timeLeft = 13f;
		Swallow();
		Wait(6f);
		Assert.False(PlayerPrefs.HasKey("Act 1 1highScore"));
	}

	/// <summary>
	/// Six seconds after the swallow is enough for the win menu to be up and taking clicks.
	/// </summary>
	static void Win () {
		Swallow();
		Wait(6f);
	}

	[Fact]
	public void The_win_menu_buttons_go_on_retry_quit_and_share () {
		Play("Act 1 2");
		Win();
		Click("Facebook");
		Click("Twitter");
		// Each share button opens one URL, and they are kept in click order.
		Assert.Equal(2, Application.openedURLs.Count);
		Assert.Contains("facebook", Application.openedURLs[0]);
		Assert.Contains("twitter", Application.openedURLs[1]);
		Click("WinNext");
		Wait(1f);
		// WinNext loads the following level, and the win menu copy is despawned on the way.
		Assert.Equal("Act 1 3", Scene);
		Assert.Equal(0, Spawned("WinMenu").Count);

		Play("Act 1 2");
		Win();
		Click("WinRetry");
		Wait(1f);
		Assert.Equal("Act 1 2", Scene);

		Play("Act 1 2");
		Win();
		Click("WinQuit");
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}

	[Theory]
	[InlineData(true, "EndScreen")]
	[InlineData(false, "LevSelect")]
	public void Next_after_an_acts_last_level_ends_the_game_once_three_acts_are_done (bool done, string scene) {
		// Act 1 gets a highScore and act 2 an oldScore, so both keys count as done; act 3 gets one
		// only in the done case, and only then does Next lead to EndScreen.
		PlayerPrefs.SetFloat("Act 1 20highScore", 9000f);
		PlayerPrefs.SetFloat("Act 2 20oldScore", 9000f);
		if (done)
			PlayerPrefs.SetFloat("Act 3 20highScore", 9000f);
		Play("Act 1 20");
		Win();
		Click("WinNext");
		Wait(1f);
		Assert.Equal(scene, Scene);
	}

	[Fact]
	public void The_lose_menu_retries_or_quits () {
		Control control = Play();
		// Fail is started straight on Control, with no death, and the lose menu is up 1.5 s later.
		control.StartCoroutine(control.Fail());
		Wait(1.5f);
		Click("LoseRetry");
		Wait(1f);
		Assert.Equal("Act 1 1", Scene);

		control = Play();
		control.StartCoroutine(control.Fail());
		Wait(1.5f);
		Click("LoseQuit");
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void The_pause_button_stops_and_resumes_time_and_sound () {
		Play();
		TurnRight();
		AudioSource ambience = Find("LevelAmbience").audio;
		ambience.Play();
		Click("PauseButton");
		Wait(0.5f);
		// Half a second after the click, time has stopped; the score text then stays frozen while
		// the engine clock runs on.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(ambience.isPlaying);
		Assert.Equal(1f, Get<tk2dSprite>("PlayIcon").color.a);
		string score = Text("Score");
		Wait(1f);
		Assert.Equal(score, Text("Score"));

		Click("PauseButton");
		// Unpausing restores the time scale within the same click, with no wait.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(ambience.isPlaying);
		Assert.Equal(1f, Get<tk2dSprite>("PauseIcon").color.a);

		// Resuming before time stops, a quarter second in, keeps it running.
		Click("PauseButton");
		Wait(0.1f);
		Click("PauseButton");
		Wait(0.5f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void The_pause_menu_retries_or_quits () {
		Play();
		Click("PauseButton");
		Wait(0.5f);
		Click("Retry");
		Wait(1f);
		Assert.Equal("Act 1 1", Scene);
		// Retry from the pause menu must leave the reloaded level running at time scale 1.
		Assert.Equal(1f, Time.timeScale);

		Play();
		Click("PauseButton");
		Wait(0.5f);
		Click("Quit");
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}
}
