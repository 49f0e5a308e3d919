// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): the members
// that the scripts call, and Engine, the host's part that plays the frames as Unity's loop does.
// Nothing is drawn: the renderer, the camera and the devices are stand-ins that print what they do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using BigGustave;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		
		public static implicit operator bool (Object o) {
			return o != null;
		}
	}
	
	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		
		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		
		public GameObject (string name, params Type[] components) {
			this.name = name;
			transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type t in components.Where(t => t != typeof(RectTransform))) {
				AddComponent(t);
			}
			all.Add(this);
		}
		
		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		
		public void SetActive (bool value) {
			activeSelf = value;
		}
		
		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		
		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}
		
		public T GetComponent<T> () {
			return components.OfType<T>().FirstOrDefault();
		}
		
		// Active objects only, as in Unity.
		public static GameObject Find (string name) {
			return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		
		// Calls the method of that name, public or not, on each behaviour of the object; a method
		// that takes a parameter gets value.
		public void SendMessage (string methodName, object value = null) {
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) {
					m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { value });
					received = true;
				}
			}
			if (!received) {
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
			}
		}
	}
	
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		
		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}
		
		// The object itself and all below it.
		public T[] GetComponentsInChildren<T> (bool includeInactive) {
			return transform.selfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		}
	}
	
	// One rotation a transform: the scene's parents don't turn, so local and world rotation agree.
	public class Transform : Component {
		private Transform _parent;
		private List<Transform> _children = new List<Transform>();
		
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;
		
		public Vector3 localEulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}
		
		public Transform parent {
			get { return _parent; }
			set {
				_parent?._children.Remove(this);
				_parent = value;
				_parent?._children.Add(this);
			}
		}
		
		// A path of child names, a/b; inactive children are found too.
		public Transform FindChild (string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t?._children.FirstOrDefault(c => c.name == n);
			}
			return t;
		}
		
		internal IEnumerable<Transform> selfAndDescendants () {
			return new[] { this }.Concat(_children.SelectMany(c => c.selfAndDescendants()));
		}
	}
	
	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
	
	public class Behaviour : Component {
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour {
		internal bool started;
		
		public void StartCoroutine (IEnumerator routine) {
			Engine.step(routine);
		}
	}
	
	/// <summary>
	/// The host's part: each frame Start once for every behaviour that is active in the hierarchy and
	/// not yet started, then Update for the started ones, then the coroutines resume: a yielded WWW
	/// when it is done (the frame waits for it), null in the next frame, WaitForEndOfFrame at the end
	/// of the frame.
	/// </summary>
	public static class Engine {
		private static List<(IEnumerator routine, int frame)> _waiting = new List<(IEnumerator, int)>();
		private static int _frame;
		
		public static void Reset () {
			GameObject.all.Clear();
			_waiting.Clear();
			Input.fingers = new Vector2[0];
			Input.Frame();
			ScreenshotManager.clear();
		}
		
		public static void Frame () {
			_frame++;
			Input.Frame();
			foreach (MonoBehaviour b in behaviours().Where(b => !b.started)) {
				if (isLive(b)) {
					b.started = true;
					call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours().Where(b => b.started)) {
				if (isLive(b)) {
					call(b, "Update");
				}
			}
			resume(false);
			resume(true);
		}
		
		internal static void step (IEnumerator routine) {
			if (routine.MoveNext()) {
				_waiting.Add((routine, _frame));
			}
		}
		
		private static void resume (bool endOfFrame) {
			foreach (var w in _waiting.ToList()) {
				if ((w.routine.Current is WaitForEndOfFrame) == endOfFrame && (endOfFrame || w.frame < _frame)) {
					_waiting.Remove(w);
					(w.routine.Current as WWW)?.wait();
					step(w.routine);
				}
			}
		}
		
		private static List<MonoBehaviour> behaviours () {
			return GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}
		
		private static bool isLive (MonoBehaviour b) {
			return b.enabled && b.gameObject.activeInHierarchy;
		}
		
		private static void call (MonoBehaviour b, string method) {
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
		}
	}
	
	public record struct Vector2 (float x, float y) {
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	}
	
	public record struct Vector3 (float x, float y, float z);
	
	public record struct Quaternion (float x, float y, float z, float w) {
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		
		// Unity's order: z first, then x, then y.
		public static Quaternion Euler (float x, float y, float z) {
			return axis(0, 1, 0, y) * axis(1, 0, 0, x) * axis(0, 0, 1, z);
		}
		
		private static Quaternion axis (float x, float y, float z, float degrees) {
			float s = (float)Math.Sin(degrees * Math.PI / 360), c = (float)Math.Cos(degrees * Math.PI / 360);
			return new Quaternion(x * s, y * s, z * s, c);
		}
		
		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		
		// Degrees from 0 to 360, read off the rotation matrix.
		public Vector3 eulerAngles {
			get {
				double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
				double ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				double ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(degrees(ex), degrees(ey), degrees(ez));
			}
		}
		
		private static float degrees (double radians) {
			return (float)((radians * 180 / Math.PI + 360) % 360);
		}
	}
	
	public record struct Color (float r, float g, float b, float a) {
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
	}
	
	public record struct Rect (float x, float y, float width, float height);
	
	public static class Mathf {
		public static int Abs (int value) { return Math.Abs(value); }
		public static float Floor (float f) { return (float)Math.Floor(f); }
		public static float Ceil (float f) { return (float)Math.Ceiling(f); }
		public static float Sqrt (float f) { return (float)Math.Sqrt(f); }
		public static float Max (float a, float b) { return Math.Max(a, b); }
		public static float Min (float a, float b) { return Math.Min(a, b); }
	}
	
	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}
	
	public static class Time {
		public static float deltaTime = 1f / 30f;
	}
	
	// Set by the host to the device's screen.
	public static class Screen {
		public static int width;
		public static int height;
		public static float dpi;
	}
	
	public struct Touch {
		public Vector2 position;
		public Vector2 deltaPosition;
	}
	
	public static class Input {
		// The host's: where the fingers are now and where the pointer is.
		public static Vector2[] fingers = new Vector2[0];
		public static Vector3 mousePosition;
		
		private static Vector2[] _previous = new Vector2[0];
		
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		
		public static Touch GetTouch (int index) {
			return touches[index];
		}
		
		// A finger's deltaPosition is its move since the previous frame; a new finger has none.
		internal static void Frame () {
			touches = fingers.Select((p, i) => new Touch { position = p, deltaPosition = i < _previous.Length ? p - _previous[i] : Vector2.zero }).ToArray();
			_previous = fingers;
		}
	}
	
	public class Texture2D : Object {
		public int width { get; private set; }
		public int height { get; private set; }
		
		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}
	}
	
	public class Sprite : Object {
		public Rect rect { get; private set; }
		
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { rect = rect };
		}
	}
	
	public class Canvas : Behaviour {}
	public class Camera : Behaviour {}
	public class Renderer : Behaviour {}
	public class Collider : Behaviour {}
	
	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
	}
	
	// The animation clips are art that is missing: Play records the state and prints it.
	public class Animator : Behaviour {
		public string state { get; private set; }
		
		public void Play (string stateName) {
			state = stateName;
			Debug.Log("Animator " + name + " plays " + stateName);
		}
	}
	
	public class TextAreaAttribute : Attribute {
		public TextAreaAttribute (int minLines, int maxLines) {}
	}
	
	public enum TouchScreenKeyboardType { EmailAddress }
	public enum FullScreenMovieControlMode { Full }
	
	public static class Application {
		public static void OpenURL (string url) {
			Debug.Log("Application.OpenURL " + url);
		}
	}
	
	public static class Handheld {
		public static void PlayFullScreenMovie (string path, Color bgColor, FullScreenMovieControlMode controlMode) {
			Debug.Log("Handheld.PlayFullScreenMovie " + path);
		}
	}
	
	public class WaitForEndOfFrame {}
	
	public class WWWForm {
		internal Dictionary<string, string> fields = new Dictionary<string, string>();
		
		public void AddField (string fieldName, string value) {
			fields[fieldName] = value;
		}
	}
	
	/// <summary>
	/// GET, or POST of the form's fields, over HTTP; a file:// URL is read from disk and its PNG
	/// decoded into texture. error is null on success, else the failure's text.
	/// </summary>
	public class WWW {
		private static HttpClient _client = new HttpClient();
		private Task _task;
		
		public string error { get; private set; }
		public Texture2D texture { get; private set; }
		
		public WWW (string url) : this(url, null) {}
		
		public WWW (string url, WWWForm form) {
			_task = Task.Run(() => load(url, form));
		}
		
		private async Task load (string url, WWWForm form) {
			try {
				if (url.StartsWith("file://")) {
					Png png = Png.Open(File.ReadAllBytes(url.Substring("file://".Length)));
					texture = new Texture2D(png.Width, png.Height);
				} else {
					HttpResponseMessage answer = form == null ? await _client.GetAsync(url) : await _client.PostAsync(url, new FormUrlEncodedContent(form.fields));
					if (!answer.IsSuccessStatusCode) {
						error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}
		
		internal void wait () {
			_task.Wait();
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
	
	public class Image : Graphic {
		public Sprite sprite;
	}
	
	// A line is 40 units high.
	public class Text : Graphic {
		public string text = "";
		public float preferredHeight { get { return text.Split('\n').Length * 40f; } }
	}
	
	public class Button : MonoBehaviour {}
	public class Scrollbar : MonoBehaviour {}
	
	public class ScrollRect : MonoBehaviour {
		public RectTransform content;
	}
	
	public class InputField : MonoBehaviour {
		public string text = "";
		public TouchScreenKeyboardType keyboardType;
		public Image image { get { return GetComponent<Image>(); } }
	}
}

namespace UnityEngine.EventSystems {
	public interface IPointerClickHandler {
		void OnPointerClick (PointerEventData eventData);
	}
	
	public class PointerEventData {}
}
