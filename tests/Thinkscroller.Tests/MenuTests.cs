/*
 * Checks the splash, main menu, credits and end screen with keys, pad axes and clicks. The splash
 * check times the fades and confirms that the BGM and pool holder carry over into the main menu.
 * The menu checks read the selection through Selected and drive it with arrows, the d-pad and the
 * left stick. The quit prompt check reads the prefs saved to a temp file. The credits and end
 * screen checks cover fades, opened links, wobbling buttons and the scene each leads to.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
	[Fact]
	public void Splash_fades_out_holds_fades_in_and_hands_over_to_the_main_menu () {
		Load("Splash");
		tk2dSprite blocker = Get<tk2dSprite>("LoadBlocker");
		GameObject bgm = Find("BGM"), pools = Find("GameStuff");
		Wait(0.5f);
		// The blocker is clear by 0.5 s and stays clear until 3.2 s, then it is fading back in 0.1
		// s later.
		Assert.True(blocker.color.a <= 0f);
		Wait(2.7f);
		Assert.Equal("Splash", Scene);
		Assert.True(blocker.color.a <= 0f);
		Wait(0.1f);
		Assert.InRange(blocker.color.a, 0.1f, 0.9f);

		Wait(0.5f);
		Assert.Equal("MainMenu", Scene);
		// Assert.Same shows these are the splash's own objects carried over, not fresh copies.
		Assert.Same(bgm, Find("BGM"));
		Assert.Same(pools, Find("GameStuff"));
		Wait(0.5f);
		Assert.True(bgm.audio.isPlaying);
		Assert.True(Find("Ambience").audio.isPlaying);
	}
}

public class MainMenuTests : GameTest
{
	/// <summary>
	/// Listed in the order the arrows step through them: right from Play goes to Tutorial, then
	/// Credits, and wraps to Quit.
	/// </summary>
	static readonly string[] buttons = { "Quit", "Music", "Play", "Tutorial", "Credits" };

	/// <summary>
	/// The button the selection marker has moved to.
	/// </summary>
	static string Selected () {
		Wait(0.5f);
		Vector3 m = Find("ButtonParticles(Clone)").transform.position;
		// The selection is the button nearest the marker by squared distance; the wait lets the
		// marker ease there first.
		return buttons.OrderBy(b => (Find(b).transform.position - m).sqrMagnitude).First();
	}

	static void Axis (string name, float value) {
		Engine.SetAxis(name, value);
		Engine.Step();
	}

	[Fact]
	public void Arrows_wrap_and_each_pad_or_stick_push_moves_one_step () {
		Load("MainMenu");
		Wait(1f);
		Assert.Equal("Play", Selected());
		Key(KeyCode.RightArrow);
		Key(KeyCode.RightArrow);
		Key(KeyCode.RightArrow);
		Assert.Equal("Quit", Selected());
		Key(KeyCode.LeftArrow);
		Assert.Equal("Credits", Selected());

		// Each push counts once, so the axis must return to 0 before the next push. D-pad then
		// stick move the selection Credits → Tutorial → Play → Music.
		Axis("DPadHor", -1f);
		Assert.Equal("Tutorial", Selected());
		Axis("DPadHor", 0f);
		Axis("DPadHor", -1f);
		Axis("DPadHor", 0f);
		Axis("LAnalogX", -1f);
		Assert.Equal("Music", Selected());
		Axis("LAnalogX", 0f);
	}

	[Theory]
	[InlineData(0, 0, "Tutorial")]
	[InlineData(0, 1, "LevSelect")]
	[InlineData(1, 1, "Tutorial")]
	[InlineData(2, 1, "Credits")]
	public void Pressing_play_tutorial_or_credits_loads_its_scene (int rights, int tut, string scene) {
		PlayerPrefs.SetInt("Tut", tut);
		Load("MainMenu");
		Wait(1f);
		// Zero, one or two rights from Play select Play, Tutorial or Credits.
		for (int i = 0; i < rights; i++)
			Key(KeyCode.RightArrow);
		Button("A");
		Wait(1.5f);
		Assert.Equal(scene, Scene);
	}

	[Fact]
	public void Pressing_music_turns_it_on_and_off () {
		PlayerPrefs.SetInt("GameMusic", 2);
		Load("MainMenu");
		Wait(1f);
		Assert.Equal("Off", Text("MusicText"));
		// Left from Play selects Music.
		Key(KeyCode.LeftArrow);
		Key(KeyCode.Space);
		Wait(1f);
		Assert.Equal("on", Text("MusicText"));
		Assert.True(Find("BGM").audio.isPlaying);
		Key(KeyCode.Space);
		Wait(1f);
		Assert.Equal("off", Text("MusicText"));
		Assert.False(Find("BGM").audio.isPlaying);
		Assert.Equal(2, PlayerPrefs.GetInt("GameMusic"));
	}

	[Fact]
	public void Quit_prompt_switches_between_no_and_yes_and_yes_saves_and_quits () {
		// A fresh temp prefs file lets the check read back what quitting saves.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		PlayerPrefs.Load(file);
		Load("MainMenu");
		Wait(1f);
		// Two lefts from Play reach Quit; the prompt opens with No lit.
		Key(KeyCode.LeftArrow);
		Key(KeyCode.LeftArrow);
		Key(KeyCode.Space);
		Wait(0.1f);
		Assert.True(Find("QuitConfirm").activeSelf);
		Assert.True(Find("NoOn").activeSelf);
		Key(KeyCode.RightArrow);
		Assert.True(Find("YesOn").activeSelf && !Find("NoOn").activeSelf);
		Key(KeyCode.LeftArrow);
		Assert.True(Find("NoOn").activeSelf && !Find("YesOn").activeSelf);
		Key(KeyCode.Space);
		Wait(0.1f);
		Assert.False(Find("QuitConfirm").activeSelf);
		// Closing the prompt leaves Quit selected, so right moves to Music.
		Key(KeyCode.RightArrow);
		Assert.Equal("Music", Selected());

		Key(KeyCode.LeftArrow);
		Key(KeyCode.Space);
		Wait(0.1f);
		Key(KeyCode.RightArrow);
		Key(KeyCode.Space);
		Wait(1f);
		// Yes quits, sets the BGM volume to 0 and saves prefs, which must hold an int line keyed
		// M.
		Assert.True(Engine.quitCalled);
		Assert.Equal(0f, Find("BGM").audio.volume);
		Assert.Contains(File.ReadAllLines(file), l => l.StartsWith("int\tM\t"));
		File.Delete(file);
	}
}

public class CreditsTests : GameTest
{
	[Fact]
	public void Credits_fade_in_open_the_links_and_the_menu_button_wobbles_back_to_the_menu () {
		Load("Credits");
		Wait(0.5f);
		Assert.True(Get<tk2dSprite>("LoadBlocker").color.a <= 0f);
		Click("Website");
		Click("MoreGames");
		Assert.Equal(2, Application.openedURLs.Count);
		// Website opens an http URL and more games a store search, in click order.
		Assert.StartsWith("http", Application.openedURLs[0]);
		Assert.StartsWith("market://search", Application.openedURLs[1]);

		Click("MenuCollider");
		Wait(0.1f);
		// Clicking the collider wobbles the separate MenuButton object, then the main menu loads.
		Assert.NotEqual(1f, Find("MenuButton").transform.localScale.y, 2);
		Wait(1.5f);
		Assert.Equal("MainMenu", Scene);
	}
}

public class EndScreenTests : GameTest
{
	[Fact]
	public void End_screen_runs_the_monster_drops_the_creatures_and_the_landing_leads_to_the_credits () {
		Load("EndScreen");
		Wait(0.5f);
		Assert.True(Get<tk2dSprite>("LoadBlocker").color.a <= 0f);
		// The end screen marks itself played right away.
		Assert.Equal(1, PlayerPrefs.GetInt("EndScreenPlayed"));
		Wait(1.5f);
		Assert.Equal(1f, Find("Text1").renderer.material.color.a, 3);
		Assert.False(Get<Monster>("Monster").isDead);
		Assert.True(Get<Rigidbody>("EndLurch").isKinematic);
		Wait(2f);
		Assert.True(Get<Monster>("Monster").isDead);
		Assert.False(Get<Rigidbody>("EndLurch").isKinematic || Get<Rigidbody>("EndLurchBitch").isKinematic);

		// The two creatures meeting start the hearts and a sound; 1.6 s later the store page opens
		// and the play button wobbles.
		Touch("EndLurch", "EndLurchBitch");
		Engine.Step();
		ParticleSystem hearts = Get<ParticleSystem>("Hearts");
		Assert.True(hearts.isPlaying && hearts.enableEmission);
		Assert.True(Find("EndLurch").audio.isPlaying);
		Wait(1.6f);
		Assert.Single(Application.openedURLs);
		Assert.NotEqual(1f, Find("PlayButton").transform.localScale.x, 2);
		Wait(0.5f);
		Click("PlayButton");
		Wait(1.5f);
		Assert.Equal("Credits", Scene);

		// The rate check opens the store page the first time only.
		Load("EndScreen");
		// Four seconds is enough for the monster to die and drop both creatures before they touch.
		Wait(4f);
		Touch("EndLurch", "EndLurchBitch");
		Wait(1.6f);
		Assert.NotEqual(1f, Find("PlayButton").transform.localScale.x, 2);
		// Still a single URL: the second run opens none.
		Assert.Single(Application.openedURLs);
	}
}
