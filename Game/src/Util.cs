using UnityEngine;

public class Util {
	public static Vector3 AddPos(Vector3 pos, float x, float y, float z) {
		return new Vector3(pos.x + x, pos.y + y, pos.z + z);
	}

	// A copy of the scene object named name, placed at pos.
	public static GameObject copyObj(string name, Vector3 pos) {
		GameObject obj = (GameObject)Object.Instantiate(GameObject.Find(name));
		obj.transform.position = pos;
		return obj;
	}
}
