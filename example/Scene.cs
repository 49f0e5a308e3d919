// The engine's part for the scripts: builds the scene that they find or are given, plays frames of
// 1/30 s and hands them the user's input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// Builds the whole object tree in its constructor, then turns each text command into input, a
/// tracker report or a message and plays frames; show reads one object back as a line of text.
/// </summary>
public class Scene {
	/// <summary>
	/// Maps a name to the first object made with it, inactive ones included. Later objects with the
	/// same name, such as the many copy and scrollRect children, can only be reached by a path
	/// through a parent with a unique name.
	/// </summary>
	private Dictionary<string, GameObject> _objects = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// A tablet's screen (1536x2048 at 264 dpi) or a phone's (1080x1920 at 440 dpi); MarkerEmail posts
	/// to submitUrl. The first frame is played.
	/// </summary>
	public Scene (bool phone, string submitUrl) {
		// GameObject.all and the engine's lists are static, so objects, coroutines, fingers and
		// screenshot listeners left from an earlier scene would otherwise still be played.
		Engine.Reset();
		Screen.width = phone ? 1080 : 1536;
		Screen.height = phone ? 1920 : 2048;
		Screen.dpi = phone ? 440 : 264;
		// The canvas is laid out in tablet units. On a phone the scale is 1080 / 1536 = 0.703125,
		// which makes the canvas 1536 x 2730.67 units, so the scripts see a width of 1536 on both
		// screens.
		float scale = Screen.width / 1536f;
		
		GameController game = add("GameController", null, typeof(GameController)).GetComponent<GameController>();
		RectTransform canvas = rect(add("UICanvas", null, typeof(RectTransform), typeof(Canvas)));
		canvas.localScale = new Vector3(scale, scale, scale);
		canvas.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
		game.ui_canvas = canvas.GetComponent<Canvas>();
		// Each public RectTransform field of GameController gets a canvas child with the field's
		// name. The names that find is given below must therefore be field names, or find throws.
		foreach (FieldInfo f in typeof(GameController).GetFields().Where(f => f.FieldType == typeof(RectTransform))) {
			f.SetValue(game, rect(add(f.Name, canvas, typeof(RectTransform), typeof(onUpdateGui), typeof(CanvasGroup))));
		}
		// Dialogs start off screen at x -3000, the menu button at x -90 and the menu items at y
		// -90. A later position of 0 or 90 means a script has moved the object.
		foreach (string d in new[] { "ui_dialog_start", "ui_dialog_marker", "ui_dialog_help", "ui_dialog_share" }) {
			rect(find(d)).anchoredPosition = new Vector2(-3000, 0);
		}
		rect(find("ui_btn_menu")).anchoredPosition = new Vector2(-90, 0);
		foreach (string b in new[] { "back", "xc90", "highlight", "www", "screenshot", "help", "share" }) {
			rect(find("ui_btn_" + b)).anchoredPosition = new Vector2(0, -90);
		}
		find("ui_screen_flash").SetActive(false);
		find("ui_dialog_screenshot").SetActive(false);
		find("ui_screen_screenshot").AddComponent<Image>();
		find("ui_screen_screenshot").AddComponent<Screenshot>();
		// The help dialog's copy is the first object named copy, so a bare find("copy") returns
		// it.
		add("copy", add("scrollRect", game.ui_dialog_help, typeof(RectTransform)).transform, typeof(RectTransform));
		add("image", game.ui_screen_start, typeof(RectTransform), typeof(Image), typeof(ResizeImage)).GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 500);
		game.ui_dialog_error = add("ui_dialog_error", canvas, typeof(RectTransform), typeof(DialogError)).GetComponent<DialogError>();
		add("copy", game.ui_dialog_error.transform, typeof(RectTransform), typeof(Text));
		
		MarkerEmail mail = game.ui_dialog_marker.gameObject.AddComponent<MarkerEmail>();
		mail.gameController = game.transform;
		mail.emailInput = add("emailInput", game.ui_dialog_marker, typeof(RectTransform), typeof(InputField), typeof(Image), typeof(InputFieldEvents)).GetComponent<InputField>();
		mail.emailInput.GetComponent<InputFieldEvents>().inputField = mail.emailInput;
		mail.submitButton = add("btn_submit", game.ui_dialog_marker, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
		mail.dialogSend = rect(add("ui_dialog_send", canvas, typeof(RectTransform)));
		mail.dialogSend.gameObject.SetActive(false);
		mail.dialogError = game.ui_dialog_error;
		mail._submitURL = submitUrl;
		
		// Gives the screen a Subsite with three panels, named e.g. xc90_1 to xc90_3.
		addFeatures(game.ui_screen_xc90, "xc90", canvas);
		addFeatures(game.ui_screen_highlights, "highlights", canvas);
		
		game.ARCamera = add("ARCamera", null, typeof(Camera)).GetComponent<Camera>();
		game.ARImageTracker = add("ARImageTracker", null);
		Transform strasse = add("marker_strasse", game.ARImageTracker.transform, typeof(TrackableBehaviour), typeof(DefaultTrackableEventHandler)).transform;
		add("marker_wald", game.ARImageTracker.transform, typeof(TrackableBehaviour), typeof(DefaultTrackableEventHandler));
		game.TorronixRotator = add("TorronixRotator", strasse, typeof(TorronixControl), typeof(TorronixPinchZoom));
		game.Torronix3DModel = add("Torronix3DModel", game.TorronixRotator.transform, typeof(Renderer), typeof(Collider));
		strasse.GetComponent<DefaultTrackableEventHandler>().rotaterStrasse = game.TorronixRotator.transform;
		game.TorronixRotator.GetComponent<TorronixControl>()._rotater = game.TorronixRotator;
		game.TorronixRotator.GetComponent<TorronixControl>()._gameController = game;
		game.TorronixRotator.GetComponent<TorronixPinchZoom>().ZoomObject = game.TorronixRotator.transform;
		
		// Plays the first frame so every behaviour on an active object has run Start before the
		// first command. Behaviours below inactive objects start in the first frame that finds
		// them active.
		Engine.Frame();
	}
	
	// Three made-up panels: the second with a video, the third with text longer than its box.
	private void addFeatures (RectTransform screen, string name, RectTransform canvas) {
		Subsite subsite = screen.gameObject.AddComponent<Subsite>();
		subsite.canvas = canvas.GetComponent<Canvas>();
		subsite.featuresContainer = rect(add(name + "_features", screen, typeof(RectTransform), typeof(onUpdateGui)));
		subsite.features = new FeatureElement[3];
		// Only the second panel (i == 1) has a video and only the third (i == 2) a scrollbar. The
		// third panel's 20 lines give a preferredHeight of 20 x 40 = 800, above the scrollRect's
		// 400, while 3 lines give 120.
		for (int i = 0; i < 3; i++) {
			FeatureElement f = subsite.features[i] = add(name + "_" + (i + 1), subsite.featuresContainer, typeof(RectTransform), typeof(FeatureElement)).GetComponent<FeatureElement>();
			add("visual", f.transform, typeof(RectTransform), typeof(Image));
			add("btn_video", f.transform, typeof(RectTransform), typeof(Button));
			Transform panel = add("infopanel", add("panelContainer", f.transform, typeof(RectTransform)).transform, typeof(RectTransform), typeof(Animator), typeof(Image), typeof(Infopanel)).transform;
			add("btn_plus", panel, typeof(RectTransform), typeof(Button));
			add("btn_minus", panel, typeof(RectTransform), typeof(Button));
			add("scrollbar", panel, typeof(RectTransform), typeof(Scrollbar));
			add("headline", panel, typeof(RectTransform), typeof(Text));
			GameObject scrollRect = add("scrollRect", panel, typeof(RectTransform), typeof(ScrollRect));
			rect(scrollRect).sizeDelta = new Vector2(1000, 400);
			scrollRect.GetComponent<ScrollRect>().content = rect(add("copy", scrollRect.transform, typeof(RectTransform), typeof(Text)));
			f.isInfopanel = true;
			f.isVideo = i == 1;
			f.videoName = name + ".mp4";
			f.isScrollbar = i == 2;
			f.headline = "Merkmal " + (i + 1);
			f.richText = string.Join("\n", Enumerable.Repeat("Ein Satz über den Torronix XC90.", i == 2 ? 20 : 3));
		}
	}
	
	/// <summary>
	/// A null parent leaves the object at the root. The constructor puts every object into
	/// GameObject.all, so the engine plays it even when TryAdd keeps an earlier object of that
	/// name.
	/// </summary>
	private GameObject add (string name, Component parent, params Type[] components) {
		GameObject g = new GameObject(name, components);
		g.transform.parent = parent?.transform;
		_objects.TryAdd(name, g);
		return g;
	}
	
	private static RectTransform rect (GameObject g) {
		return g.GetComponent<RectTransform>();
	}
	
	// An object by name, inactive ones too, or by a path a/b below one.
	public GameObject find (string path) {
		// Splits into at most two parts. For ui_dialog_help/scrollRect/copy, ui_dialog_help is
		// looked up by name and scrollRect/copy is walked through its children. An unknown first
		// name throws; an unknown child gives null.
		string[] names = path.Split('/', 2);
		GameObject g = _objects.TryGetValue(names[0], out GameObject found) ? found : throw new ArgumentException("no object " + names[0]);
		return names.Length > 1 ? g.transform.FindChild(names[1])?.gameObject : g;
	}
	
	/// <summary>
	/// Runs one command line, then plays a frame (wait plays its frames instead).
	/// </summary>
	public void Run (string line) {
		// Runs of spaces count as one. rest rejoins the words from the third on, so
		// "ui_dialog_error setMessage Etwas ging schief" passes "Etwas ging schief". With two
		// words or fewer, rest is null.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = w.Length > 2 ? string.Join(" ", w.Skip(2)) : null;
		// Each word after the first is parsed with a dot as decimal point; a word that is not a
		// number counts as 0.
		float[] numbers = w.Skip(1).Select(n => float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0).ToArray();
		switch (w[0]) {
			case "type":
				find(w[1]).GetComponent<InputField>().text = rest ?? "";
			break;
			case "touch":
				// Consecutive pairs become fingers: touch 10 20 30 40 gives (10, 20) and (30, 40).
				// An odd last number is dropped, and touch alone lifts every finger. The fingers
				// stay until the next touch.
				Input.fingers = Enumerable.Range(0, numbers.Length / 2).Select(i => new Vector2(numbers[2 * i], numbers[2 * i + 1])).ToArray();
			break;
			case "mouse":
				Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
			break;
			case "track":
				find(w[1]).GetComponent<TrackableBehaviour>().Report(Enum.Parse<TrackableBehaviour.Status>(w[2]));
			break;
			case "wait":
				// Plays one frame fewer than the time asks for, because the frame after the switch
				// completes it. wait 2 gives 59 + 1 = 60 frames, wait 0.3 gives 8 + 1 = 9, and
				// wait 0 still plays one.
				for (int i = (int)Math.Round(numbers[0] * 30); i > 1; i--) {
					Engine.Frame();
				}
			break;
			case "show":
				Console.WriteLine(show(w[1]));
			break;
			default:
				// Any other first word names an object: GameController clickButton start calls
				// clickButton on its behaviours with "start".
				find(w[0]).SendMessage(w[1], rest);
			break;
		}
		// Start, Update and coroutines see each command's input or message before the next line is
		// read.
		Engine.Frame();
	}
	
	/// <summary>
	/// Reports activeSelf, which ignores inactive parents, then adds a part for each component
	/// found; Text and InputField both print as text.
	/// </summary>
	public string show (string name) {
		GameObject g = find(name);
		List<string> s = new List<string> { name + ": " + (g.activeSelf ? "active" : "inactive") };
		if (g.transform is RectTransform r) {
			s.Add("position " + format(r.anchoredPosition.x, r.anchoredPosition.y) + ", size " + format(r.sizeDelta.x, r.sizeDelta.y));
		}
		Vector3 scale = g.transform.localScale, angles = g.transform.localEulerAngles;
		s.Add("scale " + format(scale.x, scale.y, scale.z) + ", rotation " + format(angles.x, angles.y, angles.z));
		if (g.GetComponent<CanvasGroup>() is CanvasGroup group) {
			s.Add("alpha " + format(group.alpha));
		}
		if (g.GetComponent<Text>() is Text text) {
			s.Add("text \"" + text.text + "\"");
		}
		if (g.GetComponent<InputField>() is InputField input) {
			s.Add("text \"" + input.text + "\"");
		}
		if (g.GetComponent<Image>() is Image image) {
			s.Add("colour " + format(image.color.r, image.color.g, image.color.b, image.color.a) + (image.sprite ? ", sprite " + format(image.sprite.rect.width, image.sprite.rect.height) : ""));
		}
		foreach (Behaviour b in new Behaviour[] { g.GetComponent<Renderer>(), g.GetComponent<Collider>() }.Where(b => b)) {
			s.Add(b.GetType().Name + " " + (b.enabled ? "enabled" : "disabled"));
		}
		if (g.GetComponent<Animator>() is Animator animator) {
			s.Add("animator " + (animator.state ?? "none"));
		}
		if (g.GetComponent<GameController>() is GameController game) {
			s.Add("state " + game.getGamestate());
		}
		return string.Join(", ", s);
	}
	
	private static string format (params float[] values) {
		// Adding 0f turns -0 into 0, so a value that reached zero from below prints as 0. At most
		// two decimals are kept: format(1536, 2730.6667) gives (1536, 2730.67), and a single value
		// gets no brackets.
		string text = string.Join(", ", values.Select(v => (v + 0f).ToString("0.##", CultureInfo.InvariantCulture)));
		return values.Length > 1 ? "(" + text + ")" : text;
	}
}
