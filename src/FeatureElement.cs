/*
 * Sets up one feature tile from Inspector values: its image, an uppercased headline and rich text
 * in a sliding info panel, and an optional video button. Start sizes the panel to the screen and
 * decides once whether the text needs a scrollbar, storing that in _hasScrollbar. switchState then
 * moves the panel between "open" and "close", either snapping it into place or playing Animator
 * states, and clickButton routes the plus, minus and video buttons to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeatureElement : MonoBehaviour {
	private Image _featureImage;
	
	private Button _btn_video;
	
	private Button _btn_plus;
	private Button _btn_minus;
	
	private RectTransform _infopanel;
	private Image _infopanelImage;
	private Scrollbar _scrollbar;
	private ScrollRect _scrollRect;
	private bool _hasScrollbar;
	
	private Text _text;
	private Text _headline;
	
	private RectTransform _infopanelContainer;
	
	private Animator _infopanelAnimator;
	
	/// <summary>
	/// Starts as "idle" so the first switchState("close") in Start always gets past the same-state
	/// check.
	/// </summary>
	private string _state = "idle";
	public Sprite featureSprite;
	
	public bool isVideo;
	public bool isInfopanel;
	public bool isScrollbar;
	public string videoName;
	
	[TextArea(3,10)]
	public string richText;
	public string headline;
	

	void Start () {
		_featureImage = transform.FindChild("visual").GetComponent<Image>();
		_featureImage.sprite = featureSprite;
		
		_infopanel = transform.FindChild("panelContainer/infopanel") as RectTransform;
		_infopanelAnimator = transform.FindChild("panelContainer/infopanel").GetComponent<Animator>();
		
		_infopanelContainer = transform.FindChild("panelContainer") as RectTransform;
		
		GameObject UICanvasGO = GameObject.Find ("UICanvas");
		Vector3 canvasScale = UICanvasGO.GetComponent<RectTransform>().localScale;
		
		// Width is the screen width plus 8 pixels, in canvas units: with Screen.width 1080 and
		// canvas scale 1.5 this gives 1088 / 1.5 ≈ 725.3; the height is fixed at 1000.
		_infopanelContainer.sizeDelta = new Vector2((Screen.width + 8) / canvasScale.x, 1000);
		
		if (GameController.isSmallDevice()) {
			_infopanelContainer.transform.localScale = new Vector3(1.9f, 1.9f, 1.9f);
		} else {
			_infopanelContainer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		
		_btn_plus = transform.FindChild("panelContainer/infopanel/btn_plus").GetComponent<Button>();
		_btn_minus = transform.FindChild("panelContainer/infopanel/btn_minus").GetComponent<Button>();
		
		_scrollbar = transform.FindChild("panelContainer/infopanel/scrollbar").GetComponent<Scrollbar>();
		_scrollRect = transform.FindChild("panelContainer/infopanel/scrollRect").GetComponent<ScrollRect>();
		
		_text = transform.FindChild("panelContainer/infopanel/scrollRect/copy").GetComponent<Text>();
		_headline = transform.FindChild("panelContainer/infopanel/headline").GetComponent<Text>();
		
		_btn_video = transform.FindChild("btn_video").GetComponent<Button>();
		
		
		_headline.text = headline.ToUpper();
		
		_text.text = richText;
		Vector2 values = _text.rectTransform.sizeDelta;
		float xVal = values.x;
		float yVal = _text.preferredHeight;
		
		_text.rectTransform.sizeDelta = new Vector2(xVal, yVal);
		
		RectTransform rc = _scrollRect.GetComponent<RectTransform>();
		float boxheight = rc.sizeDelta.y;
		Debug.Log("TEXTHIEGHT: " + yVal + " : " + boxheight);
		// A scrollbar is needed only when the text plus a 20-unit margin is taller than the scroll
		// box: a 285-high text in a 300-high box gives 305 > 300, so it is shown.
		if ((yVal + 20) <= boxheight) {
			_scrollbar.gameObject.SetActive(false);
		} else {
			_scrollbar.gameObject.SetActive(true);
		}
		
		if (!isScrollbar || GameController.isSmallDevice() ) {
			_scrollbar.gameObject.SetActive(false);
		}
		// Records the final decision because closing turns the scrollbar off, and opening needs to
		// know whether to turn it back on.
		_hasScrollbar = _scrollbar.gameObject.activeSelf;
		
		// Runs before the isInfopanel toggle, so the closed layout is applied even to a panel that
		// is then deactivated.
		switchState("close", false);

		
		if (isVideo) {
			_btn_video.gameObject.SetActive(true);
		} else {
			_btn_video.gameObject.SetActive(false);
		}
		
		if (!isInfopanel) {
			_infopanel.gameObject.SetActive(false);
		} else {
			_infopanel.gameObject.SetActive(true);
		}
	}
	
	void Update () {
	}
	
	/// <summary>
	/// Returns false and does nothing when s equals the current state; otherwise stores s and
	/// returns true, and strings other than "open" and "close" change nothing else.
	/// </summary>
	public bool switchState (string s, bool animate) {
		if (_state == s) {
			return false;
		}
		_state = s;
		
		switch (_state) {
			case "open":
				Debug.Log("OPEN PANEL");
				_btn_minus.gameObject.SetActive(true);
				_btn_plus.gameObject.SetActive(false);
				
				// Without animation the panel is placed directly, at 80% opaque black and y 0
				// here, or transparent at y -185 when closing; with animation the Animator states
				// move it, using the phone variants on small devices.
				if (!animate) {
					_infopanelImage = transform.FindChild("panelContainer/infopanel").GetComponent<Image>();
					_infopanelImage.color = new Color(0, 0, 0, 0.8f);
					_infopanel.anchoredPosition = new Vector2(0, 0);
				} else if (GameController.isSmallDevice()) {
					_infopanelAnimator.Play("infopanel_open_phone");
				} else {
					_infopanelAnimator.Play("infopanel_open");
				}
				
				if (_hasScrollbar) {
					_scrollbar.gameObject.SetActive(true);
				}
				
				// Scrolls the content back to the top on every open.
				_scrollRect.content.anchoredPosition = new Vector2(0,0);
				_scrollRect.gameObject.SetActive(true);
			break;
			
			case "close":
				Debug.Log("CLOSE PANEL: ");
				_btn_minus.gameObject.SetActive(false);
				_btn_plus.gameObject.SetActive(true);
				
				if (!animate) {
					_infopanelImage = transform.FindChild("panelContainer/infopanel").GetComponent<Image>();
					_infopanelImage.color = Color.clear;
					_infopanel.anchoredPosition = new Vector2(0, -185);
				} else if (GameController.isSmallDevice()) {
					_infopanelAnimator.Play("infopanel_close_phone");
				} else {
					_infopanelAnimator.Play("infopanel_close");
				}
				
				_scrollbar.gameObject.SetActive(false);
				_scrollRect.gameObject.SetActive(false);
			break;
			
		}
		
		return true;
	}
	
	private void playVideo() {
		Debug.Log("PLAY VIDEO");
		Handheld.PlayFullScreenMovie(videoName, Color.black, FullScreenMovieControlMode.Full);
	}
	
	/// <summary>
	/// b is the clicked button's name; unknown names are ignored.
	/// </summary>
	public void clickButton (string b) {
		Debug.Log(b);
		switch (b) {
			case "btn_plus":
				switchState("open", true);
			break;
			
			case "btn_minus":
				switchState("close", true);
			break;
			
			case "btn_video":
				playVideo();
			break;
		}
	}
}
