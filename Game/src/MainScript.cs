/*
 * Sets up each level and handles how it ends. On Start it registers itself in GameData, clears the
 * static win, fail and pause flags, and counts the active coin and box-icon objects. showMenu then
 * opens the pause, win or fail menu, and the win case also raises and saves the highest level
 * passed. The other methods load a scene by name: the same level, the next one or the level menu.
 */
using UnityEngine;

public class MainScript : MonoBehaviour {
	public static bool isWin;
	public static bool isFail;
	public static bool isPaused;

	public GameObject pauseMenu;
	public GameObject winMenu;
	public GameObject failMenu;

	void Start () {
		GameData data = GameData.getInstance();
		data.main = this;
		isWin = isFail = isPaused = false;
		data.nStars = GameObject.FindGameObjectsWithTag("coin").Length;
		data.nBoxes = GameObject.FindGameObjectsWithTag("boxicon").Length;
		data.starCollected = 0;
	}

	// 0 toggles the pause menu, 1 shows the win menu, 2 the fail menu.
	public void showMenu(int type) {
		// Any type other than 0 or 1 falls through to the fail menu.
		if(type == 0) {
			pauseMenu.SetActive(!pauseMenu.activeSelf);
			// Hiding the pause menu clears isPaused here, but showing it does not set it.
			if(!pauseMenu.activeSelf) pauseGame(false);
		} else if(type == 1) {
			winMenu.SetActive(true);
			GameData data = GameData.getInstance();
			// Only a higher level is stored, so winning level 1 again after passing level 3 keeps
			// 3.
			if(data.levelPassed < data.cLevel) {
				data.levelPassed = data.cLevel;
				PlayerPrefs.SetInt("levelPassed", data.levelPassed);
			}
		} else {
			failMenu.SetActive(true);
		}
	}

	public void pauseGame(bool pause) {
		isPaused = pause;
	}

	public void gameReplay() {
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void nextLevel() {
		GameData.getInstance().cLevel++;
		Application.LoadLevel("level" + GameData.getInstance().cLevel);
	}

	public void backMenu() {
		Application.LoadLevel("LevelMenu");
	}

	public void playExplosion(Vector3 pos, string name) {
		Util.copyObj(name, pos);
	}
}
