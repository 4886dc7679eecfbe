/*
 * Sets up one level button on the select screen. A frame after start it reads the level number
 * from its label and lights stars for the saved score. If a new high score was stored, it makes
 * that the saved score, fades in the new stars and counts the shown score up to it. Any positive
 * score unlocks this button and the next one, and the button adds its star count to the selector's
 * total.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectorButton : MonoBehaviour {

	public TextMesh scoreText, levelNum;
	public int lNum;
	public GameObject x;
	public tk2dSprite star1, star2, star3;
	public bool unlock, unlocked, dontUnlock;
	public LevelSelectorButton nextLevel;
	public LevelSelector levSelector;

	string lName;
	float oldScore, highScore;
	float target, curScore;
	public string world = "Meaty Meadows";
	int newStars;

	/// <summary>
	/// Score needed for three, two and one star; for example, 12000 earns two.
	/// </summary>
	int star3Limit = 15000, star2Limit = 11000, star1Limit = 7000;

	IEnumerator Start () {
		yield return null;
		if(!dontUnlock) {
			lNum = int.Parse(levelNum.text);
			lName = world + " " + lNum.ToString();

			oldScore = PlayerPrefs.GetFloat(lName + "oldScore", 0);

			int totStars = 0;
			// Checks go from three stars down, so totStars keeps the highest count reached.
			if(oldScore >= star3Limit) {
				star3.color = new Color(1, 1, 1, 1);
				totStars = 3;
			}
			if(oldScore >= star2Limit) {
				star2.color = new Color(1, 1, 1, 1);
				if(totStars == 0) {
					totStars = 2;
				}
			}
			if(oldScore >= star1Limit) {
				star1.color = new Color(1, 1, 1, 1);
				if(totStars == 0) {
					totStars = 1;
				}
			}

			if(oldScore >= 0) {
				target = oldScore;
				curScore = oldScore;
			}
			scoreText.text = curScore.ToString("0000");

			// The highScore key is consumed here: it is copied into oldScore and deleted, so the
			// star fade and count-up play only on the first load after it is set. Example: old
			// 8000 and high 12000 shows 8000, counts up to 12000 and fades in star 2, while star
			// 1's loop is skipped because it is already opaque.
			if(PlayerPrefs.HasKey(lName + "highScore")) {
				highScore = PlayerPrefs.GetFloat(lName + "highScore");
				PlayerPrefs.SetFloat(lName + "oldScore", highScore);
				PlayerPrefs.DeleteKey(lName + "highScore");

				target = highScore;

				if(highScore >= star1Limit) {
					newStars = 1;
				}
				if(highScore >= star2Limit) {
					newStars = 2;
				}
				if(highScore >= star3Limit) {
					newStars = 3;
				}

				totStars = newStars;
				StartCoroutine(FadeInStars());
			}

			if(highScore > 0 || oldScore > 0) {
				unlock = true;
				if(nextLevel) {
					nextLevel.StartCoroutine(nextLevel.Unlock());
				}
			}

			StartCoroutine(LerpScore());

			if(unlock) {
				StartCoroutine(Unlock());
			}

			SetTotalStars(totStars);
		}
	}

	void SetTotalStars(int totalStars) {
		levSelector.totalStars += totalStars;
	}

	IEnumerator FadeInStars() {
		yield return new WaitForSeconds(.6f);
		if(newStars >= 1) {
			while(star1.color.a < 1) {
				star1.color = new Color(star1.color.r, star1.color.g, star1.color.b, star1.color.a + .1f);
				yield return null;
			}
		}
		if(newStars >= 2) {
			while(star2.color.a < 1) {
				star2.color = new Color(star2.color.r, star2.color.g, star2.color.b, star2.color.a + .1f);
				yield return null;
			}
		}
		if(newStars >= 3) {
			while(star3.color.a < 1) {
				star3.color = new Color(star3.color.r, star3.color.g, star3.color.b, star3.color.a + .1f);
				yield return null;
			}
		}
	}

	public IEnumerator Unlock() {
		// Waits a frame; buttons with dontUnlock never lose their x marker or become selectable.
		yield return null;
		if(!dontUnlock) {
			x.SetActive(false);
			unlocked = true;
		}
	}

	IEnumerator LerpScore() {
		yield return new WaitForSeconds(.6f);
		while(curScore < target) {
			curScore = Mathf.Lerp(curScore, target, 2 * Time.deltaTime);
			scoreText.text = curScore.ToString("00000");
			yield return null;
		}
	}
}
