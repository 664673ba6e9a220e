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
		get { return Screen.orientation; }
	}

	// 長辺と短辺の比が 16:9 より長い画面か
	public static bool IsWideScreen()
	{
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Min(Screen.width, Screen.height);
		if (shortSide <= 0f)
		{
			return false;
		}
		return longSide / shortSide > WIDE_SCREEN_ASPECT + 0.01f;
	}

	// UIRoot の座標で見た画面の大きさ(高さは UIRoot の基準の高さ)
	public static Vector2 LogScreenSize()
	{
		float height = Screen.height;
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		if (game != null && game.mRoot != null)
		{
			height = game.mRoot.activeHeight;
		}
		float width = (Screen.height > 0) ? height * Screen.width / Screen.height : height;
		return new Vector2(width, height);
	}

	//--------------------------------------------------------------
	// GameObject
	//--------------------------------------------------------------
	// parent の子として作る(位置 0、拡大 1、レイヤーは親と同じ)
	public static GameObject CreateGameObject(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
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
		SetSpriteImageName(sprite, spriteName, scale, flip);
		sprite.transform.localPosition = pos;
	}

	public static void SetSpriteInfo(UISprite sprite, string spriteName, int depth, Vector3 pos, Vector3 scale)
	{
		SetSpriteInfo(sprite, spriteName, depth, pos, scale, false);
	}

	// 絵を替えて画像の大きさに合わせる
	public static void SetSpriteImageName(UISprite sprite, string spriteName, Vector3 scale, bool flip)
	{
		sprite.spriteName = spriteName;
		sprite.flip = flip ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
		sprite.MakePixelPerfect();
		sprite.transform.localScale = scale;
	}

	//--------------------------------------------------------------
	// ラベル
	//--------------------------------------------------------------
	public static UILabel CreateLabel(string name, GameObject parent, UIFont font)
	{
		GameObject go = CreateGameObject(name, parent);
		UILabel label = go.AddComponent<UILabel>();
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
			label.SetDimensions((width > 0) ? width : label.width, (height > 0) ? height : fontSize);
		}
		else
		{
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		label.text = text;
		label.transform.localPosition = pos;
		label.transform.localScale = Vector3.one;
	}

	public static void SetLabelText(UILabel label, string text)
	{
		label.text = (text != null) ? text : string.Empty;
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
			return format;
		}
		return string.Format(format, args);
	}

	//--------------------------------------------------------------
	// ボタン
	//--------------------------------------------------------------
	// 押すと弾む画像ボタン
	public static UIButton CreateJellyImageButton(string name, GameObject parent, JALTAROImage atlas, BUTTON_TYPE type = BUTTON_TYPE.NORMAL)
	{
		UIButton button = CreateImageButton(name, parent, atlas);
		button.gameObject.AddComponent<JellyImageButton>();
		return button;
	}

	// 画像ボタン(スプライト、当たり判定、ボタン)
	public static UIButton CreateImageButton(string name, GameObject parent, JALTAROImage atlas)
	{
		UISprite sprite = CreateSprite(name, parent, atlas);
		GameObject go = sprite.gameObject;
		go.AddComponent<BoxCollider>();
		UIButton button = go.AddComponent<UIButton>();
		button.tweenTarget = go;
		return button;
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
			SetSpriteImageName(sprite, normal, scale, false);
			BoxCollider coll = button.GetComponent<BoxCollider>();
			if (coll != null)
			{
				coll.center = Vector3.zero;
				coll.size = new Vector3(sprite.width, sprite.height, 1f);
			}
		}
		else
		{
			button.transform.localScale = scale;
		}
		button.transform.localPosition = pos;
	}

	// ボタンが trigger で target の functionName を呼ぶようにする(呼び先を追加)
	public static UIButtonMessage AddImageButtonMessage(UIButton button, MonoBehaviour target, string functionName, UIButtonMessage.Trigger trigger)
	{
		UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
		message.target = target.gameObject;
		message.functionName = functionName;
		message.trigger = trigger;
		return message;
	}

	// ボタンの呼び先を1つにする(既にあれば置き換える)
	public static UIButtonMessage SetImageButtonMessage(UIButton button, MonoBehaviour target, string functionName, UIButtonMessage.Trigger trigger)
	{
		UIButtonMessage message = button.GetComponent<UIButtonMessage>();
		if (message == null)
		{
			return AddImageButtonMessage(button, target, functionName, trigger);
		}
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
		GameObject go = (prefab != null) ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		go.name = name;
		SetGameObject(go, parent);
		if (go.GetComponent<ParticleSystem>() == null)
		{
			go.AddComponent<ParticleSystem>();
		}
		return go;
	}

	// 作ってあった GameObject を parent の下に置き直して使える状態にする(位置 0、拡大 1、表示)
	public static void SetGameObject(GameObject go, GameObject parent)
	{
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
	}

	// 1回再生のアニメを parent の下に作る
	public static OneShotAnime CreateOneShotAnime(string name, string animeKey, GameObject parent, Vector3 pos, Vector3 scale, CHANGE_PART_INFO[] cpi, JALTAROImage atlas, bool autoDestroy)
	{
		GameObject go = CreateGameObject(name, parent);
		OneShotAnime anime = go.AddComponent<OneShotAnime>();
		anime.Init(animeKey, pos, scale, 0f, 0f, cpi, atlas, autoDestroy, null);
		return anime;
	}

	// 画像からアトラスを取り出す
	private static UIAtlas GetAtlas(JALTAROImage image)
	{
		return (image != null) ? image.Atlas : null;
	}
}
