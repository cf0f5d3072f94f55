// Stand-in for the Unity engine (UnityEngine): only the members the project calls. The host's frame
// loop is played by stubs/Player; Input is fed by it and GUI records each frame's draw calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class Object
	{
		public string name;
		/// <summary>
		/// Removes the object at once, where Unity delays destruction until the end of the current
		/// frame; no OnDestroy is called here.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null && obj is Component) {
				((Component)obj).gameObject.components_.Remove((Component)obj);
				return;
			}
			if (go != null) {
				GameObject.all_.Remove(go);
			}
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all_ = new List<GameObject>();
		internal readonly List<Component> components_ = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			all_.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components_.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				mb.Call("Awake");
				mb.started_ = false;
			}
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components_) {
				if (c is T) return (T)c;
			}
			return null;
		}

		public static GameObject Find(string name)
		{
			return all_.Find(g => g.name == name);
		}

		/// <summary>Unity's per-object message, as UnitySendMessage delivers it.</summary>
		public void SendMessage(string method, object value)
		{
			// A method that no component has is skipped silently, where Unity's default logs an
			// error for a message without a receiver.
			foreach (Component c in components_.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.Call(method, value);
			}
		}

		/// <summary>
		/// One engine frame for every live behaviour: Start once, then Update and coroutines; then
		/// the input moves on and what the frame drew is recorded.
		/// </summary>
		public static void RunFrame()
		{
			foreach (GameObject go in all_.ToArray()) {
				foreach (Component c in go.components_.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (!mb.started_) {
						mb.started_ = true;
						mb.Call("Start");
					}
					mb.Call("Update");
					mb.StepCoroutines();
				}
			}
			Input.EndFrame();
			GUI.EndFrame();
		}

		public static void Quit()
		{
			foreach (GameObject go in all_.ToArray()) {
				foreach (Component c in go.components_.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) mb.Call("OnApplicationQuit");
				}
			}
			all_.Clear();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Coroutine
	{
		internal IEnumerator routine_;
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public class MonoBehaviour : Component
	{
		internal bool started_;
		private readonly List<Coroutine> coroutines_ = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine_ = routine };
			if (routine.MoveNext()) {
				coroutines_.Add(c);
			}
			return c;
		}

		internal void StepCoroutines()
		{
			foreach (Coroutine c in coroutines_.ToArray()) {
				// Each step runs one frame later whatever the routine yields, where Unity waits
				// according to the yielded value (seconds, end of frame).
				if (!c.routine_.MoveNext()) {
					coroutines_.Remove(c);
				}
			}
		}

		internal void Call(string method, params object[] args)
		{
			System.Reflection.MethodInfo m = GetType().GetMethod(method,
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
				null, Array.ConvertAll(args, a => a == null ? typeof(object) : a.GetType()), null);
			if (m == null && args.Length == 0) return;
			if (m == null) {
				m = GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (m == null) return;
			}
			try {
				m.Invoke(this, args);
			} catch (System.Reflection.TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 320 by 480 and writable here; in Unity these report the window's size and are
		/// read-only.
		/// </summary>
		public static int width = 320;
		public static int height = 480;
	}

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static int targetFrameRate = -1;
		public static string productName = "racingteam";
		public static string identifier = "jp.racingteam";
		public static void OpenURL(string url)
		{
			Console.WriteLine("[browser] " + url);
		}
		public static void Quit()
		{
			// Only sets the flag, where Unity closes the player.
			quitRequested = true;
		}
		/// <summary>Set by Quit; the Player ends its loop on it.</summary>
		public static bool quitRequested;
	}

	public enum KeyCode
	{
		None, Return, Escape, Space, Backspace,
		LeftArrow, UpArrow, RightArrow, DownArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, E, Z, F1, F2, F3, F4
	}

	/// <summary>The legacy input manager, fed by the Player (SetKey, SetMouse) and advanced by EndFrame.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> keys_ = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> lastKeys_ = new HashSet<KeyCode>();
		private static bool mouse_, lastMouse_;

		public static Vector3 mousePosition;
		public static Vector2 mouseScrollDelta;

		public static bool GetKey(KeyCode key) { return keys_.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys_.Contains(key) && !lastKeys_.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouse_; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouse_ && !lastMouse_; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse_ && lastMouse_; }
		/// <summary>
		/// Every axis but the scroll wheel reads 0 here.
		/// </summary>
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? mouseScrollDelta.y : 0f; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) keys_.Add(key); else keys_.Remove(key);
		}

		public static void SetMouse(bool down, float x, float y)
		{
			mouse_ = down;
			mousePosition = new Vector3(x, y, 0);
		}

		public static void EndFrame()
		{
			lastKeys_.Clear();
			lastKeys_.UnionWith(keys_);
			lastMouse_ = mouse_;
		}
	}

	/// <summary>The device's preferences: what is set is kept from one start to the next, a "key, tab, value" line each in prefs.txt of the save folder.</summary>
	public static class PlayerPrefs
	{
		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Read().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			System.IO.File.WriteAllLines(PrefsFile(), System.Linq.Enumerable.Select(prefs, p => p.Key + "\t" + p.Value));
		}

		private static string PrefsFile()
		{
			return System.IO.Path.Combine(Application.persistentDataPath, "prefs.txt");
		}

		private static Dictionary<string, string> Read()
		{
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (System.IO.File.Exists(PrefsFile())) {
				foreach (string line in System.IO.File.ReadAllLines(PrefsFile())) {
					string[] kv = line.Split('\t', 2);
					prefs[kv[0]] = kv.Length > 1 ? kv[1] : "";
				}
			}
			return prefs;
		}
	}

	public static class ScreenCapture
	{
		/// <summary>The screenshot is the last frame's draw list, one line a call.</summary>
		public static void CaptureScreenshot(string filename)
		{
			// Writes a text file, not the PNG image Unity writes.
			System.IO.File.WriteAllLines(filename, GUI.Drawn);
		}
	}

	public class Texture
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	/// <summary>
	/// The renderer: records each call of the frame (text with position, images, filled boxes) in
	/// Drawn, which the Player prints for its `screen` command.
	/// </summary>
	public static class GUI
	{
		public static Color color = new Color(1, 1, 1, 1);
		public static readonly List<string> Drawn = new List<string>();
		private static readonly List<string> frame_ = new List<string>();

		public static void Label(Rect position, string text)
		{
			frame_.Add((int)position.x + "," + (int)position.y + " " + text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			frame_.Add((int)position.x + "," + (int)position.y + " [image " + (int)position.width + "x" + (int)position.height + "]");
		}

		public static void Box(Rect position)
		{
			// Only counted here: a box adds no entry to the frame's draw list, unlike Unity, where
			// it is drawn.
			boxes++;
		}

		/// <summary>Filled boxes drawn in the last frame.</summary>
		public static int boxes;

		/// <summary>Closes a frame: what it drew becomes Drawn.</summary>
		public static void EndFrame()
		{
			if (frame_.Count == 0 && boxes == 0) return;
			Drawn.Clear();
			Drawn.AddRange(frame_);
			frame_.Clear();
			boxes = 0;
		}
	}
}
