using UnityEngine;

/// <summary>
/// Reports achievement progress to Game Center through Social.
/// </summary>
public class GameCenterSingleton {

	static GameCenterSingleton instance;

	public static GameCenterSingleton Instance {
		get {
			if (instance == null)
				instance = new GameCenterSingleton();
			return instance;
		}
	}

	public void ReportAchievementProgress (string achievementID, float progress) {
		Social.ReportProgress(achievementID, progress, null);
	}
}
