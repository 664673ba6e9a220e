/*
 * Static helpers that build NGUI objects under a parent and set them up in one call, plus
 * screen-size conversions. Most Create methods go through CreateGameObject, and every object they
 * create passes through SetGameObject, which parents it, copies the parent's layer, resets
 * position, rotation and scale, and activates it; callers then place it with the matching Set
 * method. Sizes come from LogScreenSize, which measures the screen in UIRoot units using the
 * root's active height as the reference. TriFunc is a small angle counter for sine-driven motion.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Util.cs
	@brief	画面部品(GameObject、スプライト、ラベル、ボタン)を作って設定する道具と、
			画面の向き・大きさの取得
*/
//------------------------------------------------------------------------------
public class Util
{
	//--------------------------------------------------------------
	/*!
		@brief		ボタンの種類
	*/
	//--------------------------------------------------------------
	public enum BUTTON_TYPE
	{
		NORMAL = 0,
	}

	// 端が縦横この比より長い画面をワイド画面とする
	public const float WIDE_SCREEN_ASPECT = 16f / 9f;

	//--------------------------------------------------------------
	// 画面
	//--------------------------------------------------------------
	public static ScreenOrientation ScreenOrientation
	{
		// Read from Unity on each access, not cached.
		get { return Screen.orientation; }
	}

	// 長辺と短辺の比が 16:9 より長い画面か
	public static bool IsWideScreen()
	{
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Min(Screen.width, Screen.height);
		// A zero-sized screen counts as not wide, which also avoids dividing by zero.
		if (shortSide <= 0f)
		{
			return false;
		}
		// The 0.01 margin keeps exact 16:9 from counting as wide: 1920x1080 gives 1.7778, below
		// 1.7878, while 2340x1080 gives 2.1667 and counts as wide.
		return longSide / shortSide > WIDE_SCREEN_ASPECT + 0.01f;
	}

	// UIRoot の座標で見た画面の大きさ(高さは UIRoot の基準の高さ)
	public static Vector2 LogScreenSize()
	{
		float height = Screen.height;
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		if (game != null && game.mRoot != null)
		{
			// Without GameMain or its root, the raw pixel height is used, so the result is then in
			// pixels.
			height = game.mRoot.activeHeight;
		}
		// The width keeps the screen's aspect ratio: an active height of 720 on a 1920x1080 screen
		// gives 720 * 1920 / 1080 = 1280. A zero screen height falls back to a square.
		float width = (Screen.height > 0) ? height * Screen.width / Screen.height : height;
		return new Vector2(width, height);
	}

	// UIRoot の座標の長さを画面のピクセルに直す(横・縦)
	public static float ToDevX(float x)
	{
		Vector2 sc = LogScreenSize();
		// Example: with a logical width of 1280 on a 1920-pixel screen, 100 units become 150
		// pixels; a zero logical size returns x unchanged.
		return (sc.x > 0f) ? x * Screen.width / sc.x : x;
	}
	public static float ToDevY(float y)
	{
		Vector2 sc = LogScreenSize();
		return (sc.y > 0f) ? y * Screen.height / sc.y : y;
	}

	// UIRoot の座標で見た画面の長辺
	public static float LogLongSideScreenSize()
	{
		Vector2 sc = LogScreenSize();
		// Takes the larger side whatever the orientation.
		return Mathf.Max(sc.x, sc.y);
	}

	// parent の子に、画面の side に付くアンカーを作る
	public static UIAnchor CreateAnchor(string name, GameObject parent, UIAnchor.Side side, Camera camera)
	{
		UIAnchor anchor = CreateGameObject(name, parent).AddComponent<UIAnchor>();
		anchor.side = side;
		anchor.uiCamera = camera;
		return anchor;
	}

	// parent の子に、深さ depth・描画順 sortingOrder のパネルを作る
	public static UIPanel CreatePanel(string name, GameObject parent, int depth, int sortingOrder)
	{
		UIPanel panel = CreateGameObject(name, parent).AddComponent<UIPanel>();
		panel.depth = depth;
		// depth orders panels against each other, and sortingOrder is passed on for renderer
		// sorting.
		panel.sortingOrder = sortingOrder;
		return panel;
	}

	// parent の子に、画面の side に付くアンカーを作る(CreateAnchor と同じ)
	public static UIAnchor CreateAnchorWithChild(string name, GameObject parent, UIAnchor.Side side, Camera camera)
	{
		return CreateAnchor(name, parent, side, camera);
	}

	//--------------------------------------------------------------
	// 三角関数で動かす角度(度)。AddDegree で進め、Sin で値を得る
	//--------------------------------------------------------------
	public class TriFunc
	{
		// 最大の角度に着いた時: 止まる / 始めの角度に戻る
		public enum MAXFUNC
		{
			STOP = 0,
			LOOP,
		}

		/// <summary>
		/// The current angle in degrees, moved by AddDegree and read by Sin.
		/// </summary>
		public float degree;
		public float startDegree;
		public float maxDegree;
		public MAXFUNC maxFunc;

		public TriFunc(float a_start, float a_max, MAXFUNC a_func)
		{
			degree = a_start;
			startDegree = a_start;
			maxDegree = a_max;
			maxFunc = a_func;
		}

		// 角度を進める。最大の角度に着いたら true
		public bool AddDegree(float a_deg)
		{
			degree += a_deg;
			// Below the maximum, only the angle changes.
			if (degree < maxDegree)
			{
				return false;
			}
			// LOOP needs a maximum above the start; otherwise, as with STOP, the angle is clamped
			// to the maximum.
			if (maxFunc == MAXFUNC.LOOP && maxDegree > startDegree)
			{
				// The overshoot carries over: with start 0 and max 360, a degree of 350 plus 20
				// gives 370, which wraps to 10.
				degree = startDegree + (degree - maxDegree);
			}
			else
			{
				degree = maxDegree;
			}
			// true is returned on every call that reaches or passes the maximum, so it comes back
			// on each wrap in LOOP and on every later call in STOP.
			return true;
		}

		public float Sin()
		{
			// Degrees are converted to radians first: 90 gives 1, and 30 gives 0.5.
			return Mathf.Sin(degree * Mathf.Deg2Rad);
		}
	}

	public static TriFunc CreateTriFunc(float a_start, float a_max, TriFunc.MAXFUNC a_func)
	{
		return new TriFunc(a_start, a_max, a_func);
	}

	//--------------------------------------------------------------
	// GameObject
	//--------------------------------------------------------------
	// parent の子として作る(位置 0、拡大 1、レイヤーは親と同じ)
	public static GameObject CreateGameObject(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// With a null parent, the object stays at the scene root but is still reset and activated.
		SetGameObject(go, parent);
		return go;
	}

	//--------------------------------------------------------------
	// スプライト
	//--------------------------------------------------------------
	public static UISprite CreateSprite(string name, GameObject parent, JALTAROImage atlas)
	{
		GameObject go = CreateGameObject(name, parent);
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.atlas = GetAtlas(atlas);
		return sprite;
	}

	public static void SetSpriteInfo(UISprite sprite, string spriteName, int depth, Vector3 pos, Vector3 scale, bool flip, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
	{
		sprite.pivot = pivot;
		sprite.depth = depth;
		// Resets the sprite to its image's native size, then applies scale and flip.
		SetSpriteImageName(sprite, spriteName, scale, flip);
		sprite.transform.localPosition = pos;
	}

	public static void SetSpriteInfo(UISprite sprite, string spriteName, int depth, Vector3 pos, Vector3 scale)
	{
		SetSpriteInfo(sprite, spriteName, depth, pos, scale, false);
	}

	// a_size があればその大きさにする(null なら画像の大きさ)
	public static void SetSpriteInfo(UISprite sprite, string spriteName, int depth, Vector3 pos, Vector3 scale, bool flip, UIWidget.Pivot pivot, Vector2? a_size)
	{
		SetSpriteInfo(sprite, spriteName, depth, pos, scale, flip, pivot);
		// The size is applied after SetSpriteInfo, because MakePixelPerfect there resets the size
		// to the image's own.
		if (a_size.HasValue)
		{
			// Values are truncated, so 92.7 becomes 92.
			SetSpriteSize(sprite, (int)a_size.Value.x, (int)a_size.Value.y);
		}
	}

	public static void SetSpriteSize(UISprite sprite, int width, int height)
	{
		sprite.SetDimensions(width, height);
	}

	// 絵の大きさを変える(flip なら左右反転)
	public static void SetSpriteScale(UISprite sprite, Vector3 scale, bool flip)
	{
		// flip only mirrors left to right; vertical flipping needs a negative y scale, as
		// CreateArrow uses.
		sprite.flip = flip ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
		sprite.transform.localScale = scale;
	}

	// 絵を替えて画像の大きさに合わせる
	public static void SetSpriteImageName(UISprite sprite, string spriteName, Vector3 scale, bool flip = false)
	{
		sprite.spriteName = spriteName;
		// Sets the widget to the image's native pixel size, so any earlier SetDimensions is lost.
		sprite.MakePixelPerfect();
		SetSpriteScale(sprite, scale, flip);
	}

	//--------------------------------------------------------------
	// ラベル
	//--------------------------------------------------------------
	public static UILabel CreateLabel(string name, GameObject parent, UIFont font)
	{
		GameObject go = CreateGameObject(name, parent);
		UILabel label = go.AddComponent<UILabel>();
		// The label uses a bitmap font; its other settings keep their defaults until SetLabelInfo.
		label.bitmapFont = font;
		return label;
	}

	// width と height が 0 なら文字に合わせて大きさが変わる。どちらかを指定するとその枠に縮めて収める
	public static void SetLabelInfo(UILabel label, string text, int depth, Vector3 pos, int fontSize, int width, int height, UIWidget.Pivot pivot)
	{
		label.pivot = pivot;
		label.depth = depth;
		label.fontSize = fontSize;
		if (width > 0 || height > 0)
		{
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			// A height of 0 falls back to one line of fontSize, and a width of 0 keeps the label's
			// current width; for example, width 300, height 0 and fontSize 26 give a 300x26 box
			// that shrinks longer text.
			label.SetDimensions((width > 0) ? width : label.width, (height > 0) ? height : fontSize);
		}
		else
		{
			// Free resizing grows the label to fit its text.
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		label.text = text;
		label.transform.localPosition = pos;
		// Scale is forced to 1, discarding any scale set earlier.
		label.transform.localScale = Vector3.one;
	}

	// 文字の設定(真ん中揃え)
	public static void SetLabelInfo(UILabel label, string text, int depth, Vector3 pos, int fontSize, int width, int height)
	{
		SetLabelInfo(label, text, depth, pos, fontSize, width, height, UIWidget.Pivot.Center);
	}

	// 文字の設定(真ん中揃え、大きさは文字に合わせる)
	public static void SetLabelInfo(UILabel label, string text, int depth, Vector3 pos, int fontSize)
	{
		SetLabelInfo(label, text, depth, pos, fontSize, 0, 0, UIWidget.Pivot.Center);
	}

	public static void SetLabelText(UILabel label, string text)
	{
		// null becomes an empty string.
		label.text = (text != null) ? text : string.Empty;
	}

	// 大きさを決め、はみ出す文字は縮めて収める
	public static void SetLabeShrinkContent(UILabel label, int width, int height)
	{
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(width, height);
	}

	public static void SetLabelColor(UILabel label, Color color)
	{
		label.color = color;
	}

	// 表示文字列表の書式に args を入れた文字列
	public static string MakeLText(string key, params object[] args)
	{
		string format = Localization.Get(key);
		if (args == null || args.Length == 0)
		{
			// With no args, the looked-up text is returned untouched, so braces in it are never
			// treated as placeholders.
			return format;
		}
		// Placeholders refer to args by index, so "{0} left" with 3 gives "3 left"; a placeholder
		// past the number of args makes string.Format throw a FormatException.
		return string.Format(format, args);
	}

	//--------------------------------------------------------------
	// ボタン
	//--------------------------------------------------------------
	// 押すと弾む画像ボタン
	public static UIButton CreateJellyImageButton(string name, GameObject parent, JALTAROImage atlas, BUTTON_TYPE type = BUTTON_TYPE.NORMAL)
	{
		// Builds a plain image button, then adds JellyImageButton on the same object.
		UIButton button = CreateImageButton(name, parent, atlas);
		button.gameObject.AddComponent<JellyImageButton>();
		return button;
	}

	// 画像ボタン(スプライト、当たり判定、ボタン)
	public static UIButton CreateImageButton(string name, GameObject parent, JALTAROImage atlas)
	{
		UISprite sprite = CreateSprite(name, parent, atlas);
		GameObject go = sprite.gameObject;
		// The collider starts at its default size; SetImageButtonInfo later sizes it to the
		// sprite.
		go.AddComponent<BoxCollider>();
		UIButton button = go.AddComponent<UIButton>();
		// The button tints its own sprite.
		button.tweenTarget = go;
		return button;
	}

	// 等倍で置く
	public static void SetImageButtonInfo(UIButton button, string normal, string hover, string pressed, int depth, Vector3 pos)
	{
		SetImageButtonInfo(button, normal, hover, pressed, depth, pos, Vector3.one);
	}

	// ボタンの絵(通常・ホバー・押下)と位置を設定し、当たり判定を絵の大きさにする
	public static void SetImageButtonInfo(UIButton button, string normal, string hover, string pressed, int depth, Vector3 pos, Vector3 scale)
	{
		button.normalSprite = normal;
		button.hoverSprite = hover;
		button.pressedSprite = pressed;
		UISprite sprite = button.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.depth = depth;
			// Sets the normal image at native size first, so the collider below matches it.
			SetSpriteImageName(sprite, normal, scale, false);
			BoxCollider coll = button.GetComponent<BoxCollider>();
			if (coll != null)
			{
				coll.center = Vector3.zero;
				// Collider size is in local units, so the transform's scale applies to the
				// collider the same way it applies to the sprite.
				coll.size = new Vector3(sprite.width, sprite.height, 1f);
			}
		}
		else
		{
			// Without a sprite, only the scale is applied.
			button.transform.localScale = scale;
		}
		button.transform.localPosition = pos;
	}

	// SetImageButtonInfo と同じだが、絵を size の大きさ(幅・高さ)に引き伸ばし、当たり判定もその大きさにする
	public static void SetImageButtonInfoScale(UIButton button, string normal, string hover, string pressed, int depth, Vector3 pos, Vector3 size)
	{
		// Uses a scale of 1 and then replaces the native size with size, so the image itself
		// stretches instead of the transform scaling.
		SetImageButtonInfo(button, normal, hover, pressed, depth, pos, Vector3.one);
		UISprite sprite = button.GetComponent<UISprite>();
		if (sprite != null)
		{
			// Example: a size of (200, 80, 0) makes a 200x80 sprite and collider, whatever the
			// image's own size.
			sprite.SetDimensions((int)size.x, (int)size.y);
			BoxCollider coll = button.GetComponent<BoxCollider>();
			if (coll != null)
			{
				coll.size = new Vector3(size.x, size.y, 1f);
			}
		}
	}

	// ボタンの絵(通常・ホバー・押下)だけを変える(位置と当たり判定はそのまま)
	public static void SetImageButtonGraphic(UIButton button, string normal, string hover, string pressed)
	{
		button.normalSprite = normal;
		button.hoverSprite = hover;
		button.pressedSprite = pressed;
		UISprite sprite = button.GetComponent<UISprite>();
		if (sprite != null)
		{
			// Unlike SetImageButtonInfo, the size is not recalculated, so a new image of a
			// different size is drawn at the old dimensions.
			sprite.spriteName = normal;
		}
	}

	// ボタンの色(通常・ホバー・押下・無効のすべて)を変える
	public static void SetImageButtonColor(UIButton button, Color color)
	{
		// All four states share one colour, so hover and press show no colour change.
		button.defaultColor = color;
		button.hover = color;
		button.pressed = color;
		button.disabledColor = color;
		UISprite sprite = button.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.color = color;
		}
	}

	// ボタンの絵(通常・ホバー・押下)だけを差し替える(SetImageButtonGraphic と同じ)
	public static void SetImageButtonGpathic(UIButton button, string normal, string hover, string pressed)
	{
		SetImageButtonGraphic(button, normal, hover, pressed);
	}

	//--------------------------------------------------------------
	// 入力欄
	//--------------------------------------------------------------
	// 文字の入力欄(背景のスプライト、文字のラベル、当たり判定)
	public static UIInput CreateInput(string name, GameObject parent)
	{
		GameObject go = CreateGameObject(name, parent);
		// The sprite and collider stay bare until SetInputInfo sets the image and size.
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>();
		UIInput input = go.AddComponent<UIInput>();
		// The text label is a child named Label, kept in input.label.
		input.label = CreateGameObject("Label", go).AddComponent<UILabel>();
		return input;
	}

	// 入力欄の文字(フォント、大きさ、文字数の上限)と背景(width x height)、位置、空の時に出す文字を設定する。
	// labelOffsetX は欄の中の文字の横のずれ
	public static void SetInputInfo(UIInput input, UIFont font, int fontSize, int characterLimit, JALTAROImage atlas, string spriteName, int depth, Vector3 pos, Vector3 scale, int width, int height, UIWidget.Pivot pivot, int labelOffsetX, string defaultText)
	{
		UISprite sprite = input.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.atlas = GetAtlas(atlas);
			sprite.spriteName = spriteName;
			// Sliced, so the background stretches to width x height.
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.depth = depth;
			sprite.pivot = pivot;
			sprite.SetDimensions(width, height);
		}
		BoxCollider coll = input.GetComponent<BoxCollider>();
		if (coll != null)
		{
			coll.center = Vector3.zero;
			// The collider matches the background's width and height.
			coll.size = new Vector3(width, height, 1f);
		}
		if (input.label != null)
		{
			// The label sits one depth above the background, so the text is drawn over it; it
			// starts empty and sizes freely.
			SetLabelInfo(input.label, string.Empty, depth + 1, new Vector3(labelOffsetX, 0f, 0f), fontSize, 0, 0, pivot);
			input.label.bitmapFont = font;
			input.label.color = Def.DEFAULT_MESSAGE_COLOR;
		}
		input.characterLimit = characterLimit;
		input.defaultText = defaultText;
		input.transform.localPosition = pos;
		input.transform.localScale = scale;
	}

	// 入力欄の種類、キーボード、受け付ける文字
	public static void SetInputType(UIInput input, UIInput.InputType inputType, UIInput.KeyboardType keyboardType, UIInput.Validation validation)
	{
		input.inputType = inputType;
		input.keyboardType = keyboardType;
		input.validation = validation;
	}

	// ボタンが trigger で target の functionName を呼ぶようにする(呼び先を追加)
	public static UIButtonMessage AddImageButtonMessage(UIButton button, MonoBehaviour target, string functionName, UIButtonMessage.Trigger trigger)
	{
		// Each call adds another UIButtonMessage, so calling this twice makes one press call both
		// targets.
		return SetButtonMessage(button.gameObject.AddComponent<UIButtonMessage>(), target, functionName, trigger);
	}

	// テクスチャのボタン(テクスチャ、当たり判定、ボタン、押すと縮む)。大きさはテクスチャの大きさ
	public static UITexture CreateJellyTextureButton(string name, GameObject parent, Texture2D texture)
	{
		GameObject go = CreateGameObject(name, parent);
		UITexture tex = go.AddComponent<UITexture>();
		tex.mainTexture = texture;
		// The texture is sized to its pixel size before the collider reads width and height.
		tex.MakePixelPerfect();
		BoxCollider collider = go.AddComponent<BoxCollider>();
		collider.size = new Vector3(tex.width, tex.height, 1f);
		UIButton button = go.AddComponent<UIButton>();
		button.tweenTarget = go;
		go.AddComponent<JellyTextureButton>();
		return tex;
	}

	// テクスチャのボタンが trigger で target の functionName を呼ぶようにする
	public static UIButtonMessage SetTextureButtonCallback(UITexture texture, MonoBehaviour target, string functionName, UIButtonMessage.Trigger trigger)
	{
		return SetButtonMessage(texture.gameObject.AddComponent<UIButtonMessage>(), target, functionName, trigger);
	}

	// ボタンの呼び先を1つにする(既にあれば置き換える)
	public static UIButtonMessage SetImageButtonMessage(UIButton button, MonoBehaviour target, string functionName, UIButtonMessage.Trigger trigger)
	{
		// Only the first UIButtonMessage on the object is reused; any others added earlier keep
		// firing.
		UIButtonMessage message = button.GetComponent<UIButtonMessage>();
		if (message == null)
		{
			return AddImageButtonMessage(button, target, functionName, trigger);
		}
		return SetButtonMessage(message, target, functionName, trigger);
	}

	// message が trigger で target の functionName を呼ぶようにする
	private static UIButtonMessage SetButtonMessage(UIButtonMessage message, MonoBehaviour target, string functionName, UIButtonMessage.Trigger trigger)
	{
		// Messages go to the target's GameObject, not to the given component itself.
		message.target = target.gameObject;
		message.functionName = functionName;
		message.trigger = trigger;
		return message;
	}

	//--------------------------------------------------------------
	// 演出
	//--------------------------------------------------------------
	// パーティクルのプレハブの置き場所(Resources の下)
	public const string PARTICLE_PREFAB_PATH = "Particles/";

	// プレハブ PARTICLE_PREFAB_PATH + prefabName の複製を parent の下に作る。
	// パーティクルシステムがなければ付ける
	public static GameObject CreateNewPSFromPrefab(string name, GameObject parent, string prefabName)
	{
		GameObject prefab = Resources.Load<GameObject>(PARTICLE_PREFAB_PATH + prefabName);
		// When the path is missing, Resources.Load gives null and an empty object is used instead,
		// so the caller still gets a particle system.
		GameObject go = (prefab != null) ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		go.name = name;
		SetGameObject(go, parent);
		if (go.GetComponent<ParticleSystem>() == null)
		{
			// Added only when the prefab has none, or for the empty fallback object.
			go.AddComponent<ParticleSystem>();
		}
		return go;
	}

	// 作ってあった GameObject を parent の下に置き直して使える状態にする(位置 0、拡大 1、表示)
	public static void SetGameObject(GameObject go, GameObject parent)
	{
		if (parent != null)
		{
			// Setting transform.parent keeps the world position, which the reset to zero right
			// after this replaces.
			go.transform.parent = parent.transform;
			// The layer is copied so the camera that draws the parent's layer also draws this
			// object.
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		// Activates prefab copies and reused objects that were inactive.
		go.SetActive(true);
	}

	// 1回再生のアニメを parent の下に作る
	public static OneShotAnime CreateOneShotAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, CHANGE_PART_INFO[] cpi, JALTAROImage atlas, bool autoDestroy)
	{
		// Rotation and delay are 0, and there is no finish callback.
		return CreateOneShotAnime(name, animeKey, parent, pos, scale, 0f, 0f, cpi, atlas, autoDestroy, null);
	}

	// 1回再生のアニメ(終わっても破棄しない)
	public static OneShotAnime CreateOneShotAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, CHANGE_PART_INFO[] cpi, JALTAROImage atlas)
	{
		return CreateOneShotAnime(name, animeKey, parent, pos, scale, cpi, atlas, false);
	}

	// 1回再生のアニメを回転と開始の遅れを付けて作る(終わると破棄する)
	public static OneShotAnime CreateOneShotAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, float rotZ, float delay)
	{
		// No part changes or atlas; the animation is destroyed when it ends.
		return CreateOneShotAnime(name, animeKey, parent, pos, scale, rotZ, delay, null, null, true, null);
	}

	// 1回再生のアニメを回転・遅れ・破棄の有無を付けて作る
	public static OneShotAnime CreateOneShotAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, float rotZ, float delay, bool autoDestroy)
	{
		return CreateOneShotAnime(name, animeKey, parent, pos, scale, rotZ, delay, autoDestroy, null);
	}

	// 1回再生のアニメを回転・遅れ・破棄の有無・終了時コールバックを付けて作る
	public static OneShotAnime CreateOneShotAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, float rotZ, float delay, bool autoDestroy, SsSprite.AnimationCallback callback)
	{
		return CreateOneShotAnime(name, animeKey, parent, pos, scale, rotZ, delay, null, null, autoDestroy, callback);
	}

	// 1回再生のアニメを回転・遅れ・部品の差し替え・破棄の有無・終了時コールバックを付けて作る
	public static OneShotAnime CreateOneShotAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, float rotZ, float delay, CHANGE_PART_INFO[] cpi, JALTAROImage atlas, bool autoDestroy, SsSprite.AnimationCallback callback)
	{
		GameObject go = CreateGameObject(name, parent);
		OneShotAnime anime = go.AddComponent<OneShotAnime>();
		// Position, scale, rotation and delay go to Init instead of being set on the new object
		// here.
		anime.Init(animeKey, pos, scale, rotZ, delay, cpi, atlas, autoDestroy, callback);
		return anime;
	}

	// 値に倍率と割合を掛けて(端数は切り捨て)、足し分を足す。例: 40 に 1.5 倍と 2 を掛けて 120
	public static int CalcBonusToInt(int a_value, float a_magnification, float a_ratio, int a_additional)
	{
		// Computed in double; the 0.0001 stops a product that lands just under a whole number from
		// truncating down, e.g. 10 * 0.7f * 1 is about 6.9999999 and gives 7, not 6. a_additional
		// is then added without scaling.
		return (int)((double)a_value * a_magnification * a_ratio + 0.0001) + a_additional;
	}

	// 繰り返し再生のアニメを破棄の有無・コールバックを付けて作る
	public static LoopAnime CreateLoopAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, float rotZ, float delay, bool autoDestroy, SsSprite.AnimationCallback callback)
	{
		GameObject go = CreateGameObject(name, parent);
		LoopAnime anime = go.AddComponent<LoopAnime>();
		// Like CreateOneShotAnime, but with no part changes or atlas.
		anime.Init(animeKey, pos, scale, rotZ, delay, null, null, autoDestroy, callback);
		return anime;
	}

	// 繰り返し再生の SpriteStudio アニメを UI の部品として parent の下に作る
	public static UISsSprite CreateUISsSprite(string name, GameObject parent, string animeKey, Vector3 pos, Vector3 scale, int depth)
	{
		GameObject go = CreateGameObject(name, parent);
		go.transform.localPosition = pos;
		go.transform.localScale = scale;
		UISsSprite sprite = go.AddComponent<UISsSprite>();
		sprite.depth = depth;
		ResSsAnimation res = ResourceManager.LoadSsAnimation(animeKey);
		// A missing animation key leaves Animation unset, and playback is still started.
		if (res != null)
		{
			sprite.Animation = res.SsAnime;
		}
		// A PlayCount of 0 loops forever.
		sprite.PlayCount = 0;
		sprite.Play();
		return sprite;
	}

	// メッシュで描く一枚絵を parent の下に作る
	public static SimpleSprite CreateSimpleSprite(string name, GameObject parent, JALTAROImage atlas, string spriteName, UIWidget.Pivot pivot, Vector3 pos, Vector3 scale)
	{
		GameObject go = CreateGameObject(name, parent);
		go.transform.localPosition = pos;
		go.transform.localScale = scale;
		SimpleSprite sprite = go.AddComponent<SimpleSprite>();
		sprite.Init(atlas, spriteName, pivot);
		return sprite;
	}

	// 繰り返し再生のアニメを parent の下に作る
	public static LoopAnime CreateLoopAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, float rotZ, float delay)
	{
		return CreateLoopAnime(name, animeKey, parent, pos, scale, rotZ, delay, false, null);
	}

	// 画像からアトラスを取り出す
	private static UIAtlas GetAtlas(JALTAROImage image)
	{
		// A null image gives null, leaving the widget without an atlas.
		return (image != null) ? image.Atlas : null;
	}
}
