/*
 * A single GameData instance, made the first time it is asked for, carries the gravity direction,
 * the current and highest passed level, and the current level's star and box counts from one scene
 * load to the next.
 */
using UnityEngine;

public class GameData {
	private static GameData instance;
	public static bool isTrial;

	public int gDir = 1;
	public MainScript main;
	/// <summary>
	/// Read from PlayerPrefs only once, when the instance is made; MainScript writes it back
	/// whenever a higher level is passed.
	/// </summary>
	public int levelPassed = PlayerPrefs.GetInt("levelPassed");
	public int cLevel;
	public int starCollected;
	public int nStars;
	public int nBoxes;

	// Kept across level loads.
	public static GameData getInstance() {
		if(instance == null) instance = new GameData();
		return instance;
	}
}
