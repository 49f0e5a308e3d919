/*
 * Lays out a horizontal, wrapping carousel of features on a canvas and scrolls it by buttons or by
 * drag. _pos counts how many feature widths the container is shifted. SetFeatures picks the centre
 * feature from _pos, places the others left and right of it, and moves the container so the centre
 * sits at zero. Scrolls run an iTween on the container, and _isAnimating blocks input until
 * onTweenComplete lays the carousel out again.
 */
using UnityEngine;
using UnityEngine.UI;


public class Subsite : MonoBehaviour {
	
	public FeatureElement[] features;
	public Canvas canvas;
	public RectTransform featuresContainer;
	
	/// <summary>
	/// Signed scroll step: positive values come from left or back moves, negative values from right
	/// or next moves.
	/// </summary>
	private int _pos;
	private Vector2 _featureSize;
	private Vector3 _inputPosition;
	private Vector2 _featureContainerPosition;
	private Vector3 _scale;
	private bool _isAnimating;
	private bool _isDragging;
	private int _centerIndex;
	
	private FeatureElement[] _features;
		
	// Use this for initialization
	void Start () {
		_centerIndex = 0;
		_isAnimating = false;

		_featureSize = canvas.GetComponent<RectTransform>().sizeDelta;
		_scale = canvas.GetComponent<RectTransform>().localScale;
		_pos = 0;
		_features = features;
		SetFeatures();
	}
	
	// Update is called once per frame
	void Update () {
	
		if (_featureSize !=  canvas.GetComponent<RectTransform>().sizeDelta) {
			
			SetFeatures();	
		
		}
	
	}
	
	
	public void SetFeatures() {
	
		Debug.Log("SET FEATURES");
		
		_featureSize = canvas.GetComponent<RectTransform>().sizeDelta;
		_scale = canvas.GetComponent<RectTransform>().localScale;
		
		
		//set central
		
		//get index of feature in the middle
		_centerIndex = Mathf.Abs(_pos%features.Length);
		
		// Positive positions count backwards through the array. With 5 features, _pos 1 gives
		// index 4 and _pos 2 gives index 3, while _pos -2 gives index 2.
		if (_pos>0) {
			
			_centerIndex = Mathf.Abs((_pos-1)%features.Length);
			_centerIndex = (features.Length-1)-_centerIndex;
			

		}
		

		_centerIndex = Mathf.Abs(_centerIndex);

		
		RectTransform r = _features[_centerIndex].GetComponent<RectTransform>();
		r.anchoredPosition = new Vector2(_featureSize.x * _pos*-1,0);
		
		
		

		
		//set before center
		float before = Mathf.Floor((_features.Length-1) / 2);
		float after = Mathf.Ceil((_features.Length-1) / 2);
		
		int j = 0;
		
		// Neighbours before the centre go to the left. Element j sits at -(pos+j) widths, and the
		// container offset of pos widths leaves it j widths left of centre; negative indices wrap
		// once to the end of the array.
		for (int i = (_centerIndex-1); i >= (_centerIndex-1)-before; i--) {
					
			Debug.Log("SET Before");
			
			
			int index = i;
			if (index<0) {
				index = features.Length+index;
			}
			
			j++;
			r = _features[index].GetComponent<RectTransform>();
			r.anchoredPosition = new Vector2(_featureSize.x * (_pos+j)*-1,0);
		}
		
		
		//set after center
		j = 0;
		
		for (int i = (_centerIndex+1); i <= (_centerIndex+after); i++) {
					

			int index = i;
			if (index>(features.Length-1)) {
				index = index-features.Length;
			}
			
			j++;
			r = _features[index].GetComponent<RectTransform>();
			r.anchoredPosition = new Vector2(_featureSize.x * (_pos-j)*-1,0);
		}
		

		featuresContainer.anchoredPosition = new Vector2(_featureSize.x * _pos,0);
	}
	
	public void closeAllFeatures() {
		
		features[_centerIndex].switchState("close", true);
		
	}
	
	public void clickButton(string b) {

		if (!_isAnimating && !_isDragging) {
		
			switch (b) {
			
				
				case "btn_left":
				
					scrollFeature(1);
				
					break;
					
					case "btn_right":
				
					scrollFeature(-1);
				
					break;
			
			
			}
		}
		
	}
	
	
	public void onDrag() {
		
		if (!_isAnimating && _isDragging) {
			
			float mousePosFloat = Input.mousePosition.x - _inputPosition.x;
			
			// Dividing by the canvas scale turns screen pixels into canvas units.
			mousePosFloat = mousePosFloat * 1/_scale.x;
			
			featuresContainer.anchoredPosition = new Vector2(_featureContainerPosition.x + mousePosFloat,_featureContainerPosition.y);
			
		}
		

		
		
	}
	
	public void onStartDrag() {
		
		
		if (!_isAnimating) {
			
			_isDragging = true;
			
			_featureContainerPosition = featuresContainer.anchoredPosition;
			
			_inputPosition = Input.mousePosition;
			
		
		}
	
	}
	
	public void onStopDrag() {
		
		// A press that came during a tween started no drag, so its release moves nothing.
		bool wasDragging = _isDragging;
		_isDragging = false;
		
		if (!_isAnimating && wasDragging) {
			
			// A drag must pass 30% of a feature width in screen pixels to change feature, for
			// example 120 pixels for width 800 at scale 0.5; shorter drags snap back to the
			// current position.
			float maxMouseDragValue = _featureSize.x*0.3f * _scale.x;
			
			float mousePos = Input.mousePosition.x - _inputPosition.x;
			
			if (mousePos < -maxMouseDragValue) {
			
				//next
				scrollFeature(-1);
				
			}
			else if (mousePos > maxMouseDragValue) {
				
				//prev
				scrollFeature(1);
				

			}
			else {
			
				setFeaturePos(_pos);
				
			}
		
		}
		
	}
	
	
	public void onTweenComplete() {
			
			_isAnimating = false;
			
			SetFeatures();
		
		
	}
	

	
	private void setFeaturePos(int pos) {
		_pos = pos;
		moveFeature(_pos, 0.3f);
	}
	
	private void moveFeature(int pos, float zeit) {
		
		_isAnimating = true;
		
		float startX = featuresContainer.anchoredPosition.x;
		float startY = featuresContainer.anchoredPosition.y;
		
		float finalX = _featureSize.x * _pos;
		

		float delay = 0f;
		string easeType = "easeOutExpo";
		
		// The tween calls moveGuiPos on the container object each step, so the container needs a
		// component with that method, such as onUpdateGui; when the tween ends it calls
		// onTweenComplete here.
		iTween.ValueTo(featuresContainer.gameObject, iTween.Hash("onComplete","onTweenComplete", "onCompleteTarget", gameObject, "from", new Vector2(startX,startY),"to", new Vector2(finalX,startY), "time", zeit, "onUpdate", "moveGuiPos", "delay", delay, "easeType", easeType));
		
	}
	

	
	private void scrollFeature(int dir) {
		
		//set centerElementToClosed
		_features[_centerIndex].switchState("close", true);
		
		
		_pos = _pos+dir;
		
		moveFeature(_pos, 0.5f);
		
		
	}
	
	
}
