using UnityEngine;

public class pbrCoin : MonoBehaviour {
	public float myDes;

	void Update () {
		// The bar fills along x, full at 1.
		transform.localScale = new Vector3(Mathf.Clamp01(myDes), 1, 1);
	}
}
