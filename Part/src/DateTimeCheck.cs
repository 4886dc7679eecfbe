/*
 * Keeps a binary-encoded DateTime in PlayerPrefs and, when more than 24 hours separate it from
 * now, records the "One a Day" moment and restamps it, so the window runs from the last award
 * rather than the last launch.
 */
using System;
using UnityEngine;

public class DateTimeCheck : MonoBehaviour {

	void Start () {

		if (PlayerPrefs.HasKey("prevDateTime")) {
			long temp = Convert.ToInt64(PlayerPrefs.GetString("prevDateTime"));
			DateTime oldDate = DateTime.FromBinary(temp);
			if (System.DateTime.Now.Subtract(oldDate).TotalHours > 24) {
				Kiip.saveMoment("One a Day");
				PlayerPrefs.SetString("prevDateTime", System.DateTime.Now.ToBinary().ToString());
			}
		}
		else {
			PlayerPrefs.SetString("prevDateTime", System.DateTime.Now.ToBinary().ToString());
		}

	}
}
