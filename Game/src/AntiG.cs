using UnityEngine;
//翻转
public class AntiG : MonoBehaviour {
	// Use this for initialization
	void Start () {}	
	// Update is called once per frame
	void Update () {}	
	
	/// <summary>
	/// Runs every physics step while the player is inside, so gravity is set again if something
	/// else changed it.
	/// </summary>
	void OnTriggerStay(Collider collider)
	{
		if (collider.tag == "Player")
		{
			// The zone's vertical flip sets the direction: scale.y of -1 gives gDir 1, scale.y of
			// 1 gives -1.
			int cDir = (int)(-1*transform.localScale.y);
			// Only a change is written, so staying in the zone does not refresh gravity every
			// step.
			if (GameData.getInstance().gDir != cDir)
			{
				GameData.getInstance().gDir = cDir;
				collider.GetComponent<Player>().refreshGravity();
			}
		}
	}
}
