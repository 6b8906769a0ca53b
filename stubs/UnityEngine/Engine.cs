/**
 * Stand-in for the Unity engine (not Unity's code): the player loop, time, screen, input and application.
 * Engine holds the calls that the player and the tests use to drive it: register scenes and prefabs,
 * run one frame, send a pause; Input's touches, acceleration and mouse are what they set for the frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool buildingAsset;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static string nextScene;

		/** The live objects, in creation order. */
		public static GameObject[] Objects { get { return objects.ToArray(); } }

		public static void AddScene(string name, Action build) { scenes[name] = build; }

		/** A prefab is an asset: never live, never woken; Resources.Load(path) gives it. */
		public static GameObject AddPrefab(string path, params Type[] components) {
			buildingAsset = true;
			try {
				return prefabs[path] = new GameObject(path.Substring(path.LastIndexOf('/') + 1), components);
			} finally {
				buildingAsset = false;
			}
		}

		/** Runs one frame: Start and Update of every live active script, then a scene that LoadLevel asked for. */
		public static void Frame() {
			Time.time += Time.deltaTime;
			foreach(GameObject go in objects.ToArray()) {
				if(go.destroyed || !go.activeSelf) continue;
				foreach(Component c in go.components.ToArray()) {
					if(!(c is MonoBehaviour) || c.destroyed) continue;
					if(!c.started) {
						c.started = true;
						c.call("Start");
					}
					c.call("Update");
				}
			}
			if(nextScene != null) {
				string name = nextScene;
				nextScene = null;
				foreach(GameObject go in objects.ToArray()) if(!go.kept) Object.Destroy(go);
				scenes[name]();
			}
		}

		/** OnApplicationPause to every live script. */
		public static void Pause(bool pauseStatus) {
			foreach(GameObject go in objects.ToArray()) {
				foreach(Component c in go.components.ToArray()) if(c is MonoBehaviour) c.call("OnApplicationPause", pauseStatus);
			}
		}

		/** Destroys every live object, kept ones too, and clears the input: a fresh start for a test. */
		public static void Reset() {
			foreach(GameObject go in objects.ToArray()) Object.Destroy(go);
			nextScene = null;
			Input.touches = new Touch[0];
			Input.accelerationEvents = new AccelerationEvent[0];
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get { return 1f / 60; } }
	}

	public static class Screen {
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public struct AccelerationEvent {
		public Vector3 acceleration;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static AccelerationEvent[] accelerationEvents = new AccelerationEvent[0];
		/** The left mouse button: 1 went down, 2 held, 3 went up, 0 none. */
		public static int mouseButton;
		public static Vector3 mousePosition;

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButton == 1; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseButton != 0 && mouseButton != 3; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButton == 3; }
	}

	public enum SystemLanguage { English, Japanese }

	public static class Application {
		public static SystemLanguage systemLanguage {
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		/** The scene is built at the end of the frame. */
		public static void LoadLevel(string name) {
			Debug.Log("load scene " + name);
			Engine.nextScene = name;
		}

		public static void OpenURL(string url) { Debug.Log("open " + url); }
	}

	public static class Debug {
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}
}
