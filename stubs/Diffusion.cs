// Stand-in for the sharing plug-in's Diffusion type: the scripts only hold a field of it.
using UnityEngine;

public class Diffusion : MonoBehaviour {}
