using UnityEngine;
using Xunit;

/// <summary>
/// The level select tests whose steps are the same in both editions; each edition runs them on
/// its own LevelSelector and LevelSelectorButton.
/// </summary>
public abstract class LevelSelectTest : GameTest
{
	protected static float Alpha (string name) { return Get<tk2dSprite>(name).color.a; }
	protected static bool Locked (string button) { return Find(button + "Lock").activeSelf; }
	protected static LevelSelector Selector { get { return Get<LevelSelector>("Main Camera"); } }

	/// <summary>
	/// Loads the level select and waits until the buttons have read the prefs and the blocker
	/// has faded, so input is taken.
	/// </summary>
	protected static void Open (float seconds = 1f) {
		Load("LevSelect");
		Wait(seconds);
	}

	/// <summary>
	/// Saved scores just under and at each star limit: the buttons show them, light 0 to 3
	/// stars and add 6 stars to the selector's total.
	/// </summary>
	protected static void ShowSavedScores () {
		PlayerPrefs.SetFloat("Act 1 1oldScore", 6999f);
		PlayerPrefs.SetFloat("Act 1 2oldScore", 7000f);
		PlayerPrefs.SetFloat("Act 1 3oldScore", 11000f);
		PlayerPrefs.SetFloat("Act 1 4oldScore", 15000f);
		Open();
		Assert.Equal("6999", Text("Act1Btn1Score"));
		Assert.Equal("15000", Text("Act1Btn4Score"));
		for (int n = 1; n <= 4; n++)
			for (int s = 1; s <= 3; s++)
				Assert.Equal(s <= n - 1 ? 1f : 0f, Alpha("Act1Btn" + n + "Star" + s));
		Assert.Equal(6, Selector.totalStars);
	}

	[Fact]
	public void A_fresh_high_score_becomes_the_old_score_fades_in_its_stars_and_counts_up () {
		PlayerPrefs.SetFloat("Act 1 2oldScore", 8000f);
		PlayerPrefs.SetFloat("Act 1 2highScore", 16000f);
		Load("LevSelect");
		Wait(0.1f);
		Assert.Equal(16000f, PlayerPrefs.GetFloat("Act 1 2oldScore"));
		Assert.False(PlayerPrefs.HasKey("Act 1 2highScore"));
		Assert.Equal("8000", Text("Act1Btn2Score"));
		Assert.Equal(1f, Alpha("Act1Btn2Star1"));
		Assert.Equal(0f, Alpha("Act1Btn2Star3"));
		Assert.Equal(3, Selector.totalStars);

		Wait(1f);
		Assert.InRange(int.Parse(Text("Act1Btn2Score")), 8001, 15999);
		Wait(5f);
		Assert.Equal(1f, Alpha("Act1Btn2Star2"), 3);
		Assert.Equal(1f, Alpha("Act1Btn2Star3"), 3);
		Assert.Equal("16000", Text("Act1Btn2Score"));

		// Promoted once: the next visit shows the stars at once.
		Load("LevSelect");
		Wait(0.1f);
		Assert.Equal(1f, Alpha("Act1Btn2Star3"));
		Assert.Equal("16000", Text("Act1Btn2Score"));
	}

	[Fact]
	public void A_positive_score_unlocks_its_button_and_the_next_one () {
		PlayerPrefs.SetFloat("Act 1 2oldScore", 500f);
		PlayerPrefs.SetFloat("Act 1 3highScore", 800f);
		PlayerPrefs.SetFloat("Act 1 6oldScore", 0f);
		Open(0.2f);
		Assert.False(Locked("Act1Btn1"));
		for (int n = 2; n <= 4; n++) {
			Assert.False(Locked("Act1Btn" + n));
			Assert.True(Get<LevelSelectorButton>("Act1Btn" + n).unlocked);
		}
		Assert.True(Locked("Act1Btn5"));
		Assert.True(Locked("Act1Btn6"));
		Assert.True(Locked("Act1Btn7"));
		Assert.False(Get<LevelSelectorButton>("Act1Btn5").unlocked);
	}

	[Fact]
	public void Reset_scores_clears_every_saved_score_before_the_buttons_read_them () {
		PlayerPrefs.SetFloat("Act 1 1oldScore", 12000f);
		PlayerPrefs.SetFloat("Act 1 1highScore", 13000f);
		Load("LevSelect");
		Selector.resetScores = true;
		Wait(1f);
		Assert.False(PlayerPrefs.HasKey("Act 1 1oldScore"));
		Assert.Equal("0000", Text("Act1Btn1Score"));
		Assert.Equal(0f, Alpha("Act1Btn1Star1"));
		Assert.True(Locked("Act1Btn2"));
		Assert.Equal(0, Selector.totalStars);
	}
}
