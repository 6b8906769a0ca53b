/*
 * Each test starts from Game.boot, which gives a fresh engine, reset statics and new captured
 * output, and then checks one job through Game.sprites, Game.find, counts of logged lines and the
 * public statics of p_main, GameUtil and SoundManager. Time passes only through Player.wait and
 * the frames that taps run. A wait of S seconds is round(S*60) frames, so the assertions between
 * waits pin when a sound, scene or picture appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/** One short test a job, through the scenes as the player joins them. */
public class JobTests {

	[Fact]
	public void logoPlaysItsSoundThenLoadsTheMainScene() {
		// Boot's single frame builds the logo scene and stops there. The waits are 57 frames, then
		// 6, which puts the logo sound after frame 57 and by frame 63. A further 48 frames bring
		// the s_main request, 111 frames in all, which is boot's default 1.85 s.
		Game.boot(false);
		Assert.Contains("i_bg_logo", Game.sprites());
		Player.wait(0.95f);
		Assert.Equal(0, Game.count("play se_hmlogo"));
		Player.wait(0.1f);
		Assert.Equal(1, Game.count("play se_hmlogo"));
		Assert.Equal(0, Game.count("load scene s_main"));
		Player.wait(0.8f);
		Assert.Equal(1, Game.count("load scene s_main"));
		Assert.Contains("e_page00", Game.sprites());
		Assert.DoesNotContain("i_bg_logo", Game.sprites());
	}

	[Fact]
	public void titleShowsPageButtonsMusicAndBlinkingSign() {
		Game.boot();
		Player.wait(0.1f);
		List<string> s = Game.sprites();
		foreach(string name in new[] { "i_wallpaper", "e_page00", "i_btn_r", "i_btn_hm", "e_btn_lang", "i_btn_help", "e_sgn_shuffle_a" }) {
			Assert.Contains(name, s);
		}
		Assert.DoesNotContain("i_btn_l", s);
		Assert.DoesNotContain("i_btn_back", s);
		// Track 0 is the prefSM prefab's first AudioSource, the one its registration lists as BGM.
		// isPlaying needs a looping clip or one still within its length.
		Assert.Equal("bgm_cover", Game.tracks()[0].clip.name);
		Assert.True(Game.tracks()[0].isPlaying);
		Player.wait(0.5f);
		Assert.Contains("e_sgn_shuffle_b", Game.sprites());
	}

	[Fact]
	public void buttonsTurnPagesAndEachPageSetsItsMusic() {
		Game.boot();
		// Centred 460,-250 is screen 972,134. Per Game.press, the page is still sliding at 0.5 s,
		// and by 0.8 s its object is destroyed, so find gives null.
		Game.tap(460, -250);
		Player.wait(0.5f);
		Assert.True(Game.find("e_page00").transform.localPosition.x < -200);
		Player.wait(0.3f);
		Assert.Null(Game.find("e_page00"));
		Assert.Equal(1, p_main.Page.CurrentIndex);
		Assert.Equal("bgm_main", p_main.bgmName);
		Game.turn(3);
		Assert.Equal("sfl_s1c" + p_main.dice[0], p_main.bgmName);
		List<string> s = Game.sprites();
		Assert.Contains("i_num_3", s);
		Assert.Contains("i_btn_l", s);
		Assert.Contains("i_btn_r", s);
		Game.press(-460, -250);
		Assert.Equal(3, p_main.Page.CurrentIndex);
		Assert.Equal("bgm_main", p_main.bgmName);
	}

	[Fact]
	public void swipeLeftGoesOnAndRightGoesBack() {
		Game.boot();
		// Player.drag takes raw screen pixels. A 150-pixel move left over 12 Moved frames turns
		// forward, and the same move right turns back.
		Player.drag(700, 400, 550, 400);
		Player.wait(0.8f);
		Assert.Equal(1, p_main.Page.CurrentIndex);
		Player.drag(400, 400, 550, 400);
		Player.wait(0.8f);
		Assert.Equal(0, p_main.Page.CurrentIndex);
	}

	[Fact]
	public void touchedPicturePlaysItsSoundAndSquashes() {
		Game.boot();
		Game.turn(1);
		// Centred 0,150 is screen 512,534. The squash shows on the tap's own frames and is back to
		// exactly 1 after 24 frames.
		Game.tap(0, 150);
		Assert.Equal(1, Game.count("play se_shuffle"));
		Vector3 s = Game.find("e_title").transform.localScale;
		Assert.True(s.x > 1 && s.y < 1);
		Player.wait(0.4f);
		Assert.Equal(1f, Game.find("e_title").transform.localScale.x);
	}

	/// <summary>
	/// Index i counts objects named key_ in creation order, inactive ones too, so it is a key index
	/// only if the keys were created in that order.
	/// </summary>
	static float keyAlpha(int i) {
		List<GameObject> keys = new List<GameObject>();
		foreach(GameObject go in Engine.Objects) if(go.name.StartsWith("key_")) keys.Add(go);
		return keys[i].GetComponent<SpriteRenderer>().color.a;
	}

	[Fact]
	public void keysPlayAndTheMelodyEarnsApplause() {
		// The sound name is key, two decimal digits, then p: key 7 gives key07p. Applause comes
		// after 24 frames and by 36, and clap_b must not play.
		Game.boot();
		Game.turn(5);
		int[] melody = p_main.lstAns.ToArray();
		foreach(int k in melody) Game.key(k);
		int last = melody[melody.Length-1];
		Assert.True(Game.count("play key" + last/10 + last%10 + "p") > 0);
		Assert.True(keyAlpha(last) > 0.9f);
		Player.wait(0.4f);
		Assert.Equal(0, Game.count("play clap_a"));
		Player.wait(0.2f);
		Assert.Equal(1, Game.count("play clap_a"));
		Assert.Equal(0, Game.count("play clap_b"));
	}

	[Fact]
	public void touchedNoteSoundsLightsItsKeyAndCounts() {
		Game.boot();
		Game.turn(5);
		GameObject note = null;
		// The first note in creation order is tapped 24 centred pixels above its stored position.
		// The play nt count matches any sound starting with nt.
		foreach(GameObject go in Engine.Objects) if(note == null && go.name.StartsWith("note")) note = go;
		Game.tap(note.transform.localPosition.x, note.transform.localPosition.y + 24);
		Assert.Equal(1, Game.count("play nt"));
		Assert.Equal(new List<int> { p_main.lstAns[0] }, p_main.lstIpt);
		Assert.True(keyAlpha(p_main.lstAns[0]) > 0.9f);
	}

	[Fact]
	public void shakeOnTitleRerollsTheDice() {
		Game.boot();
		// Zeroing the dice makes the reroll visible, since 0 lies outside the 1 to 3 that a roll
		// gives.
		for(int i=0; i<3; i++) p_main.dice[i] = 0;
		Player.shake();
		Assert.Equal(1, Game.count("play se_shuffle"));
		Assert.All(p_main.dice, d => Assert.InRange(d, 1, 3));
		float scale = Game.find("e_change").transform.localScale.x;
		Player.wait(1);
		Assert.True(Game.find("e_change").transform.localScale.x > scale);
		Player.wait(1);
		Assert.Null(Game.find("e_change"));
	}

	[Fact]
	public void languageStartsFromTheSystemAndTheButtonFlipsIt() {
		Game.boot(lang: "ja");
		Player.wait(0.1f);
		Assert.Equal(0, GameUtil.getRecord(GameDefs.DATA_LANG));
		Assert.Contains("j_page00", Game.sprites());
		Game.press(460, 300);
		Assert.Equal(1, GameUtil.getRecord(GameDefs.DATA_LANG));
		List<string> s = Game.sprites();
		Assert.Contains("e_page00", s);
		Assert.Contains("e_btn_lang", s);
		Assert.DoesNotContain("j_page00", s);
	}

	[Fact]
	public void helpOpensPagesNextAndCloses() {
		Game.boot();
		Game.press(320, 300);
		Assert.Contains("e_help0", Game.sprites());
		Assert.DoesNotContain("i_btn_close", Game.sprites());
		Game.press(460, -250);
		Assert.Contains("e_help1", Game.sprites());
		Assert.Contains("i_btn_close", Game.sprites());
		Game.press(460, -250);
		Assert.DoesNotContain("e_help1", Game.sprites());
		Assert.Equal(p_main.GS_TITLE, p_main.gameScene);
		Assert.Equal(0, p_main.Page.CurrentIndex);
	}

	[Fact]
	public void moreOpensTheStore() {
		Game.boot();
		Game.press(-440, 300);
		Assert.Equal(1, Game.count("open https://play.google.com/store/apps/developer?id="));
	}

	[Fact]
	public void backOnTheLastPageReturnsToTitle() {
		Game.boot();
		Game.turn(12);
		List<string> s = Game.sprites();
		Assert.Contains("i_btn_back", s);
		Assert.Contains("i_btn_l", s);
		Assert.DoesNotContain("i_btn_r", s);
		Game.press(0, -60);
		Assert.Equal(0, p_main.Page.CurrentIndex);
		Assert.Contains("e_page00", Game.sprites());
		Assert.Equal("bgm_cover", p_main.bgmName);
	}

	[Fact]
	public void adsShowOnTheirPagesAndTheBannerReturnsAfterAnInterstitial() {
		// A destroyed BannerView never prints again, so the second banner shown line comes from a
		// new banner. The interstitial stub fires its close events inside Show, and a second load
		// follows.
		Game.boot();
		Player.wait(0.1f);
		Assert.Equal(1, Game.count("banner shown"));
		Assert.Equal(1, Game.count("HandleInterstitialLoaded"));
		GoogleAdScript.isShowInterstitial = true;
		Player.wait(0.1f);
		Assert.Equal(1, Game.count("banner destroyed"));
		Assert.Equal(1, Game.count("interstitial shown"));
		Assert.Equal(2, Game.count("HandleInterstitialLoaded"));
		Assert.Equal(2, Game.count("banner shown"));
		Game.turn(4);
		Assert.Equal(1, Game.count("banner hidden"));
	}

	[Fact]
	public void utilitiesForOtherScripts() {
		Game.boot();
		// The expected values show that index 1 picks the second line, trimmed, with ^ turned into
		// a line break, while a name ending in .txt gives the whole text.
		string res = Path.Combine(AppContext.BaseDirectory, "Resources");
		File.WriteAllText(Path.Combine(res, "t_msg.txt"), "first\n second^line \n");
		Assert.Equal("second\nline", GameUtil.getTextResouce("t_msg", 1));
		Assert.Equal("first\n second^line \n", GameUtil.getTextResouce("t_msg.txt"));
		string png = Path.Combine(res, "Sprite", "j_keyboard.png");
		Directory.CreateDirectory(Application.streamingAssetsPath);
		File.Copy(png, Path.Combine(Application.streamingAssetsPath, "kb.png"), true);
		Assert.Equal(864, GameUtil.streamingAssetsTexture("kb.png").width);
		Assert.Equal(177, GameUtil.wwwTexture("file://" + png).height);
		GameUtil.fillYello(0.5f);
		Assert.Equal(0.5f, Game.find("fill").GetComponent<SpriteRenderer>().color.a);
		Engine.AddPrefab("Prefab/Effect/eft", typeof(SpriteRenderer));
		GameObject eft = GameUtil.getPrefab("eft");
		Assert.Contains(eft, Engine.Objects);
		Assert.False(eft.activeSelf);
		for(int i=0; i<50; i++) Assert.InRange(GameUtil.rnd(1, 3), 1, 3);
		Assert.Equal(0, GameUtil.rnd(1));
		Assert.Equal(2, GameUtil.dist(3, 5));
		Assert.Equal(4, GameUtil.abs(-4));
		Assert.Equal(0f, GameUtil.go2zero(0.3f, 0.5f));
		Assert.Equal(-0.75f, GameUtil.go2zero(-1f, 0.25f));
		Assert.True(GameUtil.isCrossRect(new Rect(0, 0, 10, 10), new Rect(5, 5, 10, 10)));
		Assert.False(GameUtil.isCrossRect(new Rect(0, 0, 10, 10), new Rect(11, 0, 10, 10)));
		Assert.InRange(GameUtil.unixTime() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);
	}

	[Fact]
	public void soundManagerLoadsPlaysAndStops() {
		Game.boot();
		SoundManager sm = SoundManager.getInstance();
		AudioSource[] t = Game.tracks();
		sm.Init(AssetBundle.LoadFromFile(Path.Combine(AppContext.BaseDirectory, "Resources", "Audio")), new[] { "clap_a" }, false);
		Assert.Equal(1, Game.count("AudioCLip Loaded clap_a"));
		sm.SePlay(3, "bgm_main");
		Assert.Contains("SePlay Error. AUdioCLip is null :bgm_main", Game.Err.ToString());
		sm.Add("Audio/se_waon");
		sm.SePlay(4, "Audio/se_waon");
		sm.BgmPlay("clap_a");
		Assert.True(t[0].isPlaying && t[4].isPlaying);
		Engine.Pause(true);
		Assert.False(t[0].isPlaying || t[4].isPlaying);
		sm.Remove("Audio/se_waon");
		sm.Remove(new[] { "clap_a" });
		sm.SePlay(4, "Audio/se_waon");
		sm.BgmPlay("clap_a");
		Assert.Contains("SePlay Error. AUdioCLip is null :Audio/se_waon", Game.Err.ToString());
		Assert.Contains("BgmPlay Error. AudioCLip is null:clap_a", Game.Err.ToString());
	}

	[Fact]
	public void sortingLayerSetterSetsItsRendererLayerOnStart() {
		// This runs without boot. Awake on AddComponent leaves the layer at UI, and only Start on
		// the first frame sets it to Default.
		Engine.Reset();
		GameObject go = new GameObject("s", typeof(SpriteRenderer));
		go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		go.AddComponent(typeof(SortingLayerSetter));
		Assert.Equal("UI", go.GetComponent<Renderer>().sortingLayerName);
		Engine.Frame();
		Assert.Equal("Default", go.GetComponent<Renderer>().sortingLayerName);
	}
}
