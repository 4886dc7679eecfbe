/*
 * Drives one level button: it reads this level's saved scores from PlayerPrefs, lights earned
 * stars, counts the score display up, unlocks itself and the next button, and adds its score and
 * stars to the LevelSelector totals. A score found under the highScore key is copied to oldScore
 * and deleted, and its stars fade in. Buttons marked dontUnlock skip all of this.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectorButton : MonoBehaviour 
{
	public string world = "Meaty Meadows";
	
	private int star3Limit = 15000;
	private int star2Limit = 11000;
	private int star1Limit = 7000;
	
	public TextMesh scoreText;
	public TextMesh levelNum;
	
	public int lNum = 0;
	
	string lName;
	
	public GameObject x;
	
	public tk2dSprite star1;
	public tk2dSprite star2;
	public tk2dSprite star3;
	
	public bool unlock;
	public bool unlocked;
	
	public bool dontUnlock;
	
	private float oldScore;
	private float highScore;
	
	public LevelSelectorButton nextLevel;
	
	private float target;
	private float curScore;
	
	public LevelSelector levSelector;
	
	private int newStars;
	
	
	// Use this for initialization
	IEnumerator Start () 
	{
		// Waiting a frame lets every Start in the scene run first, including LevelSelector's,
		// which may clear PlayerPrefs.
		yield return null;
		if(!dontUnlock)
		{
			// The label must hold an integer or int.Parse throws.
			lNum = int.Parse(levelNum.text);
			lName = world+" "+lNum;
			
			// Key is world, space, number, then oldScore, e.g. "Meaty Meadows 3oldScore"; a
			// missing key reads as 0.
			oldScore = PlayerPrefs.GetFloat(lName+"oldScore",0);
			
			int totStars = 0;
			
			// Stars are lit and totStars takes the highest threshold met: 12000 lights stars 1 and
			// 2 and gives 2.
			if(oldScore >= star3Limit)
			{
				star3.color = new Color(1,1,1,1);
				totStars = 3;
			}
			if(oldScore >= star2Limit)
			{
				star2.color = new Color(1,1,1,1);
				if(totStars == 0)
				{
					totStars = 2;
				}
			}
			if(oldScore >= star1Limit)
			{
				star1.color = new Color(1,1,1,1);
				if(totStars == 0)
				{
					totStars = 1;
				}
			}
			
			if(oldScore >= 0)
			{
				target = oldScore;
				curScore = oldScore;
			}
			
			scoreText.text = curScore.ToString("0000");
			
			// A pending highScore becomes the new oldScore and is deleted, so its star fade plays
			// only once; the count-up target becomes that score.
			if(PlayerPrefs.HasKey(lName+"highScore"))
			{
				highScore = PlayerPrefs.GetFloat(lName+"highScore");
				PlayerPrefs.SetFloat(lName+"oldScore", highScore);
				PlayerPrefs.DeleteKey(lName+"highScore");
				target = highScore;
				
				if(highScore >= star1Limit)
				{
					newStars = 1;
				}
				if(highScore >= star2Limit)
				{
					newStars = 2;
				}
				if(highScore >= star3Limit)
				{
					newStars = 3;
				}
				totStars = newStars;
				StartCoroutine("FadeInStars");
			}
	
			// Any positive score unlocks this level and the next; the larger of the two scores
			// goes into the total.
			if(highScore > 0 || oldScore > 0)
			{
				if(highScore > oldScore)
				{
					
					levSelector.totalScore += highScore;
				}
				else
				{
					levSelector.totalScore += oldScore;
				}
				unlock = true;
				if(nextLevel)
				{
					nextLevel.StartCoroutine("Unlock");
				}
			}
			
			StartCoroutine("LerpScore");
			
			if(unlock)
			{
				StartCoroutine("Unlock");
			}
			
			SetTotalStars(totStars);
		}
	}
	
	void SetTotalStars(int totalStars)
	{
		levSelector.totalStars += totalStars;
	}
	
	IEnumerator FadeInStars()
	{
		yield return new WaitForSeconds(0.6f);
		if(newStars >= 1)
		{
			while(star1.color.a < 1)
			{
				star1.color = new Color(star1.color.r, star1.color.g, star1.color.b, star1.color.a + 0.1f);
				yield return null;
			}
		}
		if(newStars >= 2)
		{
			while(star2.color.a < 1)
			{
				star2.color = new Color(star2.color.r, star2.color.g, star2.color.b, star2.color.a + 0.1f);
				yield return null;
			}
		}
		if(newStars >= 3)
		{
			while(star3.color.a < 1)
			{
				star3.color = new Color(star3.color.r, star3.color.g, star3.color.b, star3.color.a + 0.1f);
				yield return null;
			}
		}
	}
	
	public IEnumerator Unlock()
	{
		yield return null;
		if(!dontUnlock)
		{
			x.SetActive(false);
			unlocked = true;
		}
	}
	
	IEnumerator LerpScore()
	{
		yield return new WaitForSeconds(0.6f);
		// Lerp by 2*deltaTime covers a fraction of the remaining gap each frame, so the count
		// slows as it nears the target.
		while(curScore < target)
		{
			curScore = Mathf.Lerp(curScore, target, 2*Time.deltaTime);
			scoreText.text = curScore.ToString("00000");
			yield return null;
		}
	}
}
