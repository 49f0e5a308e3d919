// Stand-in for the Android share plug-in: prints what it was asked to share.
using UnityEngine;

public class AndroidSocialGate {
	public static void StartShareIntent (string caption, string message, Texture2D texture, string packageNamePattern) {
		Debug.Log("AndroidSocialGate.StartShareIntent " + caption + " | " + message + " | " + (texture ? texture.width + "x" + texture.height : "no picture"));
	}
}
