/*
 * Counts the boxes reported through boxCreated; nothing here ever resets the count.
 */
using UnityEngine;

public class TriggerArea : MonoBehaviour {
	public int nCreated;

	public void boxCreated() {
		nCreated++;
	}
}
