/**
 * Stand-in for the Unity engine (not Unity's code): assets read from files, sound sources and saved records.
 * Resources/ in the output folder holds the assets: .png (Sprite or Texture2D, size from the PNG header),
 * .wav (AudioClip, length from its header), .txt (TextAsset). An AssetBundle is a folder read the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine {

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		internal static Texture2D fromPng(byte[] png) {
			Func<int, int> int32 = i => (png[i] << 24) | (png[i + 1] << 16) | (png[i + 2] << 8) | png[i + 3];
			return new Texture2D { width = int32(16), height = int32(20) };
		}
	}

	public class Sprite : Object {
		public Texture2D texture;
	}

	public class AudioClip : Object {
		public float length;
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type) {
			if(Engine.prefabs.TryGetValue(path, out GameObject prefab) && type.IsInstanceOfType(prefab)) return prefab;
			return loadFile(Path.Combine(AppContext.BaseDirectory, "Resources", path), type);
		}

		public static void UnloadUnusedAssets() { }

		internal static Object loadFile(string path, Type type) {
			string name = Path.GetFileName(path);
			if(type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(path + ".txt")) {
				return new TextAsset { name = name, text = File.ReadAllText(path + ".txt") };
			}
			if(File.Exists(path + ".png")) {
				Texture2D tex = Texture2D.fromPng(File.ReadAllBytes(path + ".png"));
				tex.name = name;
				if(type == typeof(Sprite)) return new Sprite { name = name, texture = tex };
				if(type.IsAssignableFrom(typeof(Texture2D))) return tex;
			}
			if(type.IsAssignableFrom(typeof(AudioClip)) && File.Exists(path + ".wav")) {
				byte[] b = File.ReadAllBytes(path + ".wav");
				float length = 0;
				for(int pos = 12; pos + 8 <= b.Length; pos += 8 + BitConverter.ToInt32(b, pos + 4)) {
					if(Encoding.ASCII.GetString(b, pos, 4) == "data") length = BitConverter.ToInt32(b, pos + 4) / (float)BitConverter.ToInt32(b, 28);
				}
				return new AudioClip { name = name, length = length };
			}
			return null;
		}
	}

	public class AssetBundle : Object {
		string folder;

		public static AssetBundle LoadFromFile(string path) {
			return Directory.Exists(path) ? new AssetBundle { name = Path.GetFileName(path), folder = path } : null;
		}

		public Object Load(string name, Type type) { return Resources.loadFile(Path.Combine(folder, name), type); }
	}

	/** A sound track. Play prints "play NAME"; a clip that does not loop stops when its length has passed. */
	public class AudioSource : Component {
		AudioClip m_clip;
		bool playing;
		float startTime;
		public bool loop;

		public AudioClip clip {
			get { return m_clip; }
			set {
				if(value != m_clip) Stop();
				m_clip = value;
			}
		}

		public bool isPlaying { get { return playing && (loop || Time.time - startTime < m_clip.length); } }

		public void Play() {
			Debug.Log("play " + m_clip.name);
			playing = true;
			startTime = Time.time;
		}

		public void Stop() { playing = false; }
	}

	/** Records, written by Save to a file in the output folder and read back on a later run. */
	public static class PlayerPrefs {
		static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> prefs = load();

		static Dictionary<string, string> load() {
			Dictionary<string, string> d = new Dictionary<string, string>();
			if(File.Exists(file)) {
				foreach(string line in File.ReadAllLines(file)) {
					int tab = line.IndexOf('\t');
					d[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
			}
			return d;
		}

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static int GetInt(string key) { return HasKey(key) && int.TryParse(prefs[key], out int v) ? v : 0; }
		public static void SetInt(string key, int value) { prefs[key] = value.ToString(); }
		public static string GetString(string key) { return HasKey(key) ? prefs[key] : ""; }
		public static void SetString(string key, string value) { prefs[key] = value; }

		public static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach(KeyValuePair<string, string> kv in prefs) sb.Append(kv.Key).Append('\t').Append(Uri.EscapeDataString(kv.Value)).Append('\n');
			File.WriteAllText(file, sb.ToString());
		}
	}

	/** Reads a file:// URL, or fetches an http(s) one, at once. */
	public class WWW {
		byte[] bytes;

		public WWW(string url) {
			if(url.StartsWith("file://")) {
				bytes = File.ReadAllBytes(url.Substring(7));
			} else {
				using(HttpClient client = new HttpClient()) bytes = client.GetByteArrayAsync(url).Result;
			}
		}

		public bool isDone { get { return true; } }
		public Texture2D texture { get { return Texture2D.fromPng(bytes); } }
	}
}
