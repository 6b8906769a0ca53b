/**
 * Stand-in for the Unity engine (not Unity's code): the object model and life cycle that the scripts use.
 * GameObjects live in the scene in creation order; a live active object's scripts get Awake when added
 * or instantiated, Start before their first Update, then Update once a frame (Engine.Frame).
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		/** A destroyed object compares equal to null, as in Unity. */
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return (aNull || bNull) ? aNull == bNull : (object)a == (object)b;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/** Clones a prefab or a live GameObject into the scene (each component a new copy) and wakes the copy. */
		public static Object Instantiate(Object original) {
			GameObject src = (GameObject)original;
			GameObject go = new GameObject(src.name, true);
			foreach(Component c in src.components) {
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				copy.started = false;
				go.components.Add(copy);
			}
			go.activeSelf = src.activeSelf;
			foreach(Component c in go.components.ToArray()) go.wake(c);
			return go;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject go = (GameObject)Instantiate(original);
			go.transform.localPosition = position;
			return go;
		}

		public static void Destroy(Object obj) {
			if(obj is GameObject go) {
				Engine.objects.Remove(go);
				foreach(Component c in go.components) c.destroyed = true;
			}
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = (target is Component c) ? c.gameObject : (GameObject)target;
			go.kept = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool live, kept;
		public bool activeSelf { get; internal set; } = true;

		public Transform transform { get { return GetComponent<Transform>(); } }

		public GameObject(string name, params Type[] components) : this(name, !Engine.buildingAsset) {
			AddComponent(typeof(Transform));
			foreach(Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool live) {
			this.name = name;
			this.live = live;
			if(live) Engine.objects.Add(this);
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			wake(c);
			return c;
		}

		internal void wake(Component c) {
			if(live && activeSelf && c is MonoBehaviour) c.call("Awake");
		}

		public T GetComponent<T>() {
			foreach(Component c in components) if(c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach(Component c in components) if(c is T t) list.Add(t);
			return list.ToArray();
		}

		public void SetActive(bool value) { activeSelf = value; }
	}

	public class Component : Object {
		internal GameObject gameObject;
		internal bool started;

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

		/** Calls a script's message method (Awake, Start, Update, OnApplicationPause) if it has one. */
		internal void call(string message, params object[] args) {
			MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m != null) m.Invoke(this, args);
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class MonoBehaviour : Component {
		public static void print(object message) { Debug.Log(message); }
	}

	public class Renderer : Component {
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute {
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
