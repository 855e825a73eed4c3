using UnityEngine;

public class FadeInOut : MonoBehaviour {
	// 0 is clear, 1 is black.
	public float alpha;
	private bool fading;

	public void fadeOut() {
		alpha = 0;
		fading = true;
	}

	void Update () {
		// From clear to black over 0.5 s.
		if(fading) alpha = Mathf.Clamp01(alpha + Time.deltaTime / 0.5f);
	}
}
