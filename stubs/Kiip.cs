// Stand-in for the Kiip reward SDK: saved moments are recorded for the host to print, no reward is
// fetched.
using System.Collections.Generic;
using UnityEngine;

public static class Kiip
{
	public static readonly List<string> moments = new List<string>();

	public static void saveMoment (string momentId) {
		moments.Add(momentId);
		Engine.Report("kiip " + momentId);
	}
}
