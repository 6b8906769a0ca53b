using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/** Boots the game as the player does and drives it; positions are centred screen pixels (y up). */
static class Game {
	/// <summary>
	/// Both writers are replaced on each boot, so count() and the error checks only see the current
	/// test's output.
	/// </summary>
	public static StringWriter Out, Err;

	/** Loads the logo scene, and then waits for the main scene unless told not to. */
	public static void boot(bool main = true, string lang = "en") {
		// Static fields outlive a test, so each boot clears them. Tests share this state, which is
		// why they run one at a time.
		Engine.Reset();
		Player.register();
		p_main.btnLock = false;
		p_main.useBtn = -1;
		p_main.delaySE = null;
		p_main.c_updateCnt = 0;
		GoogleAdScript.isShowInterstitial = false;
		GameUtil.resetTouchEvent();
		GameUtil.moveEventTicket = false;
		// Sets the starting language: a boot with "ja" shows the j_ pictures.
		CultureInfo.CurrentUICulture = new CultureInfo(lang);
		Out = new StringWriter();
		Err = new StringWriter();
		Console.SetOut(Out);
		Console.SetError(Err);
		Application.LoadLevel("s_logo");
		Engine.Frame();
		// The logo sound plays at about 1 s and the main scene loads by 1.85 s.
		if(main) Player.wait(1.85f);
	}

	/// <summary>
	/// Moves centred coordinates to the player's corner-based pixels on a 1024 by 768 screen, so
	/// tap(0, 0) lands at (512, 384).
	/// </summary>
	public static void tap(float x, float y) { Player.tap(x + 512, y + 384); }

	/** A page button, then the time it takes to act (0.2 s) and a page to slide out (0.5 s). */
	public static void press(float x, float y) {
		tap(x, y);
		// 0.2 + 0.5 = 0.7 s, plus 0.1 s to spare.
		Player.wait(0.8f);
	}

	public static void turn(int pages) {
		// The right-hand button at (460, -250) moves one page on.
		for(int i=0; i<pages; i++) press(460, -250);
	}

	/** The live active sprites' picture names. */
	public static List<string> sprites() {
		List<string> names = new List<string>();
		foreach(GameObject go in Engine.Objects) {
			SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
			// Inactive objects are skipped, so a hidden picture counts as gone.
			if(spr != null && spr.sprite != null && go.activeSelf) names.Add(spr.sprite.name);
		}
		return names;
	}

	public static GameObject find(string picture) {
		foreach(GameObject go in Engine.Objects) {
			SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
			// Unlike sprites(), this also finds inactive objects. It returns the first match, or
			// null when there is none.
			if(spr != null && spr.sprite != null && spr.sprite.name == picture) return go;
		}
		return null;
	}

	/** Taps piano key i at its centre. */
	public static void key(int i) {
		// A key is black when its top sits on the black-key row.
		bool black = p_main.POS_KEY_Y[i] == p_main.KB_BLK_Y;
		int w = black ? p_main.KB_BLK_W : p_main.KB_NML_W;
		int h = black ? p_main.KB_BLK_H : p_main.KB_NML_H;
		// Key positions are top-left corners measured down from the top of the screen, so this
		// takes the centre and flips y.
		tap(p_main.POS_KEY_X[i] + w/2 - 512, 384 - p_main.POS_KEY_Y[i] - h/2);
	}

	public static int count(string text) {
		// The number of pieces minus one is the number of matches: "a x b x" split on "x" gives 3
		// pieces, so 2.
		return Out.ToString().Split(text).Length - 1;
	}

	public static AudioSource[] tracks() { return SoundManager.getInstance().GetComponents<AudioSource>(); }
}
