/*
 * Drives the app's screens as a string state machine: clickButton receives button names and mostly
 * calls switchGameState, which first animates out what the old state showed and then sets up the
 * new state's screens, menu items and back target. The slide-out menu shares three pieces of
 * state, namely which items are enabled, whether it is open and whether its buttons are hidden,
 * and every menu helper reads and updates them. All motion and fades are iTween tweens whose
 * per-frame callbacks go to the animated elements. A screenshot runs as a chain: save request, UI
 * hidden for one frame, save event, reload from file, preview, then the share state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	
	public Canvas ui_canvas;
	public Diffusion diffusion;
	public Camera ARCamera;
	public GameObject ARImageTracker;
	public GameObject TorronixRotator;
	public GameObject Torronix3DModel;
	
	//ui
	public RectTransform ui_btn_menu;
	public RectTransform ui_btn_back;
	public RectTransform ui_btn_xc90;
	public RectTransform ui_btn_highlight;
	public RectTransform ui_btn_help;
	public RectTransform ui_btn_screenshot;
	public RectTransform ui_btn_share;
	public RectTransform ui_btn_left;
	public RectTransform ui_btn_right;
	public RectTransform ui_btn_www;
	
	public RectTransform ui_dialog_start;
	public RectTransform ui_dialog_marker;
	public RectTransform ui_dialog_screenshot;
	public RectTransform ui_dialog_help;
	public RectTransform ui_dialog_share;
	public DialogError ui_dialog_error;
	
	public RectTransform ui_screen_start;
	public RectTransform ui_screen_xc90;
	public RectTransform ui_screen_screenshot;
	public RectTransform ui_screen_highlights;
	public RectTransform ui_screen_flash;
	public RectTransform ui_menu;
	public RectTransform ui_menu_toggle;
	public RectTransform ui_dialogs;
	
	private RectTransform _ui_rectTransform;
	private Vector2 _ui_sizeDelta;
	
	//screenshot
	private string _screenshotPath;
	
	//gamestates
	private string _gamestate = "idle";
	
	//menu
	private bool[] _isMenuItemActive;
	/// <summary>
	/// Paired by index with _isMenuItemActive in the order set in Start; every bool[] given to
	/// setActiveMenu uses these six positions.
	/// </summary>
	private RectTransform[] _menuItems;
	private bool _menuIsOpen;
	private bool _menuIsHidden;
	
	//history
	private List<string> _history = new List<string>();
	/// <summary>
	/// An empty string means no back target: the menu button is shown instead of the back button,
	/// and menu_back only closes the menu.
	/// </summary>
	private string _backGamestate;
	
	private Texture2D _screenshotTexture;

	void Start () {
		_menuIsOpen = false;
		_menuIsHidden = true;
		_menuItems = new RectTransform[] { ui_btn_xc90, ui_btn_highlight, ui_btn_www, ui_btn_screenshot, ui_btn_help, ui_btn_share };
		
		_isMenuItemActive = new bool[_menuItems.Length];
		
		// Saved screenshots come back through this event, which continues in ScreenshotSaved.
		ScreenshotManager.ScreenshotFinishedSaving += ScreenshotSaved;
		
		_ui_rectTransform = ui_canvas.GetComponent<RectTransform>();
		_ui_sizeDelta = _ui_rectTransform.sizeDelta;
		
		ui_screen_highlights.gameObject.SetActive(false);
		ui_screen_xc90.gameObject.SetActive(false);
		ui_screen_screenshot.gameObject.SetActive(false);
		ui_dialog_share.gameObject.SetActive(true);
		
		// _gamestate starts as "idle", which matches no exit case, so this call always sets up the
		// start state.
		switchGameState("start");
		
		if (isSmallDevice()) {
			setSmallScreen();
		}
	}
	
	/// <summary>
	/// Only logs canvas size changes; nothing else reacts to them.
	/// </summary>
	void Update () {
		if (_ui_sizeDelta != _ui_rectTransform.sizeDelta) {
			_ui_sizeDelta = _ui_rectTransform.sizeDelta;
			Debug.Log("CHANGE:" + Screen.width);
		}
	}
	
	private void setSmallScreen () {
		ui_menu.transform.localScale = new Vector3(1.9f, 1.9f, 1.9f);
		ui_menu_toggle.transform.localScale = new Vector3(1.9f, 1.9f, 1.9f);
		ui_dialogs.transform.localScale = new Vector3(1.9f, 1.9f, 1.9f);
	}
	
	/// <summary>
	/// Returns false when s is already current. Otherwise the old state is appended to _history and
	/// its screens are animated out, and only then is _gamestate replaced and the new state set up;
	/// an unknown s still becomes the state but only logs.
	/// </summary>
	public bool switchGameState (string s) {
		if (_gamestate == s) {
			return false;
		}
		_history.Add(_gamestate);
		
		switch(_gamestate) {
			case "highlights":
				this.fadeOutGuiElement(ui_screen_highlights);
				
				ui_screen_highlights.GetComponent<Subsite>().closeAllFeatures();
			break;
			
			case "marker":
				moveGuiElement(ui_dialog_marker, -3000f, ui_dialog_marker.anchoredPosition.y, 0.5, 0.0, "easeInExpo");
			break;
			
			case "share":
				moveGuiElement(ui_dialog_share, -3000f, ui_dialog_share.anchoredPosition.y, 1.0, 0.5, "easeOutExpo");
				
				this.fadeOutGuiElement(ui_screen_screenshot);
			break;
			
			case "help":
				moveGuiElement(ui_dialog_help, -3000f, ui_dialog_help.anchoredPosition.y, 0.5, 0.0, "easeInExpo");
			break;
			
			case "start":
				moveGuiElement(ui_dialog_start, -3000f, ui_dialog_start.anchoredPosition.y, 0.5, 0.0, "easeInExpo");
				
				// Going from start to marker keeps the start screen visible behind the marker
				// dialog.
				if (s != "marker") {
					this.fadeOutGuiElement(ui_screen_start);
				}
				
			break;
			
			case "xc90":
				ui_screen_xc90.GetComponent<Subsite>().closeAllFeatures();
				
				this.fadeOutGuiElement(ui_screen_xc90);
			break;
			
			case "ar":
			case "screenshot":
			break;
		}
		
		_gamestate = s;
		
		switch (_gamestate) {
			case "start":
				setActiveMenu(new bool[] {true, true, true, true, true, false});
				
				// Start and ar clear the back target, so showMenu brings in the menu button rather
				// than the back button.
				_backGamestate = string.Empty;
				
				moveGuiElement(ui_dialog_start, 0f, ui_dialog_start.anchoredPosition.y, 1.0, 0.5, "easeOutExpo");
				
				ui_screen_start.gameObject.SetActive(true);
				
				hideMenu();
			break;
			
			case "highlights":
				stopTracker();
				
				_backGamestate = "ar";
				
				setActiveMenu(new bool[] {false, false, false, false, false, false});
				
				fadeInGuiElement(ui_screen_highlights);
				
				showMenu();
			break;
			
			case "ar":
				startTracker();
				
				_backGamestate = string.Empty;
				
				setActiveMenu(new bool[] {true, true, true, true, true, false});
				
				showMenu();
				
				TorronixRotator.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				TorronixRotator.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			break;
			
			case "marker":	
				// Marker goes back to start when the previous state left no back target (start or
				// ar), and to help otherwise, since help sets "ar".
				if (_backGamestate == string.Empty) {
					_backGamestate = "start";
				} else {
					_backGamestate = "help";
				}
				
				setActiveMenu(new bool[] {false, false, false, false, false, false});
				
				moveGuiElement(ui_dialog_marker, 0f, ui_dialog_marker.anchoredPosition.y, 1.0, 0.5, "easeOutExpo");
				
				showMenu();
			break;
			
			case "help":
				_backGamestate = "ar";
				
				setActiveMenu(new bool[] {false, false, false, false, false, false});
				
				// Scrolls the help copy back to the top each time help opens.
				RectTransform helpCopy = ui_dialog_help.transform.FindChild("scrollRect/copy") as RectTransform;
				helpCopy.anchoredPosition = new Vector2(helpCopy.anchoredPosition.x, 0f);
				
				moveGuiElement(ui_dialog_help, 0f, ui_dialog_help.anchoredPosition.y, 1.0, 0.5, "easeOutExpo");
				
				showMenu();
			break;
			
			case "xc90":
				stopTracker();
				
				_backGamestate = "ar";
				
				setActiveMenu(new bool[] {false, false, false, false, false, false});
				
				fadeInGuiElement(ui_screen_xc90);
				
				showMenu();
			break;
			
			case "screenshot":
				_backGamestate = "ar";
				
				setActiveMenu(new bool[] {false, false, false, true, false, false});
				
				// Hides the preview, so the next screenshot click takes a new shot.
				ui_screen_screenshot.gameObject.SetActive(false);
				
				showMenu();
			break;
			
			case "share":
				_backGamestate = "ar";
				
				setActiveMenu(new bool[] {false, false, false, true, false, true});
				
				showMenu();
			break;
			
			default:
				Debug.Log("---- NO GAMESTATE FOUND ----");
			break;
		}
		
		return true;
	}
	
	
	/*
	 *	Menu Item Highlight Animation
	 */
	
	private void setActiveMenu(bool[] isMenuItemActive) {
		// Two passes so that removals come before additions: disabled items slide down 0.05 s
		// apart, then, if any moved, 0.5 s is added and newly enabled items rise 0.1 s apart. With
		// the menu open, going from {T,T,T,T,T,F} to {F,F,F,T,F,T} moves items 0, 1, 2 and 4 out
		// at 0.05 to 0.20 s and item 5 in at 0.70 s. With the menu closed only the flags change,
		// and openMenu shows them later.
		float delay = 0f;
		Debug.Log("MENU STATUS: " + _menuIsOpen);
		for (int i = 0; i < isMenuItemActive.Length; i++) {
			if ((isMenuItemActive[i] !=_isMenuItemActive[i]) && isMenuItemActive[i] == false) {
				if (_menuIsOpen) {
					delay = delay + 0.05f;
					moveGuiElement(_menuItems[i], _menuItems[i].anchoredPosition.x, -90f, 0.2f, delay, "easeInExpo");
				}
				_isMenuItemActive[i] = false;
				
			}
		}
		
		if (delay != 0f) {
			delay = delay + 0.5f;
		}
		
		for (int i = 0; i < isMenuItemActive.Length; i++) {
			if ((isMenuItemActive[i] !=_isMenuItemActive[i]) && isMenuItemActive[i] == true) {
				if (_menuIsOpen) {
					moveGuiElement(_menuItems[i], _menuItems[i].anchoredPosition.x, 90f, 0.5, delay, "easeOutExpo");
					delay = delay + 0.1f;
				}
				_isMenuItemActive[i] = true;
				
			}
		}
	}
	
	/// <summary>
	/// Acts only while visible: closes the menu, then drops the back button and slides the menu
	/// button off to the left.
	/// </summary>
	private void hideMenu() {
		if (!_menuIsHidden) {
			closeMenu();
			_menuIsHidden = true;
			moveGuiElement(ui_btn_back, ui_btn_back.anchoredPosition.x, -90f, 0.2f, 0.2f, "easeInExpo");
			moveGuiElement(ui_btn_menu, -90f, ui_btn_menu.anchoredPosition.y, 0.2f, 0.0, "easeInExpo");
		}
	}
	
	private void showMenu() {
		if (_menuIsHidden) {
			// Brings in the menu button when there is no back target, otherwise the back button.
			if (_backGamestate == string.Empty) {
				moveGuiElement(ui_btn_menu, 90f, ui_btn_menu.anchoredPosition.y, 0.5, 0.5, "easeOutExpo");
			} else {
				moveGuiElement(ui_btn_back, ui_btn_back.anchoredPosition.x, 90f, 0.5, 0.2f, "easeOutExpo");
			}
			
			_menuIsHidden = false;
			// _menuIsHidden is cleared first because closeMenu does nothing while the menu is
			// hidden.
			closeMenu();
		}
	}
	
	private void openMenu() {
		// Needs a visible, closed menu; enabled items rise to y 90 in 0.1 s steps, the back button
		// rises and the menu button slides away.
		if (!_menuIsOpen && !_menuIsHidden) {
			_menuIsOpen = true;
			float delay = 0f;
			
			for (int i = 0; i < _isMenuItemActive.Length; i++) {
				if (_isMenuItemActive[i]) {
					
					moveGuiElement(_menuItems[i], _menuItems[i].anchoredPosition.x, 90f, 0.5, delay, "easeOutExpo");
					delay = delay + 0.1f;
				}
			}
			moveGuiElement(ui_btn_back, ui_btn_back.anchoredPosition.x, 90f, 0.5, 0.2f, "easeOutExpo");
			moveGuiElement(ui_btn_menu, -90f, ui_btn_menu.anchoredPosition.y, 0.2f, 0.0, "easeInExpo");
		}
	}
	
	private void closeMenu() {
		// Reverses openMenu: enabled items drop to y -90 in 0.05 s steps, the menu button returns
		// and the back button drops, whatever the back target is.
		if (_menuIsOpen && !_menuIsHidden) {
			_menuIsOpen = false;
			float delay = 0f;
			
			for (int i = 0; i < _isMenuItemActive.Length; i++) {
				if (_isMenuItemActive[i]) {
					moveGuiElement(_menuItems[i], _menuItems[i].anchoredPosition.x, -90f, 0.2f, delay, "easeInExpo");
					delay = delay + 0.05f;
				}
			}
			moveGuiElement(ui_btn_menu, 90f, ui_btn_menu.anchoredPosition.y, 0.5, 0.5, "easeOutExpo");
			moveGuiElement(ui_btn_back, ui_btn_back.anchoredPosition.x, -90f, 0.2f, 0.0, "easeInExpo");
		}
	}
	
	
	/*
	 *	onClick
	 */
	public void clickButton (string b) {
		Debug.Log("--- CLICK "+b+" ---");
		
		switch (b) {
			case "menu_main":
				openMenu();
			break;

			case "menu_back":
				if (_backGamestate == string.Empty) {
					closeMenu();
				} else {
					switchGameState(_backGamestate);
				}
			break;
			
			case "btn_xc90" :
				switchGameState("xc90");
			break;
			
			case "btn_highlights":
				switchGameState("highlights");
			break;
			
			case "btn_help" :
				switchGameState("help");
			break;

			case "start":
				switchGameState("ar");
			break;
			
			case "btn_marker":
			case "marker":
				switchGameState("marker");
			break;
			
			case "btn_screenshot":
				// An active preview means a screenshot is already on screen, so the click leaves
				// it through the "screenshot" state instead of taking another.
				if (ui_screen_screenshot.gameObject.activeSelf) {
					switchGameState("screenshot");
				} else {
					StartCoroutine(ScreenshotManager.Save("TorronixXC90", "TorronixXC90AR", true));
					StartCoroutine(HideUI());
				}
			break;
			
			case "btn_share":
				// All three share buttons attach _screenshotTexture, which stays null until a
				// screenshot has loaded.
				AndroidSocialGate.StartShareIntent("Screenshot teilen","ein neuer Torronix XC90! Hol dir auch deinen virtuellen Torronix XC90: http://share.example/xc90ar", _screenshotTexture,string.Empty);
				
			break;
			
			case "btn_facebook":
				Debug.Log("FACEBOOK");
				AndroidSocialGate.StartShareIntent("Screenshot teilen","Mein neuer Torronix XC90! Hol dir auch deinen virtuellen Torronix XC90: http://share.example/xc90ar", _screenshotTexture,string.Empty);
			break;
			
			case "btn_options":
				Debug.Log("OPTIONS");
				AndroidSocialGate.StartShareIntent("Screenshot teilen","ein neuer Torronix XC90! Hol dir auch deinen virtuellen Torronix XC90: http://share.example/xc90ar", _screenshotTexture,string.Empty);
			break;
			
			case "btn_mehr":
			case "btn_www":
				Debug.Log("EXTERNAL LINK");
				Application.OpenURL("http://discover.example/xc90");
			break;
		}
	}
	
	
	
	/*
	 *	Animation of GUI-Elements
	 */
	
	private void moveGuiElement (RectTransform elem, float x, float y, double zeit, double delay, string ease) {
		// Tweens from the current anchored position to (x, y) after delay seconds; iTween sends
		// each interpolated Vector2 to moveGuiPos on the element itself, so the element needs a
		// component with that method.
		float x_alt = elem.anchoredPosition.x;
		float y_alt = elem.anchoredPosition.y;
		
		iTween.ValueTo(elem.gameObject, iTween.Hash(
			"from", new Vector2(x_alt, y_alt),
			"to", new Vector2(x, y),
			"time", zeit,
			"onUpdate", "moveGuiPos",
			"delay", delay,
			"easeType", ease
		));
	}
	
	private void fadeInGuiElement (RectTransform elem) {
		
		float to = 1.0f;
		float from = 0.0f;
		float time = 0.5f;
		float delay = 0.2f;
		string ease = "easeInOutSine";
		
		// Activates the element and sets alpha to 0 before the 0.2 s delay, so it does not show at
		// its old opacity first.
		elem.gameObject.SetActive(true);
		CanvasGroup cg = elem.GetComponent<CanvasGroup>();
		cg.alpha = from;
		
		iTween.ValueTo(elem.gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"time", time,
			"onUpdate", "setGuiAlpha",
			"delay", delay,
			"easeType", ease
		));
	}
	
	private void showGuiElement (RectTransform elem) {
		elem.gameObject.SetActive(true);
		CanvasGroup cg =  elem.GetComponent<CanvasGroup>();
		cg.alpha = 1.0f;
	}
	
	private void fadeOutGuiElement (RectTransform elem) {
		CanvasGroup cg =  elem.GetComponent<CanvasGroup>();
		float time = 0.2f;
		float delay = 0.0f;
		string ease = "easeInOutSine";
		// Fades from the current alpha, so an interrupted fade-in fades out from its partial
		// value.
		float from = cg.alpha;
		float to = 0.0f;
		
		// Activated so the tween on it can run even if the element was inactive; setGuiInvisible
		// is sent to the element when the fade ends.
		elem.gameObject.SetActive(true);
		
		iTween.ValueTo(elem.gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"time", time,
			"onUpdate", "setGuiAlpha",
			"delay", delay,
			"easeType", ease,
			"onComplete", "setGuiInvisible"
		));
		
	}
	
	
	/*
	 *	Screenshot
	 */
	
	private void ScreenshotSaved (string path) {
		Debug.Log("screenshot finished saving to " + path);
		
		_screenshotPath = "file://"+path;
		// The saved file is read back through a file request so that it arrives as a Texture2D.
		WWW www = new WWW(_screenshotPath);
		StartCoroutine(WaitForScreenshotLoaded(www));
	}
	
	private void showScreenshot (Texture2D texture) {
		fadeInGuiElement(ui_screen_screenshot);
		
		// Pivot at the bottom-left corner, 100 pixels per unit.
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0,0), 100);
		Image img = ui_screen_screenshot.GetComponent<Image> ();
		img.sprite = sprite;
		
		_screenshotTexture = texture;
		
		switchGameState("share");
	}
	
	private IEnumerator HideUI () {
		// The canvas stays off until the end of the current frame, so the UI is not rendered in
		// that frame; afterwards the saving dialog and a fully opaque flash appear.
		ui_canvas.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
		ui_canvas.gameObject.SetActive(true);
		
		ui_dialog_screenshot.gameObject.SetActive(true);
		showGuiElement(ui_screen_flash);
	}
	
	private IEnumerator WaitForScreenshotLoaded (WWW www) {
		// Both branches close the saving dialog and fade out the flash; only success shows the
		// preview and enters share, while failure keeps the state and shows the error dialog.
		yield return www;
		
		if (www.error == null) {
			ui_dialog_screenshot.gameObject.SetActive(false);
			fadeOutGuiElement(ui_screen_flash);
			showScreenshot(www.texture);
		} else {
			ui_dialog_screenshot.gameObject.SetActive(false);
			fadeOutGuiElement(ui_screen_flash);
			ui_dialog_error.setMessage("Fehler beim Laden des Screenshots");
		}
	}
	
	
	/*
	 *	3D model / tracker
	 */
	
	private void stopTracker() {
		// These toggle only the 3D model object.
		Torronix3DModel.SetActive(false);
	}
	private void startTracker() {
		Torronix3DModel.SetActive(true);
	}
	
	public string getGamestate() {
		return _gamestate;
	}
	
	/*
	 * 	detect device
	 */
	
	public static bool isSmallDevice() {
		
		// A dpi of zero or less counts as small.
		if (Screen.dpi <= 0) {
			return true;
		}

		// Screen diagonal in inches, over 6.5 counting as large: 1080x1920 at 440 dpi gives about
		// 2202.9 px, or 5.0 in, so it is small; 1536x2048 at 264 dpi gives 2560 px, or 9.7 in, so
		// it is not.
		float width2 = Screen.width * Screen.width;
		float height2 = Screen.height * Screen.height;
		float res = width2 + height2;
		res = Mathf.Sqrt(res);
		float inch = res / Screen.dpi;
		
		if (inch > 6.5) {
			return false;
		} else {
			return true;
		}
		
	}
	
}
