using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	// Goes on with the level after the last one passed.
	public void gameContinue() {
		GameData.getInstance().cLevel = GameData.getInstance().levelPassed + 1;
		Application.LoadLevel("level" + GameData.getInstance().cLevel);
	}
}
