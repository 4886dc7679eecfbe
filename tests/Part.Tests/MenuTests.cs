/*
 * Checks the click-driven main menu: which scene each button loads given the Tut pref. It also
 * checks how the music button switches the BGM and its label while the two bodies get pushed.
 * Last, it checks that more games opens a store search without leaving the menu.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	[Theory]
	[InlineData("Play", 0, "Tutorial")]
	[InlineData("Play", 1, "LevSelect")]
	[InlineData("Tutorial", 1, "Tutorial")]
	[InlineData("Credits", 1, "Credits")]
	public void Clicking_play_tutorial_or_credits_loads_its_scene (string button, int tut, string scene) {
		// Tut 0 sends Play to the tutorial, Tut 1 to the level select.
		PlayerPrefs.SetInt("Tut", tut);
		Load("MainMenu");
		Wait(0.5f);
		Click(button);
		Wait(1.5f);
		Assert.Equal(scene, Scene);
	}

	[Fact]
	public void Clicks_push_the_bodies_switch_the_music_and_open_more_games () {
		// With GameMusic at 2 the label starts as Off; switching on and then off leaves the pref
		// at 2 again.
		PlayerPrefs.SetInt("GameMusic", 2);
		Load("MainMenu");
		Wait(0.5f);
		Assert.Equal("Off", Text("MusicText"));
		Click("Music");
		// Every click pushes the bodies away from it: the music button is below and between them.
		Vector3 v1 = Get<Rigidbody>("Body1").velocity, v2 = Get<Rigidbody>("Body2").velocity;
		Assert.True(v1.x < 0f && v2.x > 0f && v1.y > 0f && v2.y > 0f);
		Wait(1f);
		Assert.Equal("on", Text("MusicText"));
		Assert.True(Find("BGM").audio.isPlaying);
		Click("Music");
		Wait(1f);
		Assert.Equal("off", Text("MusicText"));
		Assert.False(Find("BGM").audio.isPlaying);
		Assert.Equal(2, PlayerPrefs.GetInt("GameMusic"));

		Click("MoreGames");
		Assert.Single(Application.openedURLs);
		Assert.StartsWith("market://search", Application.openedURLs[0]);
		Assert.Equal("MainMenu", Scene);
	}
}
