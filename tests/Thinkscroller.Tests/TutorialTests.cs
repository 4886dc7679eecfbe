/*
 * Each test loads the tutorial, transition or another scene, presses keys or controller buttons,
 * advances time, and reads scroll positions, cage angles, text, preferences and time scale.
 * TutorialTests reach a page through Reach, which ends each earlier page with EndPage and then
 * checks that the page scroll rests at that page's entry in PagePos. TransitionTests check the
 * colour filter and the two panel buttons. ControllerDisconnectTests check the pause notice shown
 * while no joystick is connected, across scene loads.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	// Where the page scroll rests for each page (0 is the title page).
	static readonly float[] PagePos = { -12.7f, -1.5f, 8.6f, 18.58f, 28.1f, 36f, 46.2f, 56.6f, 67.1f };

	static float Scroll { get { return Find("Pages").transform.position.y; } }
	static float Angle (int page) { return Find("Page" + page + "Cage").transform.eulerAngles.z; }

	/// <summary>
	/// Ends page n as a player would: its creature meets the blade at the exit, or on page 4 the
	/// bloodsucker.
	/// </summary>
	static void EndPage (int n) {
		if (n == 4)
			Touch("TutLurch4", "TutBloodsucker");
		else
			Touch("TutLurch" + n, "TutBlade" + n);
	}

	static void Reach (int page) {
		Load("Tutorial");
		Wait(0.5f);
		Key(KeyCode.Space);
		Wait(1.5f);
		for (int n = 1; n < page; n++) {
			EndPage(n);
			Wait(2.5f);
		}
		Wait(3f);
		// Precision 0 compares after rounding to whole units, so 18.58 matches any scroll that
		// rounds to 19.
		Assert.Equal(PagePos[page], Scroll, 0);
	}

	[Fact]
	public void A_on_the_title_page_moves_to_page_one_whose_countdown_loops_from_15 () {
		Load("Tutorial");
		Wait(0.5f);
		Button("A");
		Wait(0.3f);
		// A second press before the page turns is not counted.
		Key(KeyCode.Space);
		Wait(0.58f);
		Assert.Equal(PagePos[0], Scroll, 3);
		Assert.Equal("15.0", Text("TutTime"));
		Wait(0.6f);
		Assert.Equal("14.5", Text("TutTime"));
		Wait(5f);
		Assert.Equal(PagePos[1], Scroll, 1);
		Assert.Equal("09.5", Text("TutTime"));
		Wait(10f);
		// From 09.5, ten more seconds would reach -0.5; the countdown loops from 15, so it reads
		// 14.5.
		Assert.Equal("14.5", Text("TutTime"));
	}

	[Fact]
	public void Arrows_and_shoulder_buttons_turn_the_page_cage_in_eighth_turns () {
		Reach(1);
		Key(KeyCode.RightArrow);
		Wait(3f);
		// One right arrow turns the cage an eighth turn clockwise, to 315 degrees; two L1 presses
		// then add 90, giving 405, which reads as 45.
		Assert.Equal(315f, Angle(1), 0);
		Button("L1");
		Wait(0.1f);
		Button("L1");
		Wait(3f);
		Assert.Equal(45f, Angle(1), 0);
		Button("R1");
		Wait(3f);
		Assert.InRange(Angle(1), 0f, 0.5f);
		Assert.Equal(0f, Angle(2));
	}

	[Fact]
	public void A_blade_death_or_a_bloodsucker_meal_turns_the_page_a_second_later () {
		// The creature takes about 0.2 s to die; the page turns 1 s later.
		Reach(3);
		EndPage(3);
		// At 1.1 s the creature is gone but the page has not moved yet; by 1.4 s it has moved more
		// than 0.1.
		Wait(1.1f);
		Assert.False(Find("TutLurch3").activeSelf);
		Assert.Equal(PagePos[3], Scroll, 1);
		Wait(0.3f);
		Assert.True(Scroll > PagePos[3] + 0.1f);

		// The meal ends with the splat after the suck-in sound (1 s); the page turns 1 s later.
		Wait(3f);
		EndPage(4);
		Wait(2f);
		Assert.Equal(PagePos[4], Scroll, 1);
		Wait(0.3f);
		Assert.True(Scroll > PagePos[4] + 0.1f);
		Wait(3f);
		Assert.Equal(PagePos[5], Scroll, 0);
	}

	[Fact]
	public void Meat_puts_14_5_on_the_time_text () {
		Reach(2);
		Touch("TutLurch2", "TutMeat");
		Wait(0.5f);
		Assert.Equal("14.5", Text("TutMeatTime"));
		Assert.False(Find("TutMeat").activeSelf);
	}

	[Fact]
	public void The_last_page_tilts_its_cage_ignores_the_arrows_and_Space_loads_the_level_select () {
		Reach(8);
		Assert.Equal(315f, Angle(8), 0);
		Key(KeyCode.RightArrow);
		Button("L1");
		Wait(2f);
		// The arrow and L1 leave the last page's cage at 315 degrees, and leaving by Space does
		// not store Tut.
		Assert.Equal(315f, Angle(8), 0);
		Key(KeyCode.Space);
		Wait(1f);
		Assert.Equal("LevSelect", Scene);
		Assert.Equal(0, PlayerPrefs.GetInt("Tut"));
	}

	[Fact]
	public void The_swallow_ends_the_last_page_two_seconds_later_storing_Tut_and_sliding_play_in () {
		Reach(8);
		Touch("TutLurch8", "Monster");
		// Tut changes to 1 between 1.9 s and 2.1 s after the swallow; the play button is at x 3 at
		// 6 s and slides in to about -0.05 by 9 s.
		Wait(1.9f);
		Assert.Equal(0, PlayerPrefs.GetInt("Tut"));
		Wait(0.2f);
		Assert.Equal(1, PlayerPrefs.GetInt("Tut"));
		Wait(3.8f);
		Assert.Equal(3f, Find("TutPlay").transform.localPosition.x, 3);
		Wait(3f);
		Assert.Equal(-0.05f, Find("TutPlay").transform.localPosition.x, 2);
		Assert.Equal(-1.88f, Find("TutPlayText").transform.localPosition.x, 2);
	}

	[Fact]
	public void Escape_or_B_loads_the_main_menu_at_any_time () {
		Reach(2);
		Key(KeyCode.Escape);
		Wait(1f);
		Assert.Equal("MainMenu", Scene);

		Load("Tutorial");
		Wait(0.2f);
		Button("B");
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}
}

public class TransitionTests : GameTest
{
	[Fact]
	public void The_colour_filter_eases_to_its_acts_tint () {
		Load("Transition");
		tk2dSprite filter = Get<tk2dSprite>("ColorFilter");
		Wait(1f);
		Assert.Equal(new Color(0f, 0f, 0f, 0f), filter.color);
		Wait(1f);
		Assert.InRange(filter.color.a, 0.05f, 0.2f);
		Wait(20f);
		// By 22 s the filter matches this act's tint exactly; at 1 s it is still transparent
		// black.
		Assert.True(filter.color == new Color32(81, 23, 80, 66));
	}

	[Fact]
	public void Space_plays_the_bounce_and_loads_the_next_level () {
		Load("Transition");
		Wait(0.3f);
		Key(KeyCode.Space);
		// The bounce sound starts in the same frame as the key press.
		Assert.True(Find("Main Camera").audio.isPlaying);
		Wait(0.3f);
		Assert.NotEqual(Vector3.one, Find("BeginPanel").transform.localScale);
		Wait(1f);
		Assert.Equal("Act 2 1", Scene);
	}

	[Fact]
	public void B_bounces_the_menu_panel_and_loads_the_main_menu () {
		Load("Transition");
		Wait(0.3f);
		Button("B");
		Wait(0.3f);
		Assert.NotEqual(Vector3.one, Find("MenuPanel").transform.localScale);
		// B bounces only the menu panel; the begin panel stays at scale one.
		Assert.Equal(Vector3.one, Find("BeginPanel").transform.localScale);
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}
}

public class ControllerDisconnectTests : GameTest
{
	static GameObject Notice { get { return Engine.Find("ControllerNotice(Clone)"); } }

	/// <summary>
	/// The splash runs a frame so the watcher starts and keeps itself, then the scene loads.
	/// </summary>
	static void Start (string scene) {
		Load("Splash");
		Engine.Step();
		Application.LoadLevel(scene);
	}

	[Fact]
	public void From_five_seconds_on_a_level_pauses_through_Control_while_no_joystick_is_connected () {
		Start("Act 1 1");
		Engine.ConnectJoysticks(0);
		// No notice appears before five seconds, even with no joystick connected; by 5.3 s the
		// level is paused, the time scale is 0 and the pause icon is enlarged to 1.38.
		Wait(4.8f);
		Assert.Null(Notice);
		Assert.Equal(1f, Time.timeScale);
		Wait(0.5f);
		Assert.True(Notice.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1.38f, Find("PauseIcon").transform.localScale.x);

		Engine.ConnectJoysticks(1);
		Wait(1f);
		Assert.False(Notice.activeInHierarchy);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Elsewhere_it_stops_time_and_it_keeps_watching_across_scene_loads () {
		Start("MainMenu");
		// Outside a level, the notice and the stopped time follow the joystick count within one
		// step.
		Wait(5.1f);
		Engine.ConnectJoysticks(0);
		Engine.Step();
		Assert.True(Notice.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		Engine.ConnectJoysticks(1);
		Engine.Step();
		Assert.False(Notice.activeInHierarchy);
		Assert.Equal(1f, Time.timeScale);

		// After Credits loads, the watcher still reacts, so it survives the scene load.
		Application.LoadLevel("Credits");
		Engine.ConnectJoysticks(0);
		Engine.Step();
		Assert.True(Notice.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
	}
}
