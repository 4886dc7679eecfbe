/*
 * Runs the shared level-select checks with keys and pad buttons as input. It adds the score total,
 * confirming a button, grid moves with wrap, switching worlds and backing out. AssertHighlightOn
 * waits a second for the particle highlight to ease onto a button, so a move must come before the
 * call that checks it.
 */
using UnityEngine;
using Xunit;

public class LevelSelectTests : LevelSelectTest
{
	/// <summary>
	/// Where the highlight particles have eased to.
	/// </summary>
	static void AssertHighlightOn (string button) {
		Wait(1f);
		Vector3 p = Find("ButtonParticles(Clone)").transform.position, b = Find(button).transform.position;
		Assert.Equal(b.x, p.x, 0.01f);
		Assert.Equal(b.y, p.y, 0.01f);
	}

	[Fact]
	public void Buttons_show_saved_scores_light_stars_at_the_limits_and_add_to_the_totals () {
		ShowSavedScores();
		// The four saved scores 6999 + 7000 + 11000 + 15000 add up to 39999.
		Assert.Equal(39999f, Selector.totalScore);
	}

	[Fact]
	public void Confirm_on_an_unlocked_button_wobbles_it_and_loads_its_level_a_locked_one_does_nothing () {
		Open();
		// With no scores saved, button 2 is locked, so Space on it leaves the level select in
		// place.
		Key(KeyCode.RightArrow);
		Key(KeyCode.Space);
		Wait(2f);
		Assert.Equal("LevSelect", Scene);

		Key(KeyCode.LeftArrow);
		Button("A");
		Wait(0.1f);
		// A must wobble the button's y scale before its level loads.
		Assert.NotEqual(1f, Find("Act1Btn1").transform.localScale.y);
		Wait(1f);
		Assert.Equal("Act 1 1", Scene);
	}

	[Fact]
	public void Arrows_move_over_the_grid_and_wrap_at_its_edges () {
		// A score on level 19 unlocks 19 and the next one, so level 20 can be chosen at the end.
		PlayerPrefs.SetFloat("Act 1 19oldScore", 100f);
		Open();
		// Left from button 1 wraps to button 20, and right wraps back to 1.
		Key(KeyCode.LeftArrow);
		AssertHighlightOn("Act1Btn20");
		Key(KeyCode.RightArrow);
		AssertHighlightOn("Act1Btn1");
		Key(KeyCode.RightArrow);
		Key(KeyCode.RightArrow);
		// Rows are five wide: from button 3, up wraps to 18 (3 − 5 + 20), down wraps back to 3,
		// and down again goes to 8.
		Key(KeyCode.UpArrow);
		AssertHighlightOn("Act1Btn18");
		Key(KeyCode.DownArrow);
		AssertHighlightOn("Act1Btn3");
		Key(KeyCode.DownArrow);
		AssertHighlightOn("Act1Btn8");

		// 7, then left to 0 and round to 19: the chosen level is the 20th.
		for (int i = 0; i < 8; i++)
			Key(KeyCode.LeftArrow);
		Key(KeyCode.Space);
		Wait(1.5f);
		Assert.Equal("Act 1 20", Scene);
	}

	[Fact]
	public void Switching_worlds_raises_the_web_slides_tints_and_selects_the_first_button () {
		Open();
		Transform web1 = Find("Web1").transform, web2 = Find("Web2").transform;
		Assert.Equal(2.07f, web1.position.y, 2);
		Key(KeyCode.RightArrow);
		Key(KeyCode.D);
		Wait(1f);
		// D switches to world 2: the first web rises to 4.2, the second drops to 2.07, Worlds
		// slides to −1.97 and the filter tints to alpha 66/255.
		Assert.Equal(4.2f, web1.position.y, 0.05f);
		Wait(2f);
		Assert.Equal(2.07f, web2.position.y, 0.05f);
		Assert.Equal(-1.97f, Find("Worlds").transform.position.x, 0.05f);
		Assert.Equal(66f / 255f, Get<tk2dSprite>("ColorFilter").color.a, 3);
		AssertHighlightOn("Act2Btn1");

		// L1 goes back to world 1, slides Worlds to 3.35, clears the tint and highlights that
		// world's first button.
		Button("L1");
		Wait(3f);
		Assert.Equal(3.35f, Find("Worlds").transform.position.x, 0.05f);
		Assert.Equal(0f, Get<tk2dSprite>("ColorFilter").color.a, 3);
		AssertHighlightOn("Act1Btn1");
		Key(KeyCode.Space);
		Wait(1.5f);
		Assert.Equal("Act 1 1", Scene);
	}

	[Fact]
	public void Back_fades_out_to_the_main_menu () {
		Open();
		Button("B");
		Wait(0.1f);
		// B starts the blocker fading in, and the main menu loads within 0.4 s.
		Assert.InRange(Alpha("LoadBlocker"), 0.3f, 0.99f);
		Wait(0.3f);
		Assert.Equal("MainMenu", Scene);
	}

}
