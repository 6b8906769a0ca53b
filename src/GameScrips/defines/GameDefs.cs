/*
 * Game-wide constants: the 1024x768 reference layout, flick direction codes, sound names used as
 * SoundManager clip keys, timing values, record ids for GameUtil records, and the list of all
 * sounds to load.
 */
using UnityEngine;

/**
 * ゲーム全体で使用する定数
 * 概ね画面パーツのＩＤを一か所に集めている
 */
public class GameDefs{
	public const int SCR_W = 1024;			/** 実表示サイズ横*/
	public const int SCR_H = 768;			/** 実表示サイズ縦*/

	/// <summary>
	/// moveTouchEventDir returns these codes, so they must stay distinct from its -1 result for no
	/// flick.
	/// </summary>
	public const int DIR_D = 0;		/** Direct */
	public const int DIR_U = 1;
	public const int DIR_L = 2;
	public const int DIR_R = 3;

	
    /// <summary>
    /// A name is only playable if it appears in the loaded list and exists under Resources
    /// "Audio/".
    /// </summary>
    public const string BGM_TITLE = "bgm_cover";
    public const string BGM_MAIN = "bgm_main";

	public const string SE_OK = "se_button";
	public const string SE_CANCEL = "se_cancel";
    public const string SE_HMLOGO = "se_hmlogo";
    public const string SE_HMMARK = "se_hmmark";

	public const float ALP_FILL  = 0.7f;
	public const float TIME_TOUCHANM = (1.0f/3.0f);
	public const float TIME_DERAYSE = 0.5f;
	public const int COL_DISABLE = 0x808080;

	/// <summary>
	/// Record ids: GameUtil stores record n under the PlayerPrefs key "DATA_"+n.
	/// </summary>
	public const int DATA_FASTPLAY  = 0; /** クリアしているかどうか */
	public const int DATA_SND_ENEBLE= 1; /** 音はONかOFF */
	public const int DATA_LANG      = 2; /** 言語ONかOFF */
	public const int DATA_GAME		= 10; /** ゲーム本編用の共通 */
										  /** 基本共通＋本編用を常時 */
	public const int SAVEDATA_LEN   = 100;

	public const string URL_MORE = "https://play.google.com/store/apps/developer?id=Example+Studio";

	/// <summary>
	/// When passed to GameUtil.initSND, each name is loaded from Resources "Audio/" and becomes the
	/// lookup key, and names with no matching clip are skipped.
	/// </summary>
	public static string[] SNDLIST_ALL = new string[]{
        "se_button","se_cancel","se_hmlogo","se_hmmark",
        "bgm_cover", "bgm_main" , 
               
        "se_turn_over","sfl_s1c1","sfl_s1c2","sfl_s1c3",
        "sfl_s2c1","sfl_s2c2","sfl_s2c3","sfl_s3c1",
        "sfl_s3c2","sfl_s3c3","nt01_re","nt02_mi",
        "nt03_fa","nt04_so","nt05_ra","nt06_si",
        "nt07_do","nt08_re","nt09_mi","se10_fa",
        "se11_so","se_cowbell","se_cymbal","se_enka",
        "se_giro","se_glissando","se_glissando2","se_kirakira",
        "se_pafupafu","se_pet_do","se_pet_fa","se_pet_mi",
        "se_pet_re","se_pet_so","se_suzu","se_triangle",
        "se_waon","se_cage","se_shuffle", "key00p", "key01p", 
        "key02p", "key03p", "key04p", "key05p", "key06p", 
        "key07p", "key08p", "key09p", "key10p", "key11p", 
        "key12p", "key13p", "key14p", "key15p", "key16p", 
        "key17p", "key18p", "key19p",
        "clap_a","clap_b"
    };
}
