using UnityEngine;
using System.Collections;

public class Wood : MonoBehaviour
{
	public float count;
	public Lurch lurch;
	public GameObject tpg;
	public bool isTutorial;
	
	void Start ()
	{
		if (!isTutorial)
		{
			lurch = GameObject.FindGameObjectWithTag("b").GetComponent<Lurch>();
		}
		StartCoroutine(Check());
	}

	void OnCollisionStay (Collision c)
 	{
		if (c.collider.tag == "b")
		{
			count += 0.1f;
		}
	}

	private IEnumerator Check ()
	{
		while (count < 3)
		{
			yield return new WaitForSeconds (0.2f);
		}
		
		lurch.DestroyWood (transform);
	}

	void WoodCount ()
	{
		int woodCount = PlayerPrefs.GetInt("TotalWood", 0);
		woodCount++;
		PlayerPrefs.SetInt("TotalWood",  woodCount);

		#if UNITY_IPHONE
		if (woodCount == 40)
		{
			GameCenterSingleton.Instance.ReportAchievementProgress("grp.miseria40Wood",100f);
		}
		#endif
	}
}
