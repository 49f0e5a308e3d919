/*
 * Receives iTween update callbacks by name to set this UI element's anchored position or
 * CanvasGroup alpha, or to deactivate it.
 */
using UnityEngine;

public class onUpdateGui : MonoBehaviour {

	private RectTransform _rectTransform;
	private CanvasGroup _canvasGroup;
	
	void Start () {
		

		_rectTransform = GetComponent<RectTransform>(); 
		_canvasGroup = GetComponent<CanvasGroup>(); 


	}

	void Update () {

	}
	
	public void moveGuiPos(Vector2 pos) {

		_rectTransform.anchoredPosition = pos;
		
		
	}

	public void setGuiAlpha(float  a) {

		_canvasGroup.alpha = a;
		
		
	}

	public void setGuiInvisible() {

		transform.gameObject.SetActive(false);
		
		
	}

}
