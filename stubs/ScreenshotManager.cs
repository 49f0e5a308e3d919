// Stand-in for the screenshot plug-in. The renderer is a stand-in, so the picture is a blank PNG
// of the screen's size, written at the end of the frame into the album's folder under the temp
// folder.
using System;
using System.Collections;
using System.IO;
using BigGustave;
using UnityEngine;

public class ScreenshotManager {
	public static event Action<string> ScreenshotFinishedSaving;
	
	public static IEnumerator Save (string fileName, string albumName, bool callback) {
		yield return new WaitForEndOfFrame();
		string folder = Path.Combine(Path.GetTempPath(), albumName);
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, fileName + ".png");
		File.WriteAllBytes(path, PngBuilder.Create(Screen.width, Screen.height, false).Save());
		if (callback) {
			ScreenshotFinishedSaving?.Invoke(path);
		}
	}
	
	// A new scene keeps no listener of the old one.
	internal static void clear () {
		ScreenshotFinishedSaving = null;
	}
}
