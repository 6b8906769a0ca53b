using UnityEngine;
using System;
using System.Globalization;

/**
 * The start: does the Unity player's part, which the missing scenes and prefabs did in Unity.
 * Registers the scenes s_logo and s_main and the prefabs prefGU and prefSM, loads s_logo, and runs
 * frames of 1/60 s as a phone would, with the touches and shakes read from standard input:
 * wait S / tap X Y / drag X1 Y1 X2 Y2 / shake / pause / resume / screen
 * (screen pixels, origin at the bottom left of the 1024x768 screen).
 */
public class Player {

	/** The scenes and prefabs that Unity's editor held. */
	public static void register() {
		Engine.AddScene("s_logo", () => new GameObject("logo", typeof(p_logo)));
		Engine.AddScene("s_main", () => new GameObject("main", typeof(p_main), typeof(GoogleAdScript)));
		Engine.AddPrefab("Prefab/prefGU", typeof(GameUtil));
		// tracks BGM, JGL, BOM, SE, SE
		Engine.AddPrefab("Prefab/prefSM", typeof(SoundManager), typeof(AudioSource), typeof(AudioSource),
			typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
	}

	public static void wait(float sec) {
		for(int i=0; i<Math.Round(sec*60); i++) Engine.Frame();
	}

	public static void touch(TouchPhase phase, float x, float y) {
		Input.touches = new Touch[] { new Touch { phase = phase, position = new Vector2(x, y) } };
		Engine.Frame();
		Input.touches = new Touch[0];
	}

	public static void tap(float x, float y) {
		touch(TouchPhase.Began, x, y);
		touch(TouchPhase.Ended, x, y);
	}

	/** Begins at 1, moves to 2 over 0.2 s, and ends. */
	public static void drag(float x1, float y1, float x2, float y2) {
		touch(TouchPhase.Began, x1, y1);
		for(int i=1; i<=12; i++) touch(TouchPhase.Moved, x1 + (x2-x1)*i/12, y1 + (y2-y1)*i/12);
		touch(TouchPhase.Ended, x2, y2);
	}

	/** The z acceleration changes sign every 3 frames, 8 times. */
	public static void shake() {
		for(int i=0; i<27; i++) {
			float z = (i/3 % 2 == 0) ? 1 : -1;
			Input.accelerationEvents = new AccelerationEvent[] { new AccelerationEvent { acceleration = new Vector3(0, 0, z) } };
			Engine.Frame();
		}
		Input.accelerationEvents = new AccelerationEvent[0];
	}

	/** LAYER NAME X Y ALPHA for each active sprite, in creation order. */
	public static void screen() {
		foreach(GameObject go in Engine.Objects) {
			SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
			if(spr == null || !go.activeSelf) continue;
			Vector3 p = go.transform.localPosition;
			string name = (spr.sprite != null) ? spr.sprite.name : go.name;
			Console.WriteLine(string.Join(" ", spr.sortingLayerName, name, num(p.x), num(p.y), num(spr.color.a)));
		}
	}

	static string num(float f) {
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static void Main() {
		register();
		Application.LoadLevel("s_logo");
		string line;
		while((line = Console.ReadLine()) != null) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(w.Length == 0) continue;
			float[] a = Array.ConvertAll(w[1..], s => float.Parse(s, CultureInfo.InvariantCulture));
			switch(w[0]) {
				case "wait": wait(a[0]); break;
				case "tap": tap(a[0], a[1]); break;
				case "drag": drag(a[0], a[1], a[2], a[3]); break;
				case "shake": shake(); break;
				case "pause": Engine.Pause(true); break;
				case "resume": Engine.Pause(false); break;
				case "screen": screen(); break;
				default: Console.Error.WriteLine("unknown command: " + line); break;
			}
		}
	}
}
