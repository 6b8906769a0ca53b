/*
 * Checks the rules that the jobs rest on: note matching, swipe directions and touch boxes, j_
 * picture swapping, and record arithmetic, each on a freshly booted game.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/** The rules that the jobs rest on, related cases grouped. */
public class RuleTests {

	/// <summary>
	/// Waits 0.6 s after the last key, the time by which applause arrives in the keyboard job.
	/// </summary>
	static void play(List<int> keys) {
		foreach(int k in keys) Game.key(k);
		Player.wait(0.6f);
	}

	[Fact]
	public void noteCheckForgivesTwoWrongOrAFewExtraNotesButNotMore() {
		Game.boot();
		Game.turn(5);
		List<int> melody = new List<int>(p_main.lstAns);
		List<int> twoWrong = new List<int>(melody);
		twoWrong[0] = twoWrong[1] = 0;	// key 0 is in no melody
		play(twoWrong);
		Assert.Equal(1, Game.count("play clap_b"));
		List<int> extra = new List<int>(melody);
		extra.InsertRange(melody.Count/2, new[] { 0, 0 });
		play(extra);
		Assert.Equal(2, Game.count("play clap_b"));
		List<int> threeWrong = new List<int>(melody);
		threeWrong[0] = threeWrong[1] = threeWrong[2] = 0;
		play(threeWrong);
		Assert.Equal(2, Game.count("play clap_b"));
		// An array of melody.Count ints is a melody of the same length made only of key 0.
		play(new List<int>(new int[melody.Count]));
		Assert.Equal(2, Game.count("play clap_b"));
		Assert.Equal(0, Game.count("play clap_a"));
	}

	/// <summary>
	/// This feeds GameUtil directly without Engine.Frame, so no script's Update sees the touch, and
	/// the touch stays set until the next call.
	/// </summary>
	static void touch(TouchPhase phase, float x, float y) {
		Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
		GameUtil.updateTouchEvent();
	}

	static int swipe(float dx, float dy) {
		touch(TouchPhase.Began, 500, 400);
		touch(TouchPhase.Moved, 500 + dx, 400 + dy);
		return GameUtil.moveTouchEventDir(100);
	}

	[Fact]
	public void touchDirectionsDeadZoneAndEndInside() {
		Game.boot();
		Assert.Equal(GameDefs.DIR_L, swipe(-150, 20));
		Assert.Equal(GameDefs.DIR_R, swipe(150, -20));
		Assert.Equal(GameDefs.DIR_U, swipe(30, 120));
		Assert.Equal(GameDefs.DIR_D, swipe(0, -120));
		// The 99,60 move is 115.8 pixels long, yet -1 is expected, so the 100 is not checked
		// against the straight-line length.
		Assert.Equal(-1, swipe(99, 60));
		touch(TouchPhase.Began, 500, 400);
		// Screen 500,400 is centred -12,16, which lies inside both boxes: the one from -20,0 of
		// size 40x40, and the one centred on 0,16.
		Assert.True(GameUtil.isTouchEvent(GameUtil.TOUCH_PRESS, -20, 0, 40, 40));
		touch(TouchPhase.Ended, 500, 400);
		Assert.True(GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, 0, 16, 40, 40));
		// The touch begins at centred x 88, outside the box, and ends inside it, so the end must
		// not count.
		touch(TouchPhase.Began, 600, 400);
		touch(TouchPhase.Ended, 500, 400);
		Assert.False(GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, 0, 16, 40, 40));
	}

	[Fact]
	public void spriteTakesTheLanguagePictureOfJNamesOnly() {
		Game.boot();
		GameUtil.setRecord(GameDefs.DATA_LANG, 0);
		GameSprite s = new GameSprite("j_title", "UI");
		new GameSprite("i_btn_r", "UI");
		Assert.Contains("j_title", Game.sprites());
		GameUtil.setRecord(GameDefs.DATA_LANG, 1);
		s.setSprite("j_title");
		Assert.Contains("e_title", Game.sprites());
		Assert.Contains("i_btn_r", Game.sprites());
		Assert.Equal(200, s.getWidth());
		GameSprite missing = new GameSprite("j_none", "UI");
		Assert.Contains("setSprite Error. Sprite is null :e_none", Game.Err.ToString());
		Assert.Equal(0, missing.getWidth());
	}

	[Fact]
	public void recordsAddWithACeilingSwitchAndKeepStrings() {
		Game.boot();
		// Adding 5 twice with a ceiling of 7 stops at 7, and adding 2 with no ceiling then gives
		// 9.
		GameUtil.setRecord(50, 0);
		GameUtil.addRecord(50, 5, 7);
		GameUtil.addRecord(50, 5, 7);
		Assert.Equal(7, GameUtil.getRecord(50));
		GameUtil.addRecord(50, 2);
		Assert.Equal(9, GameUtil.getRecord(50));
		Assert.True(GameUtil.swichFlgRecord(51));
		Assert.False(GameUtil.swichFlgRecord(51));
		GameUtil.setSRecord(52, "a b");
		Assert.Equal("a b", GameUtil.getSRecord(52));
	}
}
