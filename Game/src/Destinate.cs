using UnityEngine;

public class Destinate : MonoBehaviour {
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
	void OnTriggerEnter(Collider collider)
	{
		
		if (collider.tag == "Player")
		{
			// isWin is set before the win menu opens, just as a skip does.
			MainScript.isWin = true; 
			GameData.getInstance().main.showMenu(1);
			collider.GetComponent<Player>().stopSound();
		}
	}
}
