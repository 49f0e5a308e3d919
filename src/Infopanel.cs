/*
 * Declares a component whose Start and Update callbacks are empty.
 */
using UnityEngine;

public class Infopanel : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
