using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's is: one test at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {
	// A fresh scene of the example, on a tablet or a phone, with the command lines played.
	public static Scene scene (bool phone, params string[] lines) {
		return scene(phone, null, lines);
	}
	
	// The same, with MarkerEmail posting to submitUrl.
	public static Scene scene (bool phone, string submitUrl, params string[] lines) {
		Scene s = new Scene(phone, submitUrl);
		run(s, lines);
		return s;
	}
	
	public static Scene scene (params string[] lines) {
		return scene(false, lines);
	}
	
	public static void run (Scene s, params string[] lines) {
		foreach (string line in lines) {
			s.Run(line);
		}
	}
	
	// What the steps print.
	public static string output (Action steps) {
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			steps();
		} finally {
			Console.SetOut(console);
		}
		return printed.ToString();
	}
	
	public static Vector2 position (Scene s, string name) {
		return s.find(name).GetComponent<RectTransform>().anchoredPosition;
	}
}
