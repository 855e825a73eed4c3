using UnityEngine;
using UnityPluginForWindowsPhone;

public class GameManager {
	private static GameManager instance;

	public static GameManager getInstance() {
		if(instance == null) instance = new GameManager();
		return instance;
	}

	public void playSfx(string name) {
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>(name), new Vector3());
	}

	// The store answers through the plug-in; isTrial is left as it is.
	public void buyFullVersion() {
		if(Application.platform == RuntimePlatform.WP8Player) {
			StoreBridge.BuyFullVersion(Const.appid);
		}
	}

	public void ShowLeaderboard() {
		Social.ShowLeaderboardUI();
	}
}
