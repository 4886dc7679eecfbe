/*
 * Each test sets stored preferences, loads the Splash scene, advances simulated time with Wait or
 * Engine.Step, and then checks the music source, the stored values and the saved reward moments.
 * MusicTests follow the stored track index from the splash into the main menu. DailyRewardTests
 * check the reward time kept under prevDateTime.
 */
using System;
using UnityEngine;
using Xunit;

public class MusicTests : GameTest
{
	[Fact]
	public void Splash_starts_the_stored_track_fades_it_in_and_moves_to_the_next () {
		// A stored 3 plays bg4, and the stored index is already 4 once the splash has loaded.
		PlayerPrefs.SetInt("M", 3);
		Load("Splash");
		AudioSource music = Find("BGM").audio;
		Assert.Equal("bg4", music.clip.name);
		Assert.Equal(4, PlayerPrefs.GetInt("M"));
		Assert.Equal(0.2f, music.volume, 3);

		// The splash hands the music its FadeIn as it loads the main menu.
		Wait(5f);
		Assert.Equal("MainMenu", Scene);
		Assert.True(music.isPlaying);
		Assert.InRange(music.volume, 0.75f, 0.761f);

		// After 30 s the next track, bg5, is playing, but the stored index stays 4, so this change
		// of track does not store the index.
		Wait(30f);
		Assert.Equal("bg5", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.Equal(4, PlayerPrefs.GetInt("M"));

		Get<BGM>("BGM").TurnOff();
		Wait(0.5f);
		Assert.False(music.isPlaying);
		// TurnOff stores 2 under GameMusic; in the next test, TurnOn stores 1.
		Assert.Equal(2, PlayerPrefs.GetInt("GameMusic"));
	}

	[Fact]
	public void TurnOn_stores_the_choice_and_plays_the_music_again () {
		Load("Splash");
		BGM bgm = Get<BGM>("BGM");
		bgm.TurnOff();
		Wait(0.5f);
		bgm.TurnOn();
		Wait(0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("GameMusic"));
		Assert.True(Find("BGM").audio.isPlaying);
	}

	[Fact]
	public void With_the_music_off_FadeIn_brings_in_only_the_ambience () {
		PlayerPrefs.SetInt("GameMusic", 2);
		Load("Splash");
		Wait(5f);
		Assert.Equal("MainMenu", Scene);
		Assert.False(Find("BGM").audio.isPlaying);
		AudioSource ambience = Find("Ambience").audio;
		Assert.True(ambience.isPlaying);
		Assert.InRange(ambience.volume, 0.35f, 0.361f);
	}

	[Fact]
	public void After_the_eighth_track_the_first_comes_next () {
		// The index wraps: a stored 7 plays bg8 and stores 0.
		PlayerPrefs.SetInt("M", 7);
		Load("Splash");
		Assert.Equal("bg8", Find("BGM").audio.clip.name);
		Assert.Equal(0, PlayerPrefs.GetInt("M"));
	}
}

public class DailyRewardTests : GameTest
{
	[Fact]
	public void First_run_stores_the_time_and_saves_no_moment () {
		Load("Splash");
		Engine.Step();
		Assert.True(PlayerPrefs.HasKey("prevDateTime"));
		Assert.Empty(Kiip.moments);
	}

	[Theory]
	[InlineData(25, true)]
	[InlineData(23, false)]
	public void A_day_after_the_stored_time_saves_the_moment_and_the_new_time (int hoursAgo, bool rewarded) {
		// The stored time is a DateTime.ToBinary value; 25 hours ago is past the one-day mark and
		// 23 hours ago is not.
		string stored = DateTime.Now.AddHours(-hoursAgo).ToBinary().ToString();
		PlayerPrefs.SetString("prevDateTime", stored);
		Load("Splash");
		Engine.Step();
		Assert.Equal(rewarded, Kiip.moments.Contains("One a Day"));
		Assert.Equal(rewarded, PlayerPrefs.GetString("prevDateTime") != stored);
	}
}
