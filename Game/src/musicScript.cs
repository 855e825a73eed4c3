/*
 * Asks the AdMob plug-in to request an interstitial ad whenever cacheInterstital is called.
 */
using UnityEngine;

public class musicScript : MonoBehaviour {
	public void cacheInterstital() {
		AdMobBinding.requestInterstital();
	}
}
