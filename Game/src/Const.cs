using UnityEngine;

public class Const {
	// The hero's pull: a jump of 440 rises about 100 and lands again in under a second.
	public const float Gravity = 980;
	// The App Store id, a setting.
	public static string appid = "000000000";

	public static bool IS_PC {
		get {
			RuntimePlatform p = Application.platform;
			return p != RuntimePlatform.WP8Player && p != RuntimePlatform.IPhonePlayer && p != RuntimePlatform.Android;
		}
	}
}
