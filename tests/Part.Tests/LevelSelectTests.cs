/*
 * Drives the level-select screen through the base class's Open, Click and Wait helpers, checking
 * stored star totals, which buttons load a level, the arrows that slide between worlds and the
 * menu button.
 */
using UnityEngine;
using Xunit;

public class LevelSelectTests : LevelSelectTest
{
	[Fact]
	public void Buttons_show_saved_scores_light_stars_at_the_limits_and_store_the_first_total () {
		ShowSavedScores();
		Assert.Equal(6, PlayerPrefs.GetInt("TotalStars"));

		// Only the first time: a later visit with more stars leaves it.
		PlayerPrefs.SetFloat("Act 1 5oldScore", 15000f);
		Open();
		Assert.Equal(9, Selector.totalStars);
		Assert.Equal(6, PlayerPrefs.GetInt("TotalStars"));
	}

	[Fact]
	public void A_click_on_an_unlocked_button_wobbles_it_and_loads_its_level_a_locked_one_does_nothing () {
		Open();
		// Act1Btn2 is the locked case here, so two seconds after the click the scene is still
		// LevSelect.
		Click("Act1Btn2");
		Wait(2f);
		Assert.Equal("LevSelect", Scene);

		Click("Act1Btn1");
		Wait(0.1f);
		// At 0.1 s the wobble has changed the button's y scale; the level loads only after it, by
		// 1.1 s.
		Assert.NotEqual(1f, Find("Act1Btn1").transform.localScale.y);
		Wait(1f);
		Assert.Equal("Act 1 1", Scene);
	}

	[Fact]
	public void Clicks_on_the_arrows_wobble_them_and_switch_worlds () {
		PlayerPrefs.SetFloat("Act 1 20oldScore", 100f);
		Open();
		Transform web1 = Find("Web1").transform, web2 = Find("Web2").transform;
		Assert.Equal(2.78f, web1.position.y, 2);
		Click("RightArrowCollider");
		Wait(0.1f);
		Assert.NotEqual(1f, Get<tk2dSprite>("RightArrow").scale.y);
		Wait(0.9f);
		// Web1 rises from 2.78 to about 4.2 within the first second; three seconds later Web2
		// stands where Web1 began and the row and filter show world 2.
		Assert.Equal(4.2f, web1.position.y, 0.05f);
		Wait(3f);
		Assert.Equal(2.78f, web2.position.y, 0.05f);
		Assert.Equal(0.149f, Find("Worlds").transform.position.x, 0.05f);
		Assert.Equal(66f / 255f, Get<tk2dSprite>("ColorFilter").color.a, 3);
		Assert.Equal(0f, Find("Act 2").transform.position.x, 0.05f);

		Click("LeftArrowCollider");
		Wait(0.1f);
		Assert.NotEqual(1f, Get<tk2dSprite>("LeftArrow").scale.y);
		Wait(4f);
		Assert.Equal(3.48f, Find("Worlds").transform.position.x, 0.05f);
		Assert.Equal(0f, Get<tk2dSprite>("ColorFilter").color.a, 3);

		// On world 2, a tap at its first button chooses that button, not one of world 1.
		Click("RightArrowCollider");
		Wait(4f);
		Click("Act2Btn1");
		Wait(1.5f);
		Assert.Equal("Act 2 1", Scene);
	}

	[Fact]
	public void The_menu_button_loads_the_main_menu () {
		Open();
		Click("MenuButton");
		Wait(1f);
		Assert.Equal("MainMenu", Scene);
	}

}
