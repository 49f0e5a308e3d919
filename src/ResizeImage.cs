/*
 * Whenever the UI canvas scale changes, scales this RectTransform uniformly so that its width
 * equals the screen width in canvas units.
 */
using UnityEngine;

public class ResizeImage : MonoBehaviour {

	private RectTransform _rt;
	private GameObject _canvas;
	private Vector3 _scale;
	private Vector3 _scaleBefore;
	
	void Start () {
		_canvas = GameObject.Find("UICanvas");
		_rt = gameObject.GetComponent<RectTransform>();
	}
	
	void Update () {
		_scale = _canvas.GetComponent<RectTransform>().localScale;
		if (_scale != _scaleBefore) {
			// With Screen.width 1080 and scale 1.5, a 480x320 rect becomes 720x480.
			float screenWidth_unscaled = Screen.width / _scale.x;
			float scale_val = screenWidth_unscaled / _rt.sizeDelta.x;
			_rt.sizeDelta = new Vector2(_rt.sizeDelta.x*scale_val, _rt.sizeDelta.y*scale_val);
			_scaleBefore = _scale;
		}
	}
}
