/*
 * Wraps one GameObject carrying a SpriteRenderer and edits it in place: the constructor places the
 * object, then loads the sprite and sets the sorting layer, and every later call changes that same
 * transform or renderer. The position setters all pass through the private setPos and return this,
 * so calls can be chained; any coordinate not being changed is read back from the transform.
 */
using UnityEngine;

/**
 * 画面に出す一枚の絵.
 * Resources の Sprite/名前 を SpriteRenderer で表示する。座標は画面中央が原点のピクセル(y は上向き)、z は同じレイヤー内の前後。
 * j_ で始まる名前は言語ごとに絵がある: DATA_LANG が 1 (英語) の時は e_ の絵を使う。
 */
public class GameSprite {
	private GameObject obj;
	private SpriteRenderer spr;

	public GameSprite(string name, string layer) : this(name, layer, Vector3.zero) {
	}

	public GameSprite(string name, string layer, Vector3 pos) {
		obj = new GameObject(name, typeof(SpriteRenderer));
		spr = obj.GetComponent<SpriteRenderer>();
		obj.transform.localPosition = pos;
		setSprite(name);
		setLayer(layer);
	}

	public void setSprite(string name) {
		// Example: j_title with the language record at 1 loads Sprite/e_title; any other record
		// value, or a name without j_, loads the name unchanged.
		if(name.StartsWith("j_") && GameUtil.getRecord(GameDefs.DATA_LANG) == 1) {
			name = "e_" + name.Substring(2);
		}
		spr.sprite = (Sprite)Resources.Load("Sprite/" + name, typeof(Sprite));
		// A missing asset leaves sprite null, so getWidth and getHeight give 0; only an error is
		// logged.
		if(spr.sprite == null) {
			Debug.LogError("setSprite Error. Sprite is null :" + name);
		}
	}

	public void setLayer(string layer) {
		spr.sortingLayerName = layer;
	}

	//----------------------
	// Position
	//----------------------
	private GameSprite setPos(float x, float y, float z) {
		obj.transform.localPosition = new Vector3(x, y, z);
		return this;
	}

	public GameSprite setPosXY(float x, float y) {
		return setPos(x, y, obj.transform.localPosition.z);
	}

	public GameSprite setPosY(float y) {
		return setPos(getPosX(), y, obj.transform.localPosition.z);
	}

	public GameSprite setPosZ(float z) {
		return setPos(getPosX(), getPosY(), z);
	}

	public float getPosX() {
		return obj.transform.localPosition.x;
	}

	public float getPosY() {
		return obj.transform.localPosition.y;
	}

	/** 絵の幅(ピクセル)。絵が無い時は 0 */
	public int getWidth() {
		return (spr.sprite == null) ? 0 : spr.sprite.texture.width;
	}

	public int getHeight() {
		return (spr.sprite == null) ? 0 : spr.sprite.texture.height;
	}

	//----------------------
	// Scale / Color
	//----------------------
	public void setScale(float x, float y) {
		obj.transform.localScale = new Vector3(x, y, 1);
	}

	public void setScale(float s) {
		setScale(s, s);
	}

	/** スケールを dt ずつ 1 に近づける */
	public void setScaleGo2One(float dt) {
		Vector3 s = obj.transform.localScale;
		// Only each axis's offset from 1 goes to go2zero: scale 1.5 with dt 0.1 passes 0.5, and
		// the result is added back to 1.
		setScale(1 + GameUtil.go2zero(s.x - 1, dt), 1 + GameUtil.go2zero(s.y - 1, dt));
	}

	/** 0xRRGGBB、アルファはそのまま */
	public void setColor(int rgb) {
		// Example: 0xFF8000 gives r 1, g 128/255, b 0; bits above the low 24 are masked away.
		spr.color = new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, spr.color.a);
	}

	public void setAlpha(float a) {
		Color c = spr.color;
		spr.color = new Color(c.r, c.g, c.b, a);
	}

	/** アルファを dt ずつ 0 に近づける */
	public void setAlpaGo2Zero(float dt) {
		setAlpha(GameUtil.go2zero(spr.color.a, dt));
	}

	public void setActive(bool active) {
		obj.SetActive(active);
	}

	public void DestroySprite() {
		Object.Destroy(obj);
	}

	/** 配列の絵を全て破棄して null を戻す */
	public static GameSprite[] DestroyAry(GameSprite[] ary) {
		if(ary != null) {
			foreach(GameSprite s in ary) {
				if(s != null) s.DestroySprite();
			}
		}
		// Returning null lets a caller destroy the sprites and clear its array variable in one
		// assignment.
		return null;
	}
}
