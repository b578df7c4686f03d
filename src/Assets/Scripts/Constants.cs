using UnityEngine;

public static class Constants {
	public const int MinFerretsToWin = 2;

	/* ferrets placed in each level, from level 1 on */
	private static int[] maxFerretsOnMap = { 4 };

	public enum WorldStats {
		Caught,
		MaxToCatch,
		Visited,
		LevelName,
		Scared
	}

	public enum PlayerStats {
		FoundTraps,
		SpawnPoint,
		Orientation,
		CanResume,
		LevelID,
		Score
	}

	public static string GetString(PlayerStats stat) {
		return "Player_" + stat;
	}

	public static string GetString(WorldStats stat, int level) {
		return "Level" + level + "_" + stat;
	}

	/* the key for the level that is loaded */
	public static string GetString(WorldStats stat) {
		return GetString(stat, Application.loadedLevel);
	}

	public static int GetMaxFerretsOnMap(int levelID) {
		return maxFerretsOnMap[levelID - 1];
	}
}
