using UnityEngine;

public class shrinkbar : MonoBehaviour {
	private Vector3 fullScale;

	void Start () {
		fullScale = transform.localScale;
	}

	// Open, the bar shrinks to nothing and no longer blocks the way.
	public void open(bool isOpen) {
		transform.localScale = isOpen ? new Vector3(fullScale.x, 0, fullScale.z) : fullScale;
	}
}
