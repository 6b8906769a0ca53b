/*
 * Runs a page-turning picture book whose title page rolls three dice that decide which picture,
 * sound and melody variant each later page shows. Each page is a Page object holding its sprites;
 * p_main keeps a list whose first entry is the page on screen, and turning a page adds the next
 * one behind it, slides the first one out for half a second, then removes it and brings the next
 * one forward. Touching objects plays their sounds. On melody pages, piano key presses are
 * compared with the notes printed on the page, and a match queues a delayed clap. Unity's Update
 * sends each frame to a confirm dialog when one is open, then to the page view or the two-page
 * help dialog, and a press on a button takes effect 0.2 seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class p_main : MonoBehaviour {

	/// <summary>
	/// Centre-origin positions of the six UI buttons, indexed by the BTN_ constants below; Awake
	/// pushes the two arrow entries further out by the screen fit.
	/// </summary>
	static int[,] TBL_BTNPOS = {
		{-460, -250},
		{ 460, -250},

		{-440,  300},
		{ 460,  300},
		{ 320,  300},
		{   0,  -60},
	};
	/// <summary>
	/// Sprite names of the six buttons, in the same order as TBL_BTNPOS and the BTN_ indices.
	/// </summary>
	static string[] TBL_BTNNAME = {
		"i_btn_l",
		"i_btn_r",
		"i_btn_hm",
		"j_btn_lang",
		"i_btn_help",
		"i_btn_back",
	};

	public const int GS_TITLE = 0;
	public const int GS_SLCT  = 1;
	public const int GS_PLAY  = 2;
	public const int GS_DLG_HELP = 13;
	private const int BTN_NUM = 6;
	private const float BTN_DIST = 50;
	private const int btnX = 460;
	private const int btnY = 265;
	
	/// <summary>
	/// Indices into btn, TBL_BTNPOS and TBL_BTNNAME; useBtn holds one of these while a press is
	/// waiting to run.
	/// </summary>
	private const int BTN_L = 0;
	private const int BTN_R = 1;
	private const int BTN_MORE = 2;
	private const int BTN_LANG = 3;
	private const int BTN_HELP = 4;
	private const int BTN_BACK = 5;

	private const int SPR_TOTITLE = 0;

	/// <summary>
	/// Page states: PS_BACK is built but hidden behind the front page, PS_MOVE is sliding off, and
	/// PS_OUTS means its sprites are destroyed and it can be removed from lstPage.
	/// </summary>
	private const int PS_FRNT = 0;
	private const int PS_BACK = 1;
	private const int PS_MOVE = 2;
	private const int PS_OUTS = 3;	// out of screen

	/// <summary>
	/// Size of each page's Sprites and m_gid arrays. Slot 0 of Sprites is the page image, so at
	/// most 21 touchable objects fit; page 9 with dice value 2 uses all 21 (the keyboard plus 20
	/// notes).
	/// </summary>
	private const int OBJNUM = 22;

	private const int START_X = 130;
	private const int START_Y = 290;
	
	/// <summary>
	/// Horizontal and vertical distance between the four note blocks, which sit in a two by two
	/// grid starting at START_X, START_Y.
	/// </summary>
	private const int OFFSET_X_13 = 434;
	private const int OFFSET_Y_23 = 242;
	private const int NOTE_W = 18;	// x:17.5
	private const int NOTE_H = 16;	// y:16
	/// <summary>
	/// Vertical shift of a guide sprite from the top of its block row, in top-left design pixels.
	/// </summary>
	private const int GUIDE_DRAW_OFFY = -6;

	/// <summary>
	/// c_updateCnt counts seconds since the last button or swipe was accepted; the 0.2 second
	/// checks in updateBtn and update_dlgHelp measure from its reset to 0.
	/// </summary>
	public static int   gameScene = GS_TITLE;
	public static int   backScene = 0;	// for help dialog
	public static float c_updateCnt=0;

	/// <summary>
	/// Filled with values 1 to 3 at start and on each shuffle; slot 0, 1 and 2 choose the variant
	/// of the three story sections that page names, BGM names and setAllObj read.
	/// </summary>
	public static int[] dice = new int[3];	// Dice of Mozart game

	/// <summary>
	/// Page images by page index (13 pages, 0 to 12). A name containing sfl_s1c1, sfl_s2c1 or
	/// sfl_s3c1 has the 1 after c swapped for the matching die, so with dice {2,3,1}
	/// "j_sfl_s1c1_msc" becomes "j_sfl_s1c2_msc".
	/// </summary>
	private static string[] TBL_PAGENAME = {
		"j_page00",
		"j_page02",
		"j_page03",
		"j_page04",
		"j_sfl_s1c1_msc",
		"j_sfl_s1c1_scr",
		"j_sfl_s2c1_msc",
		"j_sfl_s2c1_scr",
		"j_sfl_s3c1_msc",
		"j_sfl_s3c1_scr",
		"j_sfl_s3c1_endl",
		"sfl_s3c1_endr",
		"page_end"
	};
	/// <summary>
	/// BGM per page index, parallel to TBL_PAGENAME. "x" means no BGM, and the sfl_s entries get
	/// the same dice substitution in Page.setFrnt.
	/// </summary>
	static string[] TBL_BGM = {
		"bgm_cover",
		"bgm_main",	// 1:title
		"bgm_main",	// 2:howto
		"bgm_main",	// 3:howto
		"sfl_s1c1",
		"x",
		"sfl_s2c1",
		"x",
		"sfl_s3c1",
		"x",
		"bgm_main",
		"bgm_main",
		"bgm_cover",	// end
	};

	// BGM
	public static string bgmName = null;
	/// <summary>
	/// A clap sound waiting to play: chkNote sets it with delayCnt, and update_title plays it once
	/// delayCnt falls below 0.
	/// </summary>
	public static string delaySE = null;
	public static float  delayCnt = 0;

	// Page
	GameSprite sprBg;
	/// <summary>
	/// Pages alive now. Entry 0 is the one that gets updated (front, or sliding out); a new page is
	/// appended behind it and takes its place when it reaches PS_OUTS.
	/// </summary>
	List<Page> lstPage = new List<Page>();
	GameSprite msg;
	/// <summary>
	/// Seconds left on the shuffle popup; while above 0, update_title only animates the popup.
	/// </summary>
	float msgCnt = 0;
	
	// Button
	public static bool   btnLock = false;
	GameSprite[] btn;
	/// <summary>
	/// Index of a pressed button, or -1. It is set on touch release or by a swipe and run by
	/// updateBtn once c_updateCnt reaches 0.2, so the press sound plays before the page changes.
	/// </summary>
	public static int useBtn=-1;
	
	int lastTime;	// Last touch

	// Label / Button / Dialog / Fill
	public static int[] scoreOffX = { START_X, START_X + OFFSET_X_13, START_X, START_X + OFFSET_X_13 };
	/// <summary>
	/// Top-left design origins of the four note blocks: 0 top left, 1 top right, 2 bottom left, 3
	/// bottom right (scoreOffX adds OFFSET_X_13 to entries 1 and 3, this adds OFFSET_Y_23 to 2 and
	/// 3).
	/// </summary>
	public static int[] scoreOffY = { START_Y, START_Y, START_Y + OFFSET_Y_23, START_Y + OFFSET_Y_23 };

	GameSprite sprFill;
	GameSprite[] dlgImg;
	GameSprite[] dlgBtn;
	GameSprite[] askImg;
	GameSprite[] askBtn;

	/// <summary>
	/// Sprite name of each of the 20 piano keys, in left to right order, parallel to POS_KEY_X and
	/// POS_KEY_Y.
	/// </summary>
	public static string[] TBL_KEYNAME = {
		"key_l", "key_b",
		"key_t", "key_b",
		"key_r", "key_l",
		"key_b", "key_t",
		"key_b", "key_t",
		"key_b", "key_r",
		"key_l", "key_b", 
		"key_t", "key_b",
		"key_r", "key_l",
		"key_b", "key_r",
	};
	/// <summary>
	/// Left edge of each key in top-left design pixels. Entries whose POS_KEY_Y is 581 (KB_BLK_Y)
	/// are treated as black keys, and those at 689 as white keys.
	/// </summary>
	public static int[] POS_KEY_X = {
		 80, 130, 152, 202, 224,296, 346, 368, 418, 440, 490, 512, 584, 634, 656, 706, 728, 800, 850, 872,
	};
	public static int[] POS_KEY_Y = {
		689, 581, 689, 581, 689,689, 581, 689, 581, 689, 581, 689, 689, 581, 689, 581, 689, 689, 581, 689,
	};

	/// <summary>
	/// Keyboard geometry in 1024 by 768 top-left design pixels. Only the black key sizes and the
	/// white key width and height feed the code below.
	/// </summary>
	public const int KB_W = 864;
	public const int KB_H = 177;
	public const int KB_X =  80;
	public const int KB_Y = 585;
										
	public const int KB_BLK_X = 130;
	public const int KB_BLK_Y = 581;
	public const int KB_BLK_W =  46;
	public const int KB_BLK_H = 104;
	public const int KB_BLK_S =  72;
	
	public const int KB_NML_X =  80;
	public const int KB_NML_Y = 689;
	public const int KB_NML_W =  72;
	public const int KB_NML_H =  73;
	public const int KB_NML_S =  72;
	
	public const int KEY_NUM = 20;
	
	/// <summary>
	/// Shared between the class and every Page. lstAns holds the expected key indices of the
	/// current melody page, and lstIpt holds the keys pressed since the last success or trim. Each
	/// new Page clears both.
	/// </summary>
	public static List<int> lstAns = new List<int>();
	public static List<int> lstIpt = new List<int>();

	// helpPage
	private int helpPage = 0;

	// 
	const int ASK_PLAYSTART   = 0;
	/// <summary>
	/// Confirm dialog types, indexing TBL_ASK_MSG; askTyp is -1 while no dialog is open, and any
	/// other value makes update_ask take over the frame.
	/// </summary>
	const int ASK_BACK2TITLE  = 1;
	private int askTyp = -1;
	private static string[,] TBL_ASK_BTN_NAME = {
		{"btn_yes", "btn_yes_b"},
		{"btn_no",  "btn_no_b"},
	};
	private static string[] TBL_ASK_MSG = {
		"j_ask_pzlstart",
		"j_ask_endplay",
	};

	// dlgHelp
	const int HELP_Y = 40;	// offset
	/// <summary>
	/// Help dialog button waiting to run (0 for next page, 1 for close), or -1.
	/// </summary>
	private int useDlgBtn = -1;
	/// <summary>
	/// Both help buttons share one spot because only the one whose index equals helpPage is shown.
	/// </summary>
	private static float[,] TBL_HELP_BTN_POS = {
		{ 460, -250},
		{ 460, -250},
	};
	private static string[] TBL_HELP_BTN_NAME = {
		"i_btn_r",
		"i_btn_close",
	};

	/// <summary>
	/// One page of the book. It builds its sprites for the current dice, handles touches and piano
	/// input while in front, and slides itself off screen when told to move. Static CurrentIndex
	/// and moveDir are shared by all pages.
	/// </summary>
	public class Page {
		/// <summary>
		/// Index of the page being shown or turned to; setFrnt and the swipe bounds read it rather
		/// than the page's own m_idx.
		/// </summary>
		public static int CurrentIndex = 0;
		private int m_idx;
		public  int m_state;

		public  int m_objNum;	// objNumr
		public  int m_gidNum;
		/// <summary>
		/// Slot in Sprites whose squash animation is running, or -1; m_touchCnt is the seconds into
		/// that animation.
		/// </summary>
		public  int m_touchId;
		public  float m_touchCnt;
		private float m_updateCnt;
		public  GameSprite[] Sprites;
		private GameSprite[] m_gid;
		private GameSprite[] m_key;
		private GameSprite[] m_num;
		private string[] m_touchSE;
		/// <summary>
		/// Key hit last frame. chkPiano skips it unless a new touch begins, so holding a finger on
		/// a key plays it once but dragging to another key plays that one.
		/// </summary>
		private int lastKey = -1;
		/// <summary>
		/// Set only when the page places at least one note, so chkNote does nothing on pages
		/// without a melody.
		/// </summary>
		private bool m_isChkNote = false;

		/// <summary>
		/// Direction for PS_MOVE: 2 slides right (going back), anything else slides left.
		/// </summary>
		public static int moveDir = 0;

		/// <summary>
		/// Builds the page's sprites in the front or back layer. It clears the shared note lists
		/// before setAllObj adds this page's answers, so the incoming page, not the outgoing one,
		/// owns lstAns.
		/// </summary>
		public Page(int idx, bool isFront) {
			m_idx = idx;
			m_state = (isFront) ? PS_FRNT : PS_BACK;
			Sprites = new GameSprite[OBJNUM];
			m_gid = new GameSprite[OBJNUM];
			m_touchSE = new string[OBJNUM];

			// The three Replace calls apply the dice to the image name.
			string texName = TBL_PAGENAME[idx];
			texName = texName.Replace("sfl_s1c1", "sfl_s1c"+dice[0]);	// use dice in Mozart game
			texName = texName.Replace("sfl_s2c1", "sfl_s2c"+dice[1]);
			texName = texName.Replace("sfl_s3c1", "sfl_s3c"+dice[2]);
			string layer = (isFront) ? "PageF" : "PageB";
			Sprites[0] = new GameSprite(texName, layer, new Vector3(0, 0, 0));
			
			// page num
			int pageNum = idx-1;
			// Digits are shown for idx 2 to 11 (pages 1 to 10). Page 0, page 1 and the last page,
			// where pageNum equals TBL_PAGENAME.Length-2, get none. For pageNum 10, "i_num_0" sits
			// at x 482 and "i_num_1" 25 pixels to its left.
			if(0 < pageNum && pageNum != TBL_PAGENAME.Length-2) {
				m_num = new GameSprite[2];
				int x = 482;
				int y = 354;
				m_num[0] = new GameSprite("i_num_"+pageNum%10, layer, new Vector3(x, y, -2));
				if(pageNum >= 10) {
					m_num[1] = new GameSprite("i_num_"+pageNum/10, layer, new Vector3(x-25, y, -2));
				}
			}

			// clear
			m_objNum = 0;
			// m_objNum must be 0 before setAllObj, because setObj pre-increments it so objects
			// fill Sprites from slot 1.
			m_gidNum = 0;
			m_updateCnt = 0;
			m_touchId = -1;

			m_isChkNote = false;
			p_main.lstAns.Clear();
			p_main.lstIpt.Clear();
			setAllObj();	// after initializing
		}
		
		/// <summary>
		/// Adds a touchable object in the next Sprites slot. It converts top-left design pixels to
		/// centre-origin, y-up coordinates: (512, 320) becomes (0, 64). A "j_keyboard" object also
		/// creates the 20 key highlight sprites, starting invisible.
		/// </summary>
		private void setObj(string texName, float x, float y, string seName) {
			m_objNum++;
			string layer = (m_state == PS_BACK) ? "PageB" : "PageF";
			x -= 512;
			y = 384-y;
			Sprites[m_objNum] = new GameSprite(texName, layer, new Vector3(x, y, -1));
			m_touchSE[m_objNum] = seName;
			if(texName == "j_keyboard") {
				m_key = new GameSprite[KEY_NUM];
				for(int i=0; i<KEY_NUM; i++) {
					x = POS_KEY_X[i];
					y = POS_KEY_Y[i];
					// Key sprites are placed at the horizontal centre of the key and at its bottom
					// edge in design pixels. For key 0 (white, x 80, y 689) that is (116, 762),
					// which becomes (-396, -378).
					int w = (y == KB_BLK_Y) ? KB_BLK_W : KB_NML_S;
					int h = (y == KB_BLK_Y) ? KB_BLK_H : KB_NML_H;
					x += w/2;
					y += h;
					x -= 512;
					y = 384-y;
					texName = TBL_KEYNAME[i];
					m_key[i] = new GameSprite(texName, layer, new Vector3(x, y, -2));
					m_key[i].setAlpha(0);
				}
			}
		}
		
		/// <summary>
		/// Finds the key under a touch given in centre-origin coordinates, highlights it, plays its
		/// sound, records it in lstIpt and checks the melody. Only the first key hit is taken.
		/// </summary>
		private void chkPiano(int chkX, int chkY) {
			for(int i=0; i<KEY_NUM; i++) {
				if(lastKey == i && !GameUtil.isTouchEvent(GameUtil.TOUCH_BEGAN)) continue;
				int x = POS_KEY_X[i];
				int y = POS_KEY_Y[i];
				int w = (y == KB_BLK_Y) ? KB_BLK_W : KB_NML_W;
				int h = (y == KB_BLK_Y) ? KB_BLK_H : KB_NML_H;
				// After this step x is the key's right edge and y its top edge in y-up
				// coordinates. The test below holds when the touch lies strictly within w to the
				// left and h below them, so it is inside the key. White keys only take the strip
				// below the black keys, 689 to 762 in design pixels, so no touch hits two keys.
				x += w;
				x -= 512;
				y = 384-y;
				if(chkX < x && x < chkX+w && chkY < y && y < chkY+h) {
					lastKey = i;
					m_key[i].setAlpha(1f);
					// The sound name is the two-digit key index: key 7 plays "key07p".
					string name = "key"+i/10+""+i%10+"p";
					GameUtil.playSE(name);
					lstIpt.Add(i);
					chkNote();
					break;
				}
			}
		}

		/// <summary>
		/// Adds the object only when the given die has the given value, so each page shows just the
		/// variant picked by the dice.
		/// </summary>
		private void setCndObj(int diceId, int diceVal, string texName, float x, float y, string seName) {
			if(dice[diceId] != diceVal) return;
			setObj(texName, x, y, seName);
		}
		/// <summary>
		/// Places one note of the melody for the chosen die value and appends its key index to
		/// lstAns, in the order the calls are written.
		/// </summary>
		private void setCndNote(int diceId, int diceVal, string texName, int scoreTyp, int scoreX, int scoreY, string seName) {
			if(dice[diceId] != diceVal) return;
			m_isChkNote = true;
			int no = se2score(seName);
			lstAns.Add(no);

			// Worked example: block 1, column 15, row 8 gives x = 130+434+15*18 = 834 and y =
			// 290-8*16 = 162. setObj turns this into (322, 222), and setGuide puts "j_guide08" at
			// (322, 100).
			float x = scoreOffX[scoreTyp]+scoreX*NOTE_W;
			float y = scoreOffY[scoreTyp]-scoreY*NOTE_H;
			setObj(texName, x, y, seName);
			setGuide(scoreY, x, y);
		}
		/// <summary>
		/// Adds a guide label under a note's column, named by the note row. It is drawn at the
		/// fixed top of the upper or lower block row instead of at the note's own height.
		/// </summary>
		private void setGuide(int scoreY, float x, float y) {
			string layer = (m_state == PS_BACK) ? "PageB" : "PageF";
			string texName = "j_guide"+scoreY/10+""+scoreY%10;
			
			// A note y above START_Y can only come from the lower blocks 2 and 3, so this picks
			// which row's top to use.
			y = (y > START_Y) ? START_Y+OFFSET_Y_23+GUIDE_DRAW_OFFY : START_Y+GUIDE_DRAW_OFFY;
			x -= 512;
			y = 384-y;

			m_gid[m_gidNum] = new GameSprite(texName, layer, new Vector3(x, y, -1));
			m_gidNum++;
		}

		/// <summary>
		/// Builds the objects of each page index from literal tables. Cases 4 to 10 depend on the
		/// dice, and the note cases set up the keyboard first so it takes slot 1 and is tested
		/// before the notes.
		/// </summary>
		private void setAllObj() {
			switch(m_idx) {
					case 1:
						setObj("j_title", 512, 320, "se_shuffle");
						break;
					
					case 2:
						setObj("spr_musik", 512, 700, "se_cage");
						break;
					
					case 3:
						setObj("spr_piano", 512, 700, "se_glissando");
						break;

					case 4:
						setCndObj(0, 1, "spr_1-1", 251, 718, "se_kirakira");
						setCndObj(0, 2, "spr_1-2", 220, 675, "se_suzu");
						setCndObj(0, 3, "spr_1-3", 220, 675, "se_pafupafu");
						break;

					// In note calls the arguments after the sprite name are block, column and row,
					// then the sound, which se2score turns into the key index the player must
					// press.
					case 5:
						setObj("j_keyboard", 512, 762, "key00p");
						setCndNote(0, 1, "note4", 0,  0, 6, "nt06_si");
						setCndNote(0, 1, "note4", 0,  5, 6, "nt06_si");
						setCndNote(0, 1, "note4", 0, 10, 6, "nt06_si");
						setCndNote(0, 1, "note8", 0, 15, 5, "nt05_ra");
						setCndNote(0, 1, "note8", 0, 18, 4, "nt04_so");
						setCndNote(0, 1, "note2", 1,  0, 8, "nt08_re");
						setCndNote(0, 1, "note8", 1, 15, 8, "nt08_re");
						setCndNote(0, 1, "note8", 1, 18, 7, "nt07_do");
						setCndNote(0, 1, "note4", 2,  0, 6, "nt06_si");
						setCndNote(0, 1, "note4", 2,  5, 6, "nt06_si");
						setCndNote(0, 1, "note4", 2, 10, 6, "nt06_si");
						setCndNote(0, 1, "note8", 2, 15, 5, "nt05_ra");
						setCndNote(0, 1, "note8", 2, 18, 4, "nt04_so");
						setCndNote(0, 1, "note2", 3,  0, 8, "nt08_re");

						setCndNote(0, 2, "note4", 0,  0, 4, "nt04_so");
						setCndNote(0, 2, "note8", 0,  4, 8, "nt08_re");
						setCndNote(0, 2, "note8", 0,  7, 7, "nt07_do");
						setCndNote(0, 2, "note4", 0, 11, 6, "nt06_si");
						setCndNote(0, 2, "note8", 0, 15, 5, "nt05_ra");
						setCndNote(0, 2, "note8", 0, 18, 4, "nt04_so");
						setCndNote(0, 2, "note4", 1,  0, 5, "nt05_ra");
						setCndNote(0, 2, "note2", 1,  8, 1, "nt01_re");
						setCndNote(0, 2, "note8", 1, 18, 1, "nt01_re");
						setCndNote(0, 2, "note8", 2,  0, 7, "nt07_do");
						setCndNote(0, 2, "note8", 2,  3, 6, "nt06_si");
						setCndNote(0, 2, "note8", 2,  6, 5, "nt05_ra");
						setCndNote(0, 2, "note8", 2,  9, 4, "nt04_so");
						setCndNote(0, 2, "note4s",2, 14, 3, "nt03_fa");
						setCndNote(0, 2, "note4", 2, 19, 7, "nt07_do");
						setCndNote(0, 2, "note4", 3,  0, 7, "nt07_do");
						setCndNote(0, 2, "note2", 3,  8, 6, "nt06_si");
						
						setCndNote(0, 3, "note4", 0,  0, 5, "nt05_ra");
						setCndNote(0, 3, "note4", 0,  6, 6, "nt06_si");
						setCndNote(0, 3, "note4", 0, 12, 5, "nt05_ra");
						setCndNote(0, 3, "note4s",0, 18, 3, "nt03_fa");
						setCndNote(0, 3, "note4", 1,  0, 4, "nt04_so");
						setCndNote(0, 3, "note4", 1,  6, 5, "nt05_ra");
						setCndNote(0, 3, "note4", 1, 12, 4, "nt04_so");
						setCndNote(0, 3, "note4", 1, 18, 2, "nt02_mi");
						setCndNote(0, 3, "note2", 2,  0, 1, "nt01_re");
						setCndNote(0, 3, "note2", 2, 12, 8, "nt08_re");
						setCndNote(0, 3, "note2", 3,  0, 1, "nt01_re");
						break;

					case 6:
						setCndObj(1, 1, "spr_2-1", 764, 726, "se_glissando2");
						setCndObj(1, 2, "spr_2-2", 854, 718, "se_cowbell");
						setCndObj(1, 3, "spr_2-3", 854, 718, "se_giro");
						break;

					case 7:
						setObj("j_keyboard", 512, 762, "key00p");
						setCndNote(1, 1, "note4", 0,  0, 6, "nt06_si");
						setCndNote(1, 1, "note4", 0,  6, 6, "nt06_si");
						setCndNote(1, 1, "note4", 0, 12, 7, "nt07_do");
						setCndNote(1, 1, "note4", 0, 18, 8, "nt08_re");
						setCndNote(1, 1, "note4", 1,  0, 8, "nt08_re");
						setCndNote(1, 1, "note4", 1,  6, 7, "nt07_do");
						setCndNote(1, 1, "note4", 1, 12, 6, "nt06_si");
						setCndNote(1, 1, "note4", 1, 18, 5, "nt05_ra");
						setCndNote(1, 1, "note4", 2,  0, 4, "nt04_so");
						setCndNote(1, 1, "note4", 2,  6, 4, "nt04_so");
						setCndNote(1, 1, "note4", 2, 12, 5, "nt05_ra");
						setCndNote(1, 1, "note4", 2, 18, 6, "nt06_si");
						setCndNote(1, 1, "note4", 3,  0, 6, "nt06_si");
						setCndNote(1, 1, "note8", 3,  6, 5, "nt05_ra");
						setCndNote(1, 1, "note4", 3, 10, 5, "nt05_ra");

						setCndNote(1, 2, "note4", 0,  0, 6, "nt06_si");
						setCndNote(1, 2, "note4", 0,  5, 6, "nt06_si");
						setCndNote(1, 2, "note4", 0, 10, 4, "nt04_so");
						setCndNote(1, 2, "note8", 0, 15, 5, "nt05_ra");
						setCndNote(1, 2, "note8", 0, 18, 6, "nt06_si");
						setCndNote(1, 2, "note8", 1,  0, 7, "nt07_do");
						setCndNote(1, 2, "note8", 1,  4, 6, "nt06_si");
						setCndNote(1, 2, "note8", 1,  8, 7, "nt07_do");
						setCndNote(1, 2, "note8", 1, 12, 9, "nt09_mi");
						setCndNote(1, 2, "note4", 1, 16, 8, "nt08_re");
						setCndNote(1, 2, "note8", 2,  0, 6, "nt06_si");
						setCndNote(1, 2, "note4", 2,  4, 5, "nt05_ra");
						setCndNote(1, 2, "note8", 2,  8, 4, "nt04_so");
						setCndNote(1, 2, "note8", 2, 11, 4, "nt04_so");
						setCndNote(1, 2, "note4s",2, 15, 3, "nt03_fa");
						setCndNote(1, 2, "note8", 2, 19, 4, "nt04_so");
						setCndNote(1, 2, "note2", 3,  0, 5, "nt05_ra");
						
						setCndNote(1, 3, "note4", 0,  0, 4, "nt04_so");
						setCndNote(1, 3, "note8s",0,  4, 3, "nt03_fa");
						setCndNote(1, 3, "note8", 0,  7, 4, "nt04_so");
						setCndNote(1, 3, "note4", 0, 11, 5, "nt05_ra");
						setCndNote(1, 3, "note8", 0, 15, 4, "nt04_so");
						setCndNote(1, 3, "note8", 0, 18, 5, "nt05_ra");
						setCndNote(1, 3, "note4", 1,  0, 6, "nt06_si");
						setCndNote(1, 3, "note8", 1,  5, 7, "nt07_do");
						setCndNote(1, 3, "note8", 1,  8, 6, "nt06_si");
						setCndNote(1, 3, "note4", 1, 13, 2, "nt02_mi");
						setCndNote(1, 3, "note4", 1, 18, 5, "nt05_ra");
						setCndNote(1, 3, "note2", 2,  1, 4, "nt04_so");
						setCndNote(1, 3, "note2s",2, 11, 3, "nt03_fa");
						setCndNote(1, 3, "note2", 3,  1, 4, "nt04_so");
						break;

					case 8:
						setCndObj(2, 1, "spr_3-1", 217, 673, "se_enka");
						setCndObj(2, 2, "spr_3-2", 268, 690, "se_triangle");
						setCndObj(2, 3, "spr_3-3", 193, 742, "se_cymbal");
						break;

					case 9:
						setObj("j_keyboard", 512, 762, "key00p");
						setCndNote(2, 1, "note4", 0,  0, 6, "nt06_si");
						setCndNote(2, 1, "note4", 0,  6, 8, "nt08_re");
						setCndNote(2, 1, "note2", 0, 12, 8, "nt08_re");
						setCndNote(2, 1, "note4", 1,  0, 7, "nt07_do");
						setCndNote(2, 1, "note4", 1,  6, 9, "nt09_mi");
						setCndNote(2, 1, "note2", 1, 12, 9, "nt09_mi");
						setCndNote(2, 1, "note4s",2,  0, 3, "nt03_fa");
						setCndNote(2, 1, "note4s",2,  6, 3, "nt03_fa");
						setCndNote(2, 1, "note4", 2, 12, 2, "nt02_mi");
						setCndNote(2, 1, "note4s",2, 18, 3, "nt03_fa");
						setCndNote(2, 1, "note4", 3,  0, 4, "nt04_so");
						setCndNote(2, 1, "note4", 3,  6, 5, "nt05_ra");
						setCndNote(2, 1, "note2", 3, 12, 6, "nt06_si");

						setCndNote(2, 2, "note4", 0,  0, 6, "nt06_si");
						setCndNote(2, 2, "note8", 0,  4, 1, "nt01_re");
						setCndNote(2, 2, "note8", 0,  7, 6, "nt06_si");
						setCndNote(2, 2, "note8", 0, 10, 5, "nt05_ra");
						setCndNote(2, 2, "note8", 0, 13, 4, "nt04_so");
						setCndNote(2, 2, "note8s",0, 16, 3, "nt03_fa");
						setCndNote(2, 2, "note8", 0, 19, 4, "nt04_so");
						setCndNote(2, 2, "note4", 1,  0, 7, "nt07_do");
						setCndNote(2, 2, "note4", 1,  5, 7, "nt07_do");
						setCndNote(2, 2, "note2", 1, 11, 7, "nt07_do");
						setCndNote(2, 2, "note4", 2,  0, 6, "nt06_si");
						setCndNote(2, 2, "note8", 2,  4, 1, "nt01_re");
						setCndNote(2, 2, "note8", 2,  7, 6, "nt06_si");
						setCndNote(2, 2, "note8", 2, 10, 5, "nt05_ra");
						setCndNote(2, 2, "note8", 2, 13, 4, "nt04_so");
						setCndNote(2, 2, "note8s",2, 16, 3, "nt03_fa");
						setCndNote(2, 2, "note8", 2, 19, 4, "nt04_so");
						setCndNote(2, 2, "note4", 3,  0, 5, "nt05_ra");
						setCndNote(2, 2, "note4", 3,  5, 5, "nt05_ra");
						setCndNote(2, 2, "note2", 3, 11, 5, "nt05_ra");
						
						setCndNote(2, 3, "note2", 0,  0, 4, "nt04_so");
						setCndNote(2, 3, "note8s",0, 10, 3, "nt03_fa");
						setCndNote(2, 3, "note8", 0, 13, 4, "nt04_so");
						setCndNote(2, 3, "note4", 0, 18, 5, "nt05_ra");
						setCndNote(2, 3, "note2", 1,  0, 2, "nt02_mi");
						setCndNote(2, 3, "note2", 1, 10, 1, "nt01_re");
						setCndNote(2, 3, "note2", 2,  0, 7, "nt07_do");
						setCndNote(2, 3, "note8", 2, 10, 6, "nt06_si");
						setCndNote(2, 3, "note8", 2, 13, 7, "nt07_do");
						setCndNote(2, 3, "note4", 2, 18, 8, "nt08_re");
						setCndNote(2, 3, "note2", 3,  0, 5, "nt05_ra");
						break;

					case 10:
						setCndObj(2, 1, "spr_5-1", 826, 718, "se_kirakira");
						setCndObj(2, 2, "spr_5-2", 331, 295, "se_suzu");
						setCndObj(2, 3, "spr_5-3", 412, 732, "se_pet_do");
						setCndObj(2, 3, "spr_5-3a", 608, 726, "se_pet_re");
						setCndObj(2, 3, "spr_5-3b", 704, 727, "se_pet_mi");
						setCndObj(2, 3, "spr_5-3c", 790, 583, "se_pet_fa");
						setCndObj(2, 3, "spr_5-3d", 900, 726, "se_pet_so");
						break;

					case 11:
						setObj("j_end", 750, 650, "se_glissando");
						break;

				}
		} // of setAllObj()

		/// <summary>
		/// Starts the slide-out. m_updateCnt restarts at 0 so update ends the slide after 0.5
		/// seconds.
		/// </summary>
		public void setMove() {
			m_state = PS_MOVE;
			m_updateCnt = 0;
		}
		/// <summary>
		/// Makes this page the visible one: it picks its BGM and moves all its sprites from the
		/// back layer to the front layer.
		/// </summary>
		public void setFrnt() {
			m_state = PS_FRNT;
			// Reads TBL_BGM by CurrentIndex, which addPage has already set to this page's index.
			string bgm = TBL_BGM[CurrentIndex];
			if(bgm == "x") {
				p_main.bgmName = null;
			} else if(bgm == "sfl_s1c1") {
				p_main.bgmName = "sfl_s1c"+dice[0];
			} else if(bgm == "sfl_s2c1") {
				p_main.bgmName = "sfl_s2c"+dice[1];
			} else if(bgm == "sfl_s3c1") {
				p_main.bgmName = "sfl_s3c"+dice[2];
			} else {
				p_main.bgmName = bgm;
			}
				
			for(int i=0; i<Sprites.Length; i++) {
				if(Sprites[i] == null) continue;
				Sprites[i].setLayer("PageF");
			}
			for(int i=0; i<m_gid.Length; i++) {
				if(m_gid[i] == null) continue;
				m_gid[i].setLayer("PageF");
			}
			for(int i=0; m_key != null && i<m_key.Length; i++) {
				if(m_key[i] == null) continue;
				m_key[i].setLayer("PageF");
			}
			for(int i=0; m_num != null && i<m_num.Length; i++) {
				if(m_num[i] == null) continue;
				m_num[i].setLayer("PageF");
			}
		}
		
		/// <summary>
		/// Plays a touched object's sound. For a note it also flashes the key it stands for and
		/// feeds that key into the melody check, so touching the printed notes counts like playing
		/// them.
		/// </summary>
		private void playTouchSE(int idx) {
			GameUtil.playSE(m_touchSE[idx]);
			if(m_touchSE[idx].IndexOf("nt") != -1) {
				int no = se2score(m_touchSE[idx]);
				m_key[no].setAlpha(1);
				lstIpt.Add(no);
				chkNote();
			}
		}
		/// <summary>
		/// Maps a note sound name to the index of its key among the 20 keys, or -1 for any other
		/// name. For example "nt06_si" gives 11.
		/// </summary>
		private int se2score(string se) {
			int noteNum = -1;
			if(se == "nt01_re") noteNum =  2;
			if(se == "nt02_mi") noteNum =  4;
			if(se == "nt03_fa") noteNum =  6;
			if(se == "nt04_so") noteNum =  7;
			if(se == "nt05_ra") noteNum =  9;
			if(se == "nt06_si") noteNum = 11;
			if(se == "nt07_do") noteNum = 12;
			if(se == "nt08_re") noteNum = 14;
			if(se == "nt09_mi") noteNum = 16;
			return noteNum;
		}

		/// <summary>
		/// Piecewise-linear interpolation across four keyframes spread evenly over rate 0 to 1
		/// (segments of 1/3). It returns 1 outside (0, 1). With {1, 1.2, 0.8, 1} and rate 0.5 the
		/// second segment gives 1.2 + (0.8-1.2)*0.5 = 1.0.
		/// </summary>
		private float touchScale(float[] ary, float rate) {
			if(rate <= 0 || rate >= 1) return 1;
			float transRate = 1f/(ary.Length-1);
			if(transRate > rate) {
				return ary[0] + (ary[1] - ary[0])*rate/transRate;
			} else if(transRate*2 > rate) {
				rate -= transRate;
				return ary[1] + (ary[2] - ary[1])*rate/transRate;
			} else if(transRate*3 > rate) {
				rate -= transRate*2;
				return ary[2] + (ary[3] - ary[2])*rate/transRate;
			} else {
				return 1f;
			}
		}
		
		/// <summary>
		/// Runs once per frame for lstPage[0] only. In front it handles key fading, object touches,
		/// the squash animation and swipes. While moving it slides every sprite. A page in PS_BACK
		/// does nothing until it becomes the first entry.
		/// </summary>
		public void update() {
			switch(m_state) {
					case PS_FRNT:
						// Highlighted keys fade back out each frame after chkPiano or playTouchSE
						// set them to full alpha.
						if(m_key != null) {
						for(int i=0; i<KEY_NUM; i++) {
							m_key[i].setAlpaGo2Zero(Time.deltaTime);
						}}
						// Touch Event
						bool isUseBtn = false;
						// The hit box is the sprite's width and height, centred h/2 above its
						// position.
						for(int i=1; i<=m_objNum; i++) {
							int w = Sprites[i].getWidth();
							int h = Sprites[i].getHeight();
							int x = (int)(Sprites[i].getPosX());
							int y = (int)(Sprites[i].getPosY()) + h/2;
							if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, x, y, w, h)) {
								// The keyboard reacts while a touch is held, so sliding across it
								// plays keys. Other objects fire only on a new touch, so holding
								// one does not restart its sound every frame.
								if(m_touchSE[i] != "key00p" && !GameUtil.isTouchEvent(GameUtil.TOUCH_BEGAN)) {
									// not keyboard, still scaling
									continue;
								}
								// An object still mid-animation is reset to normal size before the
								// new one starts.
								if(m_touchId != -1) Sprites[m_touchId].setScale(1,1);
								m_touchId  = i;
								m_touchCnt = 0;
								if(m_touchSE[m_touchId] == "key00p") {
									chkPiano((int)(GameUtil.touchPos.x), (int)(GameUtil.touchPos.y));
								} else {
									playTouchSE(i);
								}
								GameUtil.moveEventTicket = false;// 1 shot only
								isUseBtn = true;
							}
							// lastKey is cleared while no object has been hit so far, so lifting
							// the finger lets the same key sound again.
							if(!isUseBtn) lastKey = -1;
						}
						// The keyboard itself is never squashed; other touched objects stretch
						// wide and then tall over GameDefs.TIME_TOUCHANM seconds.
						if(m_touchId != -1 && m_touchSE[m_touchId] != "key00p") {
							float[] arr1 = {1,1.2f,0.8f,1};
							float[] arr2 = {1,0.8f,1.2f,1};
							float rate = m_touchCnt/GameDefs.TIME_TOUCHANM;
							float sX = touchScale(arr1, rate);
							float sY = touchScale(arr2, rate);
							Sprites[m_touchId].setScale(sX, sY);
							m_touchCnt += Time.deltaTime;
							if(m_touchCnt > GameDefs.TIME_TOUCHANM) {
								Sprites[m_touchId].setScale(1,1);
								m_touchId = -1;
							}
						}
						
						// A swipe counts only when no object was touched this frame, no turn is
						// running and no button press is pending.
						if(!isUseBtn && !p_main.btnLock && p_main.useBtn == -1) {	// use TouchEvent
							int WID = 100;
							int dir = GameUtil.moveTouchEventDir(WID);
							// Swiping right goes back and swiping left goes forward, limited to
							// pages 0 to TBL_PAGENAME.Length-1.
							if((dir == GameDefs.DIR_R && CurrentIndex > 0) || (dir == GameDefs.DIR_L && CurrentIndex < TBL_PAGENAME.Length-1)) {
								// The swipe reuses the arrow buttons' command path, so updateBtn
								// performs the turn 0.2 seconds later.
								p_main.useBtn = (dir == GameDefs.DIR_R) ? BTN_L : BTN_R;
								GameUtil.playSE("se_turn_over");
								GameUtil.moveEventTicket = false;
								p_main.c_updateCnt = 0;
							}
						}

						break;
					
					case PS_MOVE:
						
						// 2200 pixels per second for the 0.5 second slide moves about 1100 pixels,
						// which is past the half width of 512.
						float move = -2200f;
						if(moveDir == 2) move *= -1;
						for(int i=0; i<Sprites.Length; i++) {
							if(Sprites[i] == null) continue;
							float x = Sprites[i].getPosX() + move * Time.deltaTime;
							float y = Sprites[i].getPosY();
							Sprites[i].setPosXY(x, y);
						}
						for(int i=0; i<m_gid.Length; i++) {
							if(m_gid[i] == null) continue;
							float x = m_gid[i].getPosX() + move * Time.deltaTime;
							float y = m_gid[i].getPosY();
							m_gid[i].setPosXY(x, y);
						}
						for(int i=0; m_key != null && i<m_key.Length; i++) {
							if(m_key[i] == null) continue;
							float x = m_key[i].getPosX() + move * Time.deltaTime;
							float y = m_key[i].getPosY();
							m_key[i].setPosXY(x, y);
						}
						for(int i=0; m_num != null && i<m_num.Length; i++) {
							if(m_num[i] == null) continue;
							float x = m_num[i].getPosX() + move * Time.deltaTime;
							float y = m_num[i].getPosY();
							m_num[i].setPosXY(x, y);
						}	// for(objNum)
						
						// Once off screen, all the page's sprites are destroyed and PS_OUTS tells
						// update_title to drop it and bring the next page forward.
						if(m_updateCnt > 0.5f) {
							m_state = PS_OUTS;
							Sprites = GameSprite.DestroyAry(Sprites);
							m_gid = GameSprite.DestroyAry(m_gid);
							m_key = GameSprite.DestroyAry(m_key);
							m_num = GameSprite.DestroyAry(m_num);
						}
						break;
			}
			m_updateCnt += Time.deltaTime;
		}

		// Check note
		private void chkNote() {
			// Nothing is checked until at least as many keys have been pressed as the melody has
			// notes.
			if(!m_isChkNote) return;
			if(lstAns .Count > lstIpt.Count) return;
			
			// Check error
			int anscount = lstAns .Count;
			// First pass: the newest inputs are compared position by position with the whole
			// melody. Fewer than 3 mismatches counts as played: a perfect run gets "clap_a",
			// otherwise "clap_b".
			int iptcount = lstIpt.Count;
			int err = 0;
			for(int i=0; i<anscount; i++) {
				int ans = lstAns[anscount-1-i];
				int ipt = lstIpt[iptcount-1-i];
				if(ans != ipt) err ++;
			}
			if(err < 3) {
				delaySE = (err == 0) ? "clap_a" : "clap_b";
				delayCnt = GameDefs.TIME_DERAYSE;
				lstIpt.Clear();
				return;
			}
			
			// Second pass, for inputs that are shifted. Walking from the newest input back, each
			// input either matches the next expected note (counting backwards) or counts as an
			// error. For melody {2,4,6} and input {2,4,6,11}, the first pass finds 3 mismatches,
			// but here 11 is one error and 6, 4, 2 match, so err is 1.
			err = 0;
			int matchCnt = 0;
			for(int i=0; i<iptcount; i++) {
				int ans = lstAns[anscount-1-matchCnt];
				int ipt = lstIpt[iptcount-1-i];
				if(ans != ipt) {
					err ++;
				} else {
					matchCnt ++;
				}
				// Stops once the whole melody has been matched, so older inputs are not counted as
				// errors.
				if(matchCnt == anscount) break;
			}
			// The whole melody must be found with at most 3 stray presses among the inputs read.
			if(err < 4 && matchCnt == anscount) {
				delaySE = (err == 0) ? "clap_a" : "clap_b";
				delayCnt = GameDefs.TIME_DERAYSE;
				lstIpt.Clear();
				return;
			}
			
			// Trim list
			while(lstAns.Count+4 <= lstIpt.Count) {
				// Drops the oldest inputs so at most anscount+3 are kept, the most the second pass
				// can still accept.
				lstIpt.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Creates a black full-screen fill, scaled 512 by 192, at the given alpha.
	/// </summary>
	private void setFill(float alp, string layer="Dlg", float z=1) {
		sprFill = new GameSprite("fill", layer, new Vector3(0, 0, z));
		sprFill.setScale(512, 192);
		sprFill.setColor(0);
		sprFill.setAlpha(alp);
	}
	
	/// <summary>
	/// Destroys the help dialog sprites and nulls the arrays.
	/// </summary>
	private void destroy_dlg() {
		if(dlgImg != null) {
			for(int i=0; i<dlgImg.Length; i++) {
				if(dlgImg[i] != null) {
					dlgImg[i].DestroySprite();
					dlgImg[i] = null;
				}
			}
			dlgImg = null;
		}
		if(dlgBtn != null) {
			for(int i=0; i<dlgBtn.Length; i++) {
				if(dlgBtn[i] != null) {
					dlgBtn[i].DestroySprite();
					dlgBtn[i] = null;
				}
			}
			dlgBtn = null;
		}
	}

	/// <summary>
	/// Sets up the app once: ads requested, screen kept awake, arrow buttons pushed outward, sounds
	/// loaded, save records reset, language picked, then the title page.
	/// </summary>
	void Awake () {
		GoogleAdScript.isRequestAd = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// fitX()*6/10 moves the left arrow left and the right arrow right. TBL_BTNPOS is static,
		// so the change lasts for later reads.
		TBL_BTNPOS[0,0] -= (GameUtil.fitX()*6)/10;
		TBL_BTNPOS[1,0] += (GameUtil.fitX()*6)/10;
		GameUtil.initSND(GameDefs.SNDLIST_ALL);
		// Every record is reset to 0 at each start, then page number and language are set.
		for(int i=0; i<GameDefs.SAVEDATA_LEN; i++) {
			GameUtil.setRecord(i, 0);
		}
		GameUtil.setRecord(0, 1);	// pagenum
		// Language record 0 is used for Japanese systems and 1 for all others.
		if(Application.systemLanguage == SystemLanguage.Japanese) {
			GameUtil.setRecord(GameDefs.DATA_LANG, 0);	// English/Japanese
		} else {
			GameUtil.setRecord(GameDefs.DATA_LANG, 1);	// English
		}
		init_title();
	}

	/// <summary>
	/// Puts page 0 in front over the wallpaper with a fresh roll of the dice.
	/// </summary>
	void init_title() {
		gameScene = GS_TITLE;
		// spawn
		sprBg = new GameSprite("i_wallpaper", "Back");
		
		// Mozart's Dice
		for(int i=0; i<3; i++) dice[i] = GameUtil.rnd(1, 3);
		
		// The first page is added directly in front with no slide, so addPage sets bgmName itself.
		addPage(0, true);
	}

	void Update() {
		// An open confirm dialog takes the whole frame, so the scene update and c_updateCnt pause.
		if(update_ask())  return;
		switch(gameScene) {
				case GS_TITLE:
					update_title();	break;
				case GS_DLG_HELP:
					update_dlgHelp();	break;
		}
		// This counter is shared with the 0.2 second button delay, the shuffle sign blink and the
		// help dialog.
		c_updateCnt += Time.deltaTime;
	}
	
	/// <summary>
	/// Draws and handles the UI buttons. It returns true when it accepts a press or runs a pending
	/// command, and update_title then skips the page update for that frame.
	/// </summary>
	private bool updateBtn() {
		// Buttons are created on first use and kept for the whole run.
		if(btn == null) {
			btn = new GameSprite[BTN_NUM];
			for(int i=0; i<BTN_NUM; i++) {
				btn[i] = new GameSprite(TBL_BTNNAME[i], "UI").setPosXY(TBL_BTNPOS[i,0], TBL_BTNPOS[i,1]);
			}
		}
		bool isEnabled = (!btnLock);
		int color = (isEnabled) ? 0xffffff : GameDefs.COL_DISABLE;
		
		// The arrows sway apart and together by up to 8 pixels.
		float osc = 8f*Mathf.Sin(Time.time*4f);
		btn[0].setPosXY(TBL_BTNPOS[0,0] - osc, TBL_BTNPOS[0,1]);
		btn[1].setPosXY(TBL_BTNPOS[1,0] + osc, TBL_BTNPOS[1,1]);
		
		// Runs the pending command once 0.2 seconds have passed since the press or swipe reset
		// c_updateCnt.
		if(useBtn != -1 && c_updateCnt >= 0.2f) {	// Use command
			switch(useBtn) {
					// Returning to page 0 slides the current page right like a back turn. btnLock
					// stays set until the slide ends in update_title.
					case BTN_BACK:
						// Jump
						btnLock = true;
						Page.CurrentIndex = 0;
						addPage(Page.CurrentIndex, false, 2);
						break;
					// Back and forward pass moveDir 2 and 3 so the old page slides right or left.
					case BTN_L:
						btnLock = true;
						Page.CurrentIndex --;
						addPage(Page.CurrentIndex, false, 2);
						break;
					case BTN_R:
						btnLock = true;
						Page.CurrentIndex ++;
						addPage(Page.CurrentIndex, false, 3);
						break;
					case BTN_MORE:
						// Google Play developer page
						Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
						break;
					case BTN_HELP:
						backScene = gameScene;
						init_dlgHelp(0);
						break;
					// After the language flag flips, the buttons and the front page image get
					// setSprite again with their same names.
					case BTN_LANG:
						GameUtil.swichFlgRecord(GameDefs.DATA_LANG);
						// re-draw pages
						for(int i=0; i<BTN_NUM; i++) {
							btn[i].setSprite(TBL_BTNNAME[i]);
						}
						Page p = lstPage[0];
						p.Sprites[0].setSprite(TBL_PAGENAME[0]);
						break;
			}
			useBtn = -1;
			return true;
		}
		
		// index
		bool active = false;
		// Page 0 shows next, more, language and help; the last page shows back and return to
		// start; other pages show only the two arrows.
		for(int i=0; i<BTN_NUM; i++) {
			if(Page.CurrentIndex == 0) {
				active = (i == BTN_R || i == BTN_MORE || i == BTN_LANG || i == BTN_HELP);
			} else if(Page.CurrentIndex == TBL_PAGENAME.Length-1) {
				active = (i == BTN_L || i == BTN_BACK);
			} else {
				active = (i == BTN_L || i == BTN_R);
			}
			btn[i].setActive(active && !btnLock);
			btn[i].setColor(color);
			if(!isEnabled || !active) continue;
			int x = (int)btn[i].getPosX();
			int y = (int)btn[i].getPosY();
			// A button fires on release within BTN_DIST of its position and grows while pressed.
			// Only one press can wait at a time.
			if(useBtn == -1 && GameUtil.isTouchEventDist(GameUtil.TOUCH_END, x, y, BTN_DIST)) {
				switch(i) {
						case BTN_MORE:
							GameUtil.playSE("se_hmmark");
							break;
						case BTN_L:
						case BTN_R:
						case BTN_BACK:
							GameUtil.playSE("se_turn_over");
							break;
						case BTN_HELP:	
						case BTN_LANG:
							GameUtil.playSE("se_button");
							break;
				}
				c_updateCnt = 0;
				useBtn = i;
				return true;
			} else if(GameUtil.isTouchEventDist(GameUtil.TOUCH_PRESS, x, y, BTN_DIST)) {
				btn[i].setScale(1.2f);
			} else {
				btn[i].setScaleGo2One(Time.deltaTime);
			}
		}	// for(BTN_NUM);
		return false;
	}

	/// <summary>
	/// Page view frame: play BGM, fire any delayed clap, update ads, then either animate the
	/// shuffle popup or run buttons, the front page and the signs.
	/// </summary>
	private void update_title() {
		GameUtil.playBGM(bgmName);
		// The clap fires on the first frame delayCnt is below 0.
		if(delaySE != null && delayCnt < 0) {
			GameUtil.playSE(delaySE);
			delaySE = null;
		}
		delayCnt -= Time.deltaTime;
		// Ads are shown on the first four pages and the last page.
		GoogleAdScript.isRequestShow = (Page.CurrentIndex == TBL_PAGENAME.Length-1) || (Page.CurrentIndex < 4);
		// Msg
		if(msgCnt > 0) {
			// Over its 2 seconds the popup grows from scale 1 to 1.4, since rate = 1 +
			// (2-msgCnt)*0.2. It then releases btnLock and gives control back.
			msgCnt -= Time.deltaTime;
			float rate = 1f + (2f-msgCnt)*0.2f;
			msg.setScale(rate);
			if(msgCnt <= 0) {
				msg.DestroySprite();
				msg = null;
				btnLock = false;
			}
			return;
		}
		
		// A button action uses the frame, so the page does not also react to the same touch.
		if(updateBtn()) return;

		// PageChange
		Page p = lstPage[0];
		// Only the first page in the list is updated; a page waiting behind it stays still.
		p.update();
		// When the old page has left, the next page becomes the first entry and is shown in front,
		// and input is unlocked.
		if(p.m_state == PS_OUTS) {
			lstPage.Remove(p);
			p = lstPage[0];
			p.setFrnt();
			btnLock = false;
			GameUtil.moveEventTicket = false;
		}
		
		// Msg
		if(Page.CurrentIndex == 0 && !btnLock && GameUtil.isShffle()) {
			// A shuffle on page 0 swaps any sign for the popup, rolls the dice again and plays the
			// shuffle sound. Later pages pick up the new dice when they are built.
			if(msg != null) {
				msg.DestroySprite();
				msg = null;
			}
			msgCnt = 2f;
			msg = new GameSprite("j_change", "UI");
			// Mozart's Dice
			for(int i=0; i<3; i++) dice[i] = GameUtil.rnd(1, 3);
			GameUtil.playSE("se_shuffle");
		} else if(btnLock && msg != null) {
			msg.DestroySprite();
			msg = null;
		} else if(!btnLock && Page.CurrentIndex == 0) {
			// On page 0 the shuffle sign swaps between two images every half second of
			// c_updateCnt.
			string name = (c_updateCnt%1f < 0.5f) ? "j_sgn_shuffle_a" : "j_sgn_shuffle_b";
			if(msg == null) {
				msg = new GameSprite(name, "UI").setPosXY(-120, -250);
			} else {
				msg.setSprite(name);
			}
		} else if(!btnLock && Page.CurrentIndex == TBL_PAGENAME.Length-1) {
			if(msg == null) {
				msg = new GameSprite("j_sgn_totitle", "UI").setPosXY(0, -150);
			} else {
				// Alpha follows Time.time, so the pulse keeps running between frames.
				float alp = 1f + 1f*Mathf.Sin(Time.time*2f);
				msg.setAlpha(alp);
			}
		}
	}

	/// <summary>
	/// Sets the page index and appends the new page. If a page is already shown it starts sliding
	/// out and the new page waits behind it in PageB; the first page is created in front and sets
	/// the BGM itself.
	/// </summary>
	private void addPage(int idx, bool isFront, int moveDir=0) {
		Page.CurrentIndex = idx;
		// The old page must start moving before the new one is built, since the new Page's
		// constructor clears the shared note lists.
		if(!isFront) {
			Page p = lstPage[0];
			p.setMove();
		} else {
			bgmName = TBL_BGM[idx];
		}
		Page.moveDir = moveDir;
		lstPage.Add(new Page(idx, isFront));
	}
	
	/// <summary>
	/// Opens a confirm dialog of the given type: two buttons at x ±120, a dim fill, a window and
	/// the message. Setting askTyp makes update_ask take over each frame.
	/// </summary>
	private void init_ask(int typ) {
		askTyp = typ;
		int x = -120;
		int y = -100;
		askBtn = new GameSprite[2];
		askBtn[0] = new GameSprite(TBL_ASK_BTN_NAME[0,0], "Ask", new Vector3(x, y, -1));
		askBtn[1] = new GameSprite(TBL_ASK_BTN_NAME[1,0], "Ask", new Vector3(-x, y, -1));
		askImg = new GameSprite[3];
		askImg[0] = new GameSprite("fill", "Ask", new Vector3(0, 0, 1));
		askImg[0].setAlpha(GameDefs.ALP_FILL);
		askImg[0].setColor(0);
		askImg[0].setScale(512, 192);
		askImg[1] = new GameSprite("wnd_main", "Ask");
		askImg[2] = new GameSprite(TBL_ASK_MSG[typ], "Ask", new Vector3(0, 90, -1));
	}

	/// <summary>
	/// Returns false when no dialog is open. Otherwise it handles the two buttons and returns true
	/// so the rest of Update is skipped.
	/// </summary>
	private bool update_ask() {
		if(askTyp == -1) return false;
		for(int j=0; j<askBtn.Length; j++) {
			if(askBtn[j] == null) continue;
			int x = (int)askBtn[j].getPosX();
			int y = (int)askBtn[j].getPosY();
			int w = 130;
			int h = 70;
			// Releasing on either button (a 130 by 70 box around its position) plays the button
			// sound and closes the dialog; holding shows the pressed image.
			if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_END, x, y, w, h)) {
				switch(j) {
						case 0:
							 GameUtil.playSE("se_button");
							break;						
						case 1:
							 GameUtil.playSE("se_button");
							break;
				}
				destroy_ask();
				return true;
			} else if(GameUtil.isTouchEventCenter(GameUtil.TOUCH_PRESS, x, y, w, h)) {
				askBtn[j].setSprite(TBL_ASK_BTN_NAME[j,1]);
			} else {
				askBtn[j].setSprite(TBL_ASK_BTN_NAME[j,0]);
			}
		}
		return true;
	}

	/// <summary>
	/// Closes the confirm dialog, destroying its sprites and resetting askTyp.
	/// </summary>
	private void destroy_ask() {
		askTyp = -1;
		if(askImg != null) {
			for(int i=0; i<askImg.Length; i++) {
				if(askImg[i] != null) {
					askImg[i].DestroySprite();
					askImg[i] = null;
				}
			}
			askImg = null;
		}
		if(askBtn != null) {
			for(int i=0; i<askBtn.Length; i++) {
				if(askBtn[i] != null) {
					askBtn[i].DestroySprite();
					askBtn[i] = null;
				}
			}
			askBtn = null;
		}
		askTyp = -1;
	}
	
	// helpPage
	private void init_dlgHelp(int page) {
		// Opens help on the given page and switches the scene, so Update stops running the page
		// view until it is closed. backScene must already hold the scene to return to.
		helpPage = page;
		gameScene = GS_DLG_HELP;
		// Spawn
		dlgImg = new GameSprite[2];
		dlgImg[0] = new GameSprite("j_help"+page, "Dlg");
		dlgImg[0].setPosY(HELP_Y);
		dlgImg[1] = new GameSprite("fill", "Dlg").setPosZ(1);
		dlgImg[1].setScale(512, 192);
		dlgImg[1].setColor(0);
		dlgImg[1].setAlpha(GameDefs.ALP_FILL);
		dlgBtn = new GameSprite[2];
		for(int i=0; i<dlgBtn.Length; i++) {
			// The help buttons get the same fitX shift the right arrow gets in Awake.
			float x = TBL_HELP_BTN_POS[i,0] + (GameUtil.fitX()*6)/10;
			float y = TBL_HELP_BTN_POS[i,1];
			dlgBtn[i] = new GameSprite(TBL_HELP_BTN_NAME[i], "Dlg").setPosXY(x, y).setPosZ(-2);
		}
		useDlgBtn = -1;
	}
	/// <summary>
	/// Handles the help buttons with the same release-then-0.2-second pattern as updateBtn.
	/// </summary>
	private void update_dlgHelp() {
		if(useDlgBtn != -1 && c_updateCnt >= 0.2f) {	// Use command
			switch(useDlgBtn) {
					case 1:
						gameScene = backScene;
						destroy_dlg();
						return;
					case 0:
						// Next moves from page 0 to page 1 and swaps the help image.
						helpPage = (helpPage+1)%2;	// 2page
						dlgImg[0].DestroySprite();
						dlgImg[0] = new GameSprite("j_help"+helpPage, "Dlg").setPosY(HELP_Y);
						break;
			}
			useDlgBtn = -1;
		}
		for(int j=0; j<dlgBtn.Length; j++) {
			if(dlgBtn[j] == null) continue;
			// Page 0 shows only the next button and page 1 only the close button.
			bool active = (j == helpPage);
			dlgBtn[j].setActive(active);
			if(!active) continue;
			int x = (int)dlgBtn[j].getPosX();
			int y = (int)dlgBtn[j].getPosY();
			if(useDlgBtn == -1 && GameUtil.isTouchEventDist(GameUtil.TOUCH_END, x, y, BTN_DIST)) {
				switch(j) {
						case 0:
							GameUtil.playSE("se_button");
							break;
						case 1:
							GameUtil.playSE("se_button");
							break;
				}
				c_updateCnt = 0;
				useDlgBtn = j;
				return;
			} else if(GameUtil.isTouchEventDist(GameUtil.TOUCH_PRESS, x, y, BTN_DIST)) {
				dlgBtn[j].setScale(1.2f);
			} else {
				dlgBtn[j].setScaleGo2One(Time.deltaTime);
			}
		}
	}

}
