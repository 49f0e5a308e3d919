// Stand-in for the iTween library: Hash, and ValueTo of a float or a Vector2 from "from" to "to" over
// "time" after "delay", eased with easeInExpo, easeOutExpo or easeInOutSine. Each frame it sends
// "onUpdate" with the value to the target; at the end "onComplete" to "onCompleteTarget", else to
// the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	private Hashtable _args;
	private float _elapsed;
	
	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}
	
	public static void ValueTo (GameObject target, Hashtable args) {
		target.AddComponent<iTween>()._args = args;
	}
	
	void Update () {
		_elapsed += Time.deltaTime;
		float t = (_elapsed - number("delay")) / number("time");
		if (t < 0) {
			return;
		}
		gameObject.SendMessage((string)_args["onUpdate"], valueAt(t >= 1 ? 1 : ease((string)_args["easeType"], t)));
		if (t >= 1) {
			gameObject.components.Remove(this);
			if (_args["onComplete"] is string complete) {
				((_args["onCompleteTarget"] as GameObject) ?? gameObject).SendMessage(complete);
			}
		}
	}
	
	private object valueAt (float e) {
		if (_args["from"] is Vector2 a) {
			Vector2 b = (Vector2)_args["to"];
			return e >= 1 ? b : a + (b - a) * e;
		}
		float from = number("from"), to = number("to");
		return e >= 1 ? to : from + (to - from) * e;
	}
	
	// Numbers may come as float or double.
	private float number (string key) {
		return Convert.ToSingle(_args[key] ?? 0f);
	}
	
	private static float ease (string type, float t) {
		switch (type) {
			case "easeInExpo":
				return (float)Math.Pow(2, 10 * (t - 1));
			case "easeOutExpo":
				return 1 - (float)Math.Pow(2, -10 * t);
			case "easeInOutSine":
				return (float)(1 - Math.Cos(Math.PI * t)) / 2;
			default:
				return t;
		}
	}
}
