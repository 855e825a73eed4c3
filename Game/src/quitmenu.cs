/*
 * A confirm menu that stores itself in a static field and hides itself on Awake; showMenu records
 * the reason it was opened in type.
 */
using UnityEngine;

public class quitmenu : MonoBehaviour {
	public static quitmenu quitmenu_;
	public string type;

	// Hidden until asked.
	void Awake () {
		quitmenu_ = this;
		gameObject.SetActive(false);
	}

	public void showMenu(string type) {
		this.type = type;
		gameObject.SetActive(true);
	}

	public void hideMenu() {
		gameObject.SetActive(false);
	}
}
