/*
 * Toggle switch: each Player trigger entry flips ison, opens or closes the matching barblock, and
 * shows frame 1 when on, 0 when off.
 */
using UnityEngine;

public class Switcher : MonoBehaviour {
	private int myNo;
	private GameObject myBar;
	public bool ison;

	// Use this for initialization
	void Start () {
		// The number after the first underscore, as in switch_2, picks barblock_2.
		myNo = int.Parse(name.Split("_"[0])[1]);
		myBar = GameObject.Find("barblock_" + myNo).gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider collider) {
		if(collider.tag == "Player"){
			ison = !ison;
			myBar.GetComponent<shrinkbar>().open(ison);

			GetComponent<tk2dSpriteAnimator>().SetFrame(ison ? 1 : 0);
			GameManager.getInstance().playSfx("kata");
		}
	}
}
