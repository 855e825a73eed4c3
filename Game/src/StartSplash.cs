using UnityEngine;
using Holoville.HOTween;

public class StartSplash : MonoBehaviour {

	// Use this for initialization
	void Start () {
		bool isTrial = false;

		// The trial flag must be set before the main menu loads.
		if(Application.platform != RuntimePlatform.WP8Player) {
			isTrial = false;
	  
		}

		GameData.isTrial = isTrial;
		Application.LoadLevel("mainMenu");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
