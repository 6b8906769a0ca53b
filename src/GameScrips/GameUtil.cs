/*
 * Static helpers shared across scenes: a persistent singleton polls touch or mouse input each
 * frame into static fields, which the isTouchEvent family and moveTouchEventDir then read. It also
 * wraps random numbers, time, PlayerPrefs records, text resources and SoundManager playback. Touch
 * coordinates are centered on the screen and scaled so the screen height spans 768 units, matching
 * the GameDefs layout. Touch state is only refreshed while the singleton exists, so a scene calls
 * getInstance or initSND before reading it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

/**
 * ゲーム用の便利メソッドを提供するクラス.
 */

public class GameUtil : MonoBehaviour {

	public  const int TOUCH_NONE  = 0;
	public  const int TOUCH_BEGAN = 1;
	public  const int TOUCH_PRESS = 2;
	public  const int TOUCH_END   = 3;

	public const int TRACK_BGM = 0;
	public const int TRACK_JGL = 1;
	public const int TRACK_BOM = 2;
	public const int TRACK_SE  = 3;
	
	// The Singleton instance
	private static GameUtil s_Instance  = null;
	/// <summary>
	/// Set in Awake to 768 divided by the device height in pixels; a 1080-pixel-high screen gives
	/// about 0.711.
	/// </summary>
	public  static float scale = 1.0f; //スケールを補正する倍率

	/// <summary>
	/// Holds one of the TOUCH_ constants for the current frame and is rewritten by
	/// updateTouchEvent.
	/// </summary>
	public  static int    touchEvent;
	/// <summary>
	/// Where the current touch began, in the same centered, scaled units as touchPos.
	/// </summary>
	public  static Vector2 touchBgn;
	public  static Vector2 touchPos;
	/// <summary>
	/// Set when a touch begins; moveTouchEventDir returns -1 until then.
	/// </summary>
	public  static bool   moveEventTicket = false; //フリックイベント判定

	/// <summary>
	/// rnd seeds the generator on its first call only.
	/// </summary>
	private static bool   rndInit = false;

	private static System.DateTime UNIX_EPOCH = new System.DateTime(1970,1,1,0,0,0,0,System.DateTimeKind.Utc);
	/// <summary>
	/// Alternates between 0 and 1, so playSE uses tracks TRACK_SE and TRACK_SE+1 in turn.
	/// </summary>
	private static int    lastSeTrack = 0;


	/** 音符の表示位置情報 */
	public static int[,] TBL_MUSPOS;

	// Sound
	private static float lastSeTime = 0.0f;
	private static string lastSeName = null;
	/// <summary>
	/// Split lines of the text resource named by s_lastText, cached by getTextResouce.
	/// </summary>
	private static string[] s_strAry = null; //リソース読み込みで使われる
	private static string   s_lastText = null;

	private static GameSprite fill = null; 
	/// <summary>
	/// Loaded prefab assets keyed by effect name, so getPrefab calls Resources.Load once per name.
	/// </summary>
	private static Hashtable htPref = new Hashtable();

	/// <summary>
	/// Creates the singleton from Resources "Prefab/prefGU" on first use; later calls return the
	/// same instance.
	/// </summary>
	public static GameUtil getInstance(){
		if( s_Instance == null ){
			GameObject obj =
				(GameObject)Instantiate(Resources.Load("Prefab/prefGU"));
			s_Instance = obj.GetComponent<GameUtil>();
			if( s_Instance == null ){
				Debug.LogError("GameUtil getInstance() is null");
			}
		}
		return s_Instance;
	}

	/// <summary>
	/// Horizontal offset, in reference units, between the 1024 width and the screen width once
	/// height is fitted to 768. For 1920x1080: s = 768/1080 ≈ 0.711, 1920*0.711 ≈ 1365, and
	/// (1365-1024)/2 = 170. A 4:3 screen gives 0, and screens narrower than 4:3 give a negative
	/// value.
	/// </summary>
	public static int fitX(){
		float w = Screen.width;
		float h = Screen.height;
		float s = GameDefs.SCR_H / h; //最大化したと歌の倍率
		return (int)(((w * s) - GameDefs.SCR_W) / 2);
	}
	
	/// <summary>
	/// Full visible width in reference units, e.g. 1024 + 2*170 = 1364 on a 1920x1080 screen.
	/// </summary>
	public static int fitW(){
		return GameDefs.SCR_W + fitX() * 2;
	}

	//----------------------------
	// Monobehavior interfaces
	//----------------------------
	public void Awake(){

		// Keeps the first instance as the singleton; a later GameUtil only marks that existing
		// singleton as persistent again.
		if(s_Instance == null){
			s_Instance = this;
		}
		
		DontDestroyOnLoad(s_Instance);

		// Device size is read once here. updateTouchEvent subtracts half of it to center
		// coordinates, and scale maps the height to 768 units. The rnd call that follows only
		// triggers seeding, and its result is discarded.
		devW = Screen.width;
		devH = Screen.height;
		scale = 768f / devH;


		//initialize the random seed
		rnd(100);
	}

	public void Update(){
		updateTouchEvent();
	}
	//----------------------
	// Touch
	//----------------------
	private static int phase2event(TouchPhase phase){
		// Moved and Stationary both count as TOUCH_PRESS; Canceled and any other phase fall
		// through to TOUCH_NONE.
		int ev = TOUCH_NONE;
		switch(phase){
		case TouchPhase.Began:ev = TOUCH_BEGAN;break;
		case TouchPhase.Moved:ev = TOUCH_PRESS;break;
		case TouchPhase.Stationary:ev = TOUCH_PRESS;break;
		case TouchPhase.Ended:ev = TOUCH_END;break;
		}
		return ev;
	}

	private static int devW = 0;
	private static int devH = 0;

	/// <summary>
	/// Only the first touch is read; with no touches, it falls back to the left mouse button.
	/// Release is checked before press, so a frame with both reports TOUCH_END. Positions are
	/// relative to the screen center with y growing upward: on a 1080-high screen, pixel y=1080
	/// becomes (1080-540)*0.711 ≈ 384.
	/// </summary>
	public static void updateTouchEvent(){
		int tcnt = Input.touchCount;
		if(tcnt > 0) {
			Touch touch = Input.GetTouch(0);
			touchEvent = phase2event(touch.phase);
			touchPos = new Vector2((touch.position.x - devW * 0.5f) * scale,
			                       (touch.position.y - devH * 0.5f)* scale);
			Debug.Log("x:"+touchPos.x + " y:"+touchPos.y);
		}else
		if(Input.GetMouseButtonUp(0) || 
		   Input.GetMouseButtonDown(0) ||
		   Input.GetMouseButton (0)
		   ){
			if(Input.GetMouseButtonUp(0)){
				touchEvent = TOUCH_END;
			}else if(Input.GetMouseButtonDown(0)){
				touchEvent = TOUCH_BEGAN;
			}else{
				touchEvent = TOUCH_PRESS;
			}
			touchPos = new Vector2((Input.mousePosition.x - devW * 0.5f) * scale,
			                       (Input.mousePosition.y - devH * 0.5f)* scale);
		}else{
			touchEvent = TOUCH_NONE;
		}

		// The start point is recorded on the began frame so that moveTouchEventDir and
		// isTouchEventEnd measure from it.
		if(touchEvent == TOUCH_BEGAN){
			moveEventTicket = true;
			touchBgn = touchPos;
		}

	
	}

	/// <summary>
	/// The parameter touchEvent hides the static field here: the TOUCH_END test checks the
	/// requested event, while isTouchEvent(int) compares it with the frame's actual event. The
	/// rectangle spans x..x+w and y..y+h inclusive, in touchPos units.
	/// </summary>
	public static bool isTouchEvent(int touchEvent, int x, int y, int w, int h){
		if(touchEvent == TOUCH_END) return isTouchEventEnd(x,y,w,h);
		return isTouchEvent(touchEvent) &&
			(x <= touchPos.x && touchPos.x <= x+w &&
			 y <= touchPos.y && touchPos.y <= y+h);
	}

	/// <summary>
	/// A release counts only when both the release point and the start point lie inside the
	/// rectangle, so sliding into or out of a button does not trigger it.
	/// </summary>
	public static bool isTouchEventEnd(int x, int y, int w, int h){
		return isTouchEvent(TOUCH_END) && 
				(x <= touchPos.x && touchPos.x <= x+w &&
				 y <= touchPos.y && touchPos.y <= y+h &&
				 x <= touchBgn.x && touchBgn.x <= x+w &&
				 y <= touchBgn.y && touchBgn.y <= y+h);

	}

	/// <summary>
	/// Same test with x,y as the rectangle's center: a 100x40 box at (0,0) spans -50..50 by
	/// -20..20.
	/// </summary>
	public static bool isTouchEventCenter(int touchEvent, int x, int y, int w, int h){
		return isTouchEvent(touchEvent, x-w/2, y-h/2, w, h);
	}

	/** タッチイベントのチェック. 全ての TOUCH_PRESSを TOUCH_BEGANに補正するバージョン. */
	public static bool isTouchEvent(int _touchEvent){
		if(touchEvent == TOUCH_BEGAN  && _touchEvent == TOUCH_PRESS) return true;
		return touchEvent == _touchEvent;
	}

	/**
	 * 特定ポイントをDist以内だったらTrueを戻す
	 */
	public static bool isTouchEventDist(int eventType,int x,int y,float dist){
		return isTouchEventDist(eventType, new Vector2(x,y), dist);
	}

	/// <summary>
	/// Distance is measured from the current touchPos, in the same scaled units as dist.
	/// </summary>
	public static bool isTouchEventDist(int eventType,Vector2 pos, float dist){
		return isTouchEvent(eventType) &&
				Vector2.Distance(touchPos, pos) <= dist; 
	}

	/**
	 * フリック情報の取得.
	 * @return フリック方向[0-3] / 1以上やったかどうかは要確認
	 * 0:下 1:上 2:左 3:右
	 * -1:まだ
	 */
	public static int moveTouchEventDir(int minDist){
		// Compares touchPos with touchBgn: the larger axis wins, ties go horizontal, and y grows
		// upward. With minDist 50 and a start at (0,0), a current point of (30,-80) gives DIR_D,
		// while (20,30) stays under 50 on both axes and gives -1.
		if(!moveEventTicket) return -1;
		int xx  = (int)(touchPos.x - touchBgn.x);
		int yy  = (int)(touchPos.y - touchBgn.y);
		int dir = -1;
		if( Mathf.Abs(xx) < minDist &&
		    Mathf.Abs(yy) < minDist) dir = -1;
		else
		if( Mathf.Abs(xx) < Mathf.Abs(yy) ){
			if(yy > 0)dir = GameDefs.DIR_U;
			else dir = GameDefs.DIR_D;
		}else
		if(xx < 0){
			dir = GameDefs.DIR_L;
		}else{
			dir = GameDefs.DIR_R;
		}
		return dir;
	}

	/// <summary>
	/// Moving touchBgn to the current position makes the next flick measurement start from zero
	/// distance.
	/// </summary>
	public static void resetTouchEvent(){
		touchEvent = TOUCH_NONE;
		touchBgn = touchPos;
	}

	/// <summary>
	/// The first call seeds Random from the stored "rndSeed" (0 when absent) and stores a fresh
	/// seed for the next launch. The result is 0..a-1, and any a of 1 or less gives 0.
	/// </summary>
	public static int rnd(int a){
		if(!rndInit){
			int seed = PlayerPrefs.GetInt("rndSeed");
			UnityEngine.Random.seed = seed;
			PlayerPrefs.SetInt("rndSeed", UnityEngine.Random.Range(0,10000));
			PlayerPrefs.Save();
			rndInit = true;
		}
		if (a <= 1) {
			return 0;
		} else {
			return UnityEngine.Random.Range(0, a);
		}
	}
	
	/// <summary>
	/// Inclusive range: rnd(3,5) calls rnd(3) and returns 3, 4 or 5; a max below min returns min.
	/// </summary>
	public static int rnd(int min, int max) {
		return min + rnd(max - min + 1);
	}

	public static void setRndSeed(int a){
		UnityEngine.Random.seed = a;
	}

	//distance
	public static int dist(int a, int b) {
		return (a > b) ? a - b : b - a;
	}
	
	public static float dist(float a, float b) {
		return (a > b) ? a - b : b - a;
	}

	public static int abs(int a){
		return (a > 0) ? a : -a; 
	}

	/// <summary>
	/// Steps start toward zero by speed without crossing it: 0.3 with speed 0.5 gives 0, and -1
	/// with speed 0.4 gives -0.6. A start of zero takes the else branch and stays 0.
	/// </summary>
	public static float go2zero(float start, float speed) {
		float ret = start;
		if (start > 0.0f) {
			ret -= speed;
			if (ret <= 0.0f) {
				ret = 0.0f;
			}
		} else {
			ret += speed;
			if (ret >= 0.0f) {
				ret = 0.0f;
			}
		}
		return ret;
	}

	public static int nowSec(){
		System.DateTime time = System.DateTime.Now;
		// Ticks are 100-nanosecond units, so dividing by 10,000,000 gives whole seconds of local
		// time counted from DateTime's year-1 origin.
		return (int)(time.Ticks / 10000000L);
	}


	public static float nowSecF(){
		System.DateTime time = System.DateTime.Now;
		// The division is done in long arithmetic, so the float holds whole seconds with no
		// fraction.
		return time.Ticks / 10000000L;

	}

	public static int today() {
		//1970,1,1 0:0:0 からの差分のdayを返る関数
		System.DateTime now = System.DateTime.Now; //now
		System.DateTime bgn = new System.DateTime(1970,1,1,0,0,0);
		// Whole days elapsed since 1970-01-01, measured in local time.
		return (now - bgn).Days;
	}

	public static int getMonth(){
		return System.DateTime.Now.Month;
	}

	/** @return day of month 1..30,31 */ 
	public static int getDay(){
		return System.DateTime.Now.Day;
	}

	public static int getHour(){
		return System.DateTime.Now.Hour;
	}

	public static int getMinute(){
		return System.DateTime.Now.Minute;
	}

	public static int getSecond(){
		return System.DateTime.Now.Second;
	}

	public static bool isCrossRect(Rect rctA, Rect rctB) {
		// Edges are inclusive, so rectangles that only touch count as crossing.
		return (rctA.xMin <= rctB.xMax) && (rctB.xMin <= rctA.xMax) && (rctA.yMin <= rctB.yMax) && (rctB.yMin <= rctA.yMax);
	}

	public static long unixTime() {
		// Seconds since the Unix epoch in UTC, with fractions dropped.
		var span = System.DateTime.Now.ToUniversalTime() - UNIX_EPOCH;
		return (long)span.TotalSeconds;
	}


	//------------------------------
	// Sound
	//------------------------------

	public static void initSND(string[] sndlist){
		// Ensures the GameUtil singleton exists, then replaces SoundManager's clip table with
		// sndlist, loading each name from Resources "Audio/".
		getInstance();
		SoundManager.getInstance().Init(null,sndlist,false);

	}

	public static void playBGM(string sndname) { 
		// A null name stops the BGM instead of playing anything.
		if (sndname == null){ 
			stopBGM(); 
			return; 
		} 
		SoundManager.getInstance().BgmPlay(sndname);
	} 

	public static void playBGM(string sndname, bool isLoop){ 
		SoundManager.getInstance().BgmPlay(sndname,isLoop); 
	} 

	public static void stopBGM() { 
		SoundManager.getInstance().BgmStop();
	} 

	public static void playSE(string sndname) {
		// Time.time stays fixed within a frame, so the same sound requested twice in one frame
		// plays only once. Alternating between tracks 3 and 4 lets two effects overlap, which
		// needs at least five AudioSources on the SoundManager.
		if (lastSeTime == Time.time && lastSeName == sndname) {
			return;
		}
		lastSeTime = Time.time;
		lastSeName = sndname;
		SoundManager.getInstance().SePlay(TRACK_SE + lastSeTrack, sndname);
		lastSeTrack = (lastSeTrack + 1) % 2;
	}

	public static void playSE(string sndname,int track){ 
		SoundManager.getInstance().SePlay(track,sndname); 
	}

	public static void stopSE(int track) {
		SoundManager.getInstance().SeStop(track);
	}

	public static void playJGL(string sndname){ 
		SoundManager.getInstance().SePlay(TRACK_JGL, sndname); 
	}

	//------------------------------
	// Record
	//------------------------------

	public static void setRecord(int rid, int val) {
		// Integer records live in PlayerPrefs under "DATA_"+rid, e.g. rid 2 becomes "DATA_2";
		// nothing is flushed to disk until gameSave.
		string key = "DATA_" + rid;
		PlayerPrefs.SetInt(key, val);
	}

	public static void addRecord(int rid, int val) {
		int num = getRecord(rid);
		num += val;
		setRecord(rid, num);
	}

	public static void addRecord(int rid, int val, int max) {
		int num = getRecord(rid);
		num += val;
		// Only the upper bound is clamped: 8 plus 5 with max 10 stores 10.
		if (num > max) num = max;
		setRecord(rid, num);
	}

	public static int getRecord(int rid) {
		string key = "DATA_" + rid;
		// A missing key is created with 0 so that later reads find it.
		if(!PlayerPrefs.HasKey(key)) {
			PlayerPrefs.SetInt(key, 0);
			return 0;
		}
		return PlayerPrefs.GetInt(key);
	}

	public static bool swichFlgRecord(int rid) {
		int ret = getRecord(rid);
		// Flips the record between 0 and 1 and returns whether it is now 1; any other stored value
		// is handled by parity, so 2 becomes 1.
		ret = (ret + 1) % 2;
		setRecord(rid, ret);
		return (ret == 0)? false : true;
	}

	public static void setSRecord(int rid, string str) {
		// String records use the "SDATA_" prefix so they never share keys with integer records.
		string key = "SDATA_" + rid;
		PlayerPrefs.SetString(key, str);
	}
	
	public static string getSRecord(int rid) {
		string key = "SDATA_" + rid;
		if(!PlayerPrefs.HasKey(key)) {
			PlayerPrefs.SetString(key, string.Empty);
			return string.Empty;
		}
		return PlayerPrefs.GetString(key);
	}

	//--------------------------
	// Save/Load
	//--------------------------
	public static void gameSave() {
		// Flushes every PlayerPrefs change made by the record setters.
		PlayerPrefs.Save();
	}

	public static void gameLord() {

	}

	//------------------------
	// File Open
	//------------------------

	public static Texture streamingAssetsTexture(string filename){
		string  ss = Path.Combine (Application.streamingAssetsPath,filename);
		if (!ss.Contains ("://")) {
			ss = "file://" + ss;
		}
		WWW www  = new WWW (ss);
		// Loops until the request finishes, so the caller gets the texture on the same frame.
		while (!www.isDone) {
		}
		return www.texture;
	}

	public static Texture wwwTexture(string filename){
		WWW www  = new WWW (filename);
		while (!www.isDone) {
		}
		return www.texture;
	}

	public static string getTextResouce(string rsc, int texId){
		// The asset is reloaded and split only when the resource name changes; repeated lookups in
		// the same file reuse s_strAry. texId is a zero-based line index. Trim strips a trailing
		// '\r' from CRLF files, and '^' in the text marks a line break.
		if(!rsc.Equals(s_lastText)){
			s_strAry = null;
			Resources.UnloadUnusedAssets();
			s_lastText = rsc;
			TextAsset tex = (TextAsset)Resources.Load(rsc);
			s_strAry = tex.text.Split(new char[]{'\n'});
		}
		string ret = s_strAry[texId].Trim();
		ret = ret.Replace("^","\n");
		return ret;
	}

	/** 既定のディレクトリからリソースを取得して、文字列で戻します。*/
	public static string getTextResouce(string rsc){
		int pos;
		// Resources.Load takes a path without an extension, so ".txt" and anything after it are
		// cut: "text/help.txt" becomes "text/help".
		if((pos = rsc.IndexOf(".txt")) != -1){
			rsc = rsc.Substring(0,pos);
		}
		TextAsset tex = (TextAsset)Resources.Load(rsc);
		string ret = tex.text;
		Resources.UnloadUnusedAssets();
		return ret;
	}
	//------------------------
	// Effects
	//------------------------
	public static void fillYello(float alp=0.3f){

		// The sprite is created once and reused, so later calls only change its alpha.
		if(fill == null){
			fill = new GameSprite("fill", "Fill", new Vector3(0,0,-3));
			fill.setColor(0x7A7849);
			fill.setScale(512,192);
		}
		fill.setAlpha(alp);
	}

	/**
	 * Prefubを取得します
	 */
	public static GameObject getPrefab(string eftname){

		// The cached prefab is set inactive, so every instance returned by Instantiate starts
		// inactive and the caller must activate it.
		if(!htPref.ContainsKey(eftname)){
			GameObject obj = 
				(GameObject)Resources.Load("Prefab/Effect/"+eftname, typeof(GameObject));
			obj.SetActive(false);
			htPref[eftname] = obj;
		}

		return (GameObject)Instantiate((GameObject)htPref[eftname], Vector3.zero, Quaternion.identity);

	}

	//----------------------------
	// シェーク判定
	//----------------------------
	private static int     mShakeCount = 0;
	private static float   mShakeFrame = 0;
	private static Vector3 mPrevAcc;

	/// <summary>
	/// Call this once per frame. It counts sign changes of the z acceleration that each come within
	/// 0.5 s of the previous one, and reports a shake on the sixth. The timer only advances while a
	/// count is running. After a detected shake, mShakeFrame is 1, so the next sign change only
	/// restarts timing.
	/// </summary>
	public static bool isShffle(){
		if(mShakeCount > 0 &&  mShakeFrame < 1){
			mShakeFrame += Time.deltaTime;
		}

		Vector3 acc = GetAcceleration();
		// The first sample is compared against a zero vector, giving a product of 0, which does
		// not count as a flip.
		if(mPrevAcc.z * acc.z < 0){
			if(mShakeFrame < 0.5f){
				if(++mShakeCount >= 6){
					mShakeCount = 0;
					mShakeFrame = 1;
					return true;
				}
			}else{
				mShakeCount = 0;
			}
			mShakeFrame = 0;
		}

		mPrevAcc = acc;
		return false;
	}

	public static Vector3 GetAcceleration()
	{
		
		
		// Uses the first acceleration event queued this frame; a frame with none reads as zero,
		// which can never flip the sign.
		if( Input.accelerationEvents.Length > 0 )
		{
			return Input.accelerationEvents[0].acceleration;
		}
		else
		{
			return Vector3.zero;
		}
	}

}
