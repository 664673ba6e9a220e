/*
 * Shows a character animation on a sprite, built from a main atlas and a character atlas. Init
 * asks AtlasManager_CharaFull to load the character's atlas and sets the state to load-wait.
 * Update polls that load and, once it is done, takes an image reference, calls the loaded callback
 * and moves to the main state. ChangeAnime only works after that point: it loads an SsAnimation,
 * rewrites UVs and quad vertices for the parts in a change list, plays it, and calls SwitchAtlas
 * to give the character layers their own materials. User-data keys on chosen parts can trigger
 * sound effects or key handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ排出演出キャラクターオブジェクト
/// </summary>
public class AdvGachaGetEffect : ScSpriteObject{
	/// <summary>
	/// The state starts at STATE_INIT (0). Only STATE_LOAD_WAIT and STATE_MAIN are assigned in this
	/// class, and Update acts only in STATE_LOAD_WAIT.
	/// </summary>
	public const int STATE_INIT   = 0x0;
	public const int STATE_LOAD_WAIT   = 0x1;
	public const int STATE_MAIN   = 0x10;
	public const int STATE_WAIT   = 0x100;
	//実行状態
	public JALTAROImage Atlas;
	/// <summary>
	/// Stays null until Update sees the load finish, and ChangeAnime returns false while it is
	/// null.
	/// </summary>
	public JALTAROImage mCharacterAtlas;
	protected MeshRenderer mMeshRenderer;
	public String mCurrentAnimation = null;
	public Int32 mPlayCount = 0;
	public SsSprite.AnimationCallback mAnimationFinished = null;
	
	private Shader _targetShader = null;
	
	/// <summary>
	/// ゲーム専用シェーダ
	/// </summary>
	public Shader targetShader {
		// Falls back to GameMain.DefaultShader when nothing was assigned. ChangeAnime applies the
		// result to the renderer's shared material on every successful call.
		get {
			if(_targetShader != null) {
				return _targetShader;
			}
			return GameMain.DefaultShader;
		}
		set {
			_targetShader = value;
		}
	}
	
	protected Dictionary<string, string> mSoundTriggerDict = null;
	protected Dictionary<string, UserKeyHandler> mUserKeyTriggerDict = null;
	
	/// <summary>
	/// メッシュレンダラーが有効になった時の色
	/// </summary>
	protected Color mBaseColor = Color.white;
	
	/// <summary>
	/// キャラクターデータ
	/// </summary>
	public AdvCharacter AdvCharacterInstance{ get; protected set; }
	
	private BoxCollider mBoxCollder = null;

	private OnResourceLoaded mOnResourceLoadedHandler = null;
	
	private bool firstChangeAnime = true;
	
	/// <summary>
	/// AddUserKeyTrigger compares against this name, so a part that already has sound triggers
	/// cannot also get user-key triggers.
	/// </summary>
	protected string mSoundTriggerPartName = String.Empty;
	private ResourceInstance mRI = null;
	private int state = 0;
	
	//初期化
	public override void Awake(){
		base.Awake();
		mMeshRenderer = gameObject.GetComponent<MeshRenderer>();
		// Auto play is turned off, so playback only starts from ChangeAnime's _sprite.Play.
		_sprite.UpdateCollider = false;
		_sprite.PlayAtStart=false;
		mPlayCount = 0;
		mAnimationFinished = null;
	}
	
	public override void OnDestroy(){
		mMeshRenderer = null;
		mCurrentAnimation = null;
		
		// Gives back the image reference for the character's atlas index, which GetNewImageRef
		// took in Update. It reads AdvCharacterInstance, which Init sets.
		SingletonMonoBehaviour <GameMain>.Instance.AtlasManager_CharaFull.DecImageRef(AdvCharacterInstance.Data.AtlasIdx);
		base.OnDestroy();
	}
	
	public IEnumerator Start(){
		//レンダリング開始フレームを待つ
		yield return new WaitForEndOfFrame();
	}
	
	public void OnDisable(){
		mMeshRenderer.enabled = false;
	}
	
	public void OnEnable(){
		mMeshRenderer.enabled = true;
	}
	
	/// <summary>
	/// The handler is called once, from Update, on the frame the load completes, so it must be set
	/// before then.
	/// </summary>
	public void SetLoadedCallback( OnResourceLoaded a_handler ){
		mOnResourceLoadedHandler = a_handler;
	}
	
	public string AnimeKey{ get; protected set; }
	//初期化
	public virtual void Init( Vector3 a_pos, AdvCharacter a_character, JALTAROImage a_mainAtlas, string a_animekey ){
		transform.localPosition = a_pos;
		Atlas = a_mainAtlas;
		AdvCharacterInstance = a_character;
		AnimeKey = a_animekey;
		
		// The handle is kept so Update can poll its LoadState each frame.
		mRI = GameMain.Instance.AtlasManager_CharaFull.LoadRequest(AdvCharacterInstance.Data.AtlasIdx);
		
		state = STATE_LOAD_WAIT;
	}
	
	public override void Update(){
		switch( state ){
		case STATE_LOAD_WAIT:
			// Nothing happens until the state is DONE; after the switch to STATE_MAIN, Update does
			// no further work.
			if( mRI.LoadState == ResourceInstance.LOADSTATE.DONE ){
				mCharacterAtlas = GameMain.Instance.AtlasManager_CharaFull.GetNewImageRef(AdvCharacterInstance.Data.AtlasIdx);
				if( mOnResourceLoadedHandler != null ){
					mOnResourceLoadedHandler(this);
				}
				state = STATE_MAIN;
			}
			break;
		}
	}
	
	public virtual bool ChangeAnime(String fileName, CHANGE_PART_INFO[] changePartsArray,
		bool force, Int32 playCount, SsSprite.AnimationCallback callBackFunc) {
		// A null or empty name means "replay the current animation".
		if(String.IsNullOrEmpty(fileName)) {
			fileName = mCurrentAnimation;
		}
		// Without force, asking for the animation already playing returns false and changes
		// nothing.
		if(!force) {
			if(fileName == mCurrentAnimation) {
				return(false);
			}
		}
		
		// Before the character atlas is loaded, this returns false before mCurrentAnimation is
		// recorded, so a later call with the same name is not rejected as unchanged.
		if(Atlas == null || mCharacterAtlas == null) {
			return false;
		}

		mCurrentAnimation = fileName;
		mPlayCount = playCount;
		mAnimationFinished = callBackFunc;
		
		ResSsAnimation animeData = ResourceManager.LoadSsAnimation(fileName);
		SsAnimation anime = animeData.SsAnime; 
		// When no animation data is found, the sprite's animation is cleared and the method
		// reports true without playing anything.
		if(anime == null) {
			_sprite.Animation = null;
			return true;
		}
		
		Dictionary<Int32, CHANGE_PART_INFO> changePartsMap = null;
		//通常ロード＆変更指定ありの時
		if(changePartsArray != null) {
			//パーツ名のテーブルを作る
			changePartsMap = new Dictionary<Int32, CHANGE_PART_INFO>() ;
			for(int i = 0 ; i < changePartsArray.Length; i++) {
				// Parts are keyed by the hash code of their name. A change list that names the
				// same part twice makes Dictionary.Add throw.
				changePartsMap.Add(changePartsArray[i].partName.GetHashCode(), changePartsArray[i]);
			}
			//件数分ループ
			SsPartRes[] parts = anime.PartList;
			for(int i = 0 ; i < parts.Length; i++) {
		    	//ルート以外
		    	if(parts[i].IsRoot) {
		    		continue;
		    	}
		    	CHANGE_PART_INFO work;
		        if(!changePartsMap.TryGetValue(parts[i].Name.GetHashCode(), out work)) {
		        	continue;
		        }
		        //キャラクター
		        if(work.partName.Equals("char") ||
		           work.partName.Equals("char_flash00") ||
		           work.partName.Equals("char_flash01")) {
					//テクスチャ座標を決める
					Vector2 offset = new Vector2(0, 0);
					Vector2 size = new Vector2(0, 0);
		
					// The UVs span offset to offset+size in the character atlas. For example,
					// offset (0.25, 0.5) and size (0.25, 0.25) give corners x 0.25–0.5 and y
					// 0.5–0.75, listed as top-left, top-right, bottom-right, bottom-left.
					offset = mCharacterAtlas.GetOffset(work.spriteName);
					size = mCharacterAtlas.GetSize(work.spriteName);
					float uvX = offset.x;
					float uvY = offset.y;
					float uvW = offset.x + size.x;
					float uvH = offset.y + size.y;
					//頂点座標を決める
					parts[i].UVs = new Vector2[] {
						new Vector2(uvX, uvH),
						new Vector2(uvW, uvH),
						new Vector2(uvW, uvY),
						new Vector2(uvX, uvY)
					};
		
					//画像サイズを基にスプライトの頂点座標を算出する
					Vector4 pixelPadding = mCharacterAtlas.GetPixelPadding(work.spriteName);
					//位置調整してサイズを変える
					size = mCharacterAtlas.GetPixelSize(work.spriteName);
					// The pivot is the explicit centerOffset when enabled, otherwise the part's
					// origin. A 1×1 picture area replaces that origin with the centre of the
					// sprite's pixel size.
					if(work.enableOffset) {
						offset = work.centerOffset;
					} else {
						// 中心原点の計算
						offset = new Vector2(parts[i].OriginX, parts[i].OriginY);

						int ofsPicAreaWidth = parts[i].PicArea.Right - parts[i].PicArea.Left;
						int ofsPicAreaHeight = parts[i].PicArea.Bottom - parts[i].PicArea.Top;

						if (ofsPicAreaWidth == 1 && ofsPicAreaHeight == 1)
						{
							offset.x = size.x / 2;
							offset.y = size.y / 2;
						}
					}
					// Trimmed padding shifts the pivot and shrinks the quad. For a 100×200 image
					// with padding (10, 20, 10, 20) and pivot (50, 100), the pivot becomes (60,
					// 120) and the size 80×160. That gives x from -60 to 20 and y from -40 to 120.
					offset.x += pixelPadding.x;
					offset.y += pixelPadding.y;
					size.x -= pixelPadding.x + pixelPadding.z;
					size.y -= pixelPadding.y + pixelPadding.w;
					//画像中心が軸の頂点
					uvX = -offset.x;
					uvY = -(size.y - offset.y);
					uvW = size.x - offset.x;
					uvH = offset.y;
					float uvZ = 0f;
					parts[i].OrgVertices = new Vector3[] {
						new Vector3(uvX, uvH, uvZ),
						new Vector3(uvW, uvH, uvZ),
						new Vector3(uvW, uvY, uvZ),
						new Vector3(uvX, uvY, uvZ)
					};
		        } else if(work.partName.Equals("base")) {
					//テクスチャ座標を決める
					Vector2 offset = new Vector2(0, 0);
					Vector2 size = new Vector2(0, 0);
		
					// Parts named "base" use the main atlas, with the same UV, pivot and padding
					// math as the character branch.
					offset = Atlas.GetOffset(work.spriteName);
					size = Atlas.GetSize(work.spriteName);
					float uvX = offset.x;
					float uvY = offset.y;
					float uvW = offset.x + size.x;
					float uvH = offset.y + size.y;
					//頂点座標を決める
					parts[i].UVs = new Vector2[] {
						new Vector2(uvX, uvH),
						new Vector2(uvW, uvH),
						new Vector2(uvW, uvY),
						new Vector2(uvX, uvY)
					};
		
					//画像サイズを基にスプライトの頂点座標を算出する
					Vector4 pixelPadding = Atlas.GetPixelPadding(work.spriteName);
					//位置調整してサイズを変える
					size = Atlas.GetPixelSize(work.spriteName);
					if(work.enableOffset) {
						offset = work.centerOffset;
					} else {
						// 中心原点の計算
						offset = new Vector2(parts[i].OriginX, parts[i].OriginY);

						int ofsPicAreaWidth = parts[i].PicArea.Right - parts[i].PicArea.Left;
						int ofsPicAreaHeight = parts[i].PicArea.Bottom - parts[i].PicArea.Top;

						if (ofsPicAreaWidth == 1 && ofsPicAreaHeight == 1)
						{
							offset.x = size.x / 2;
							offset.y = size.y / 2;
						}
					}
					offset.x += pixelPadding.x;
					offset.y += pixelPadding.y;
					size.x -= pixelPadding.x + pixelPadding.z;
					size.y -= pixelPadding.y + pixelPadding.w;
		            //画像中心が軸の頂点
					uvX = -offset.x;
					uvY = -(size.y - offset.y);
					uvW = size.x - offset.x;
					uvH = offset.y;
					float uvZ = 0f;
					parts[i].OrgVertices = new Vector3[] {
						new Vector3(uvX, uvH, uvZ),
						new Vector3(uvW, uvH, uvZ),
						new Vector3(uvW, uvY, uvZ),
						new Vector3(uvX, uvY, uvZ)
					};
		        } else {
					//テクスチャ座標を決める
					Vector2 offset = new Vector2(0, 0);
					Vector2 size = new Vector2(0, 0);
		
					// Any other listed part also uses the main atlas with identical math. Only the
					// three char layer names read from the character atlas.
					offset = Atlas.GetOffset(work.spriteName);
					size = Atlas.GetSize(work.spriteName);
					float uvX = offset.x;
					float uvY = offset.y;
					float uvW = offset.x + size.x;
					float uvH = offset.y + size.y;
					//頂点座標を決める
					parts[i].UVs = new Vector2[] {
						new Vector2(uvX, uvH),
						new Vector2(uvW, uvH),
						new Vector2(uvW, uvY),
						new Vector2(uvX, uvY)
					};
		
					//画像サイズを基にスプライトの頂点座標を算出する
					Vector4 pixelPadding = Atlas.GetPixelPadding(work.spriteName);
					//位置調整してサイズを変える
					size = Atlas.GetPixelSize(work.spriteName);
					if(work.enableOffset) {
						offset = work.centerOffset;
					} else {
						// 中心原点の計算
						offset = new Vector2(parts[i].OriginX, parts[i].OriginY);

						int ofsPicAreaWidth = parts[i].PicArea.Right - parts[i].PicArea.Left;
						int ofsPicAreaHeight = parts[i].PicArea.Bottom - parts[i].PicArea.Top;

						if (ofsPicAreaWidth == 1 && ofsPicAreaHeight == 1)
						{
							offset.x = size.x / 2;
							offset.y = size.y / 2;
						}
					}
					offset.x += pixelPadding.x;
					offset.y += pixelPadding.y;
					size.x -= pixelPadding.x + pixelPadding.z;
					size.y -= pixelPadding.y + pixelPadding.w;
		            //画像中心が軸の頂点
					uvX = -offset.x;
					uvY = -(size.y - offset.y);
					uvW = size.x - offset.x;
					uvH = offset.y;
					float uvZ = 0f;
					parts[i].OrgVertices = new Vector3[] {
						new Vector3(uvX, uvH, uvZ),
						new Vector3(uvW, uvH, uvZ),
						new Vector3(uvW, uvY, uvZ),
						new Vector3(uvX, uvY, uvZ)
					};
		        }
			}
		}
		//既に読み込んでいたアニメーションを消去
		CleanupAnimation();
		//SSLiteの仕様が正式に変わるまで毎回アニメーションを設定する
		_sprite.Animation = anime;
		//ゲーム専用シェーダ設定
		mMeshRenderer.sharedMaterial.shader = targetShader;
		//アトラス切り替え
		if(changePartsMap != null) {
			// Only the three character layers get their materials switched, and only when a change
			// list was given.
			SwitchAtlas(mCharacterAtlas, new String[] { "char", "char_flash00", "char_flash01" }, changePartsMap);
		}
		
		_sprite.Play();
		// The parts update is forced so the remapped UVs and vertices take effect right away
		// rather than on a later frame.
		_sprite.ForcePartsUpdate();
		
		//初回だけは再生開始の瞬間に表示まるみえ防止の為に強制的に呼び直す
		if (firstChangeAnime) {
			firstChangeAnime = false;
			// This runs once, because the flag is cleared first. With force false, the nested call
			// stops at the unchanged-name check, since mCurrentAnimation already equals fileName.
			// With force true, it repeats the whole setup.
			ChangeAnime(fileName, changePartsArray, force, playCount, callBackFunc);
		}
		//リピートを指定する
		//もしくはコールバックを登録する
		//SsSpriteにPlayCountを設定しておくとアニメーション再生に関するコールバックが来る
		_sprite.PlayCount = mPlayCount;
		// These are assigned after the nested call, so the outer call's play count and callback
		// are the ones left on the sprite.
		_sprite.AnimationFinished = mAnimationFinished;
		return(true);
	}
	
	/// <summary>
	/// a_changeDict must be non-null when the sprite has parts; ChangeAnime skips this call when no
	/// change list is given.
	/// </summary>
	protected void SwitchAtlas(JALTAROImage a_atlas, String[] layers, Dictionary<Int32, CHANGE_PART_INFO> a_changeDict) {
		// The work is done in two passes over the same parts. The first sets origin offset and
		// picture area from the atlas's normalized values. The second gives each matching part its
		// own material pointing at the atlas region.
		SsPart[] parts = _sprite.GetParts();
			
		{
			if(parts != null) {
				for(int i = 0 ; i < parts.Length; i++) {
					SsPart part = parts[i];
					if(part == null) {
						continue;
					}
					CHANGE_PART_INFO work;
	        		if(!a_changeDict.TryGetValue(part._res.Name.GetHashCode(), out work)) {
			        	continue;
					}
					for(int j = 0 ; j < layers.Length; j++) {
		        		if(work.partName.Equals(layers[j])) {
							part.modifyVertex = true;
							part.directSizeSet = true;
							//SpriteNameを部位名
							//defaultSizeにはサイズを入れておく
							//pivotは1,1で
							String spriteName = work.spriteName;
							//offset.x u
							//offset.y v
							//size.x su
							//size.y sv
							Vector2 offset = a_atlas.GetOffset(spriteName);
							Vector2 size = a_atlas.GetSize(spriteName);
							Vector4 pixelPadding = a_atlas.GetPadding(spriteName);
							// Normalized padding is scaled by the texture size, with y negated. A
							// 1024-wide texture with padding.x 0.01 shifts the origin by 10.24
							// units.
							part._originOffset = new Vector3(a_atlas.Texture.width * pixelPadding.x, -a_atlas.Texture.height * pixelPadding.y, part._originOffset.z);
							part._res.PicArea = new SsRect();
							part._res.PicArea.Top = 0;
							// The picture area becomes the region's pixel size. For example, a
							// normalized width of 0.25 on a 1024-wide texture gives Right = 256.
							part._res.PicArea.Bottom = (Int32)(a_atlas.Texture.height * size.y);
							part._res.PicArea.Left = 0;
							part._res.PicArea.Right = (Int32)(a_atlas.Texture.width * size.x);
          						}
  						}
					}
			}
		}
		
		{
			if(parts != null) {
				for(int i = 0 ; i < parts.Length; i++) {
					SsPart part = parts[i];
					if(part == null) {
						continue;
					}
					CHANGE_PART_INFO work;
	        		if(!a_changeDict.TryGetValue(part._res.Name.GetHashCode(), out work)) {
			        	continue;
					}
					for(int j = 0 ; j < layers.Length; j++) {
		        		if(work.partName.Equals(layers[j])) {
							part.modifyVertex = true;
							part.directSizeSet = true;
							//SpriteNameを部位名
							//defaultSizeにはサイズを入れておく
							//pivotは1,1で
							String spriteName = work.spriteName;
							//offset.x u
							//offset.y v
							//size.x su
							//size.y sv
							Vector2 offset = a_atlas.GetOffset(spriteName);
							Vector2 size = a_atlas.GetSize(spriteName);
							Vector4 pixelPadding = a_atlas.GetPadding(spriteName);
							// The material is made per part, and multiply-blend parts ask for
							// their variant, so this swap does not change other parts sharing a
							// material.
							bool is_mul = (part.ColorBlendType == SsColorBlendOperation.Mul);
							Material mat = part.IndividualizeMaterial(is_mul);
							mat.mainTexture = a_atlas.Texture;
							// Offset and scale select the sprite's sub-rectangle of the atlas
							// texture as the material's main texture.
							mat.mainTextureOffset = offset;
							mat.mainTextureScale = size;
							part.ChangeMaterial(mat);
						}
					}
				}
			}
		}
	}
	
	protected  virtual  void DoUpdate() {}
	
	public void SetPosition(Vector3 a_pos)
	{
		transform.localPosition = a_pos;
	}
	
	/// <summary>
	/// Does nothing without a sprite. Otherwise it stores the colour and writes it to every vertex
	/// colour, then flags the change so the sprite reapplies it.
	/// </summary>
	public void SetColor(Color col){
		if (_sprite == null){ return; }
		mBaseColor = col;
		for(int i = 0; i < _sprite._colors.Length; i++){
			_sprite._colors[i] = col;
		}
		_sprite._colorChanged = true;
	}
	
		
	public void RemoveSoundTrigger(string partName) {
		// Clears the single dictionary shared by all parts, not only the entries for this part.
		mSoundTriggerDict = null;
		SsPart part = _sprite.GetPart(partName);
		if(part != null) {
			part.OnUserDataKey -= OnSoundDataKey;
		}
	}

	/// <summary>
	/// Each call replaces the stored dictionary and adds the handler again. Calling it twice for
	/// the same part makes each key fire twice.
	/// </summary>
	public void AddSoundTrigger(string partName, Dictionary<string, string> dict) {
		mSoundTriggerPartName = partName;
		mSoundTriggerDict = dict;
		SsPart part = _sprite.GetPart(partName);
		if(part != null) {
			part.OnUserDataKey += OnSoundDataKey;
		}
	}
	
	public void OnSoundDataKey(SsPart part, SsAttrValueInterface val) {
		SsUserDataKeyValue key = val as SsUserDataKeyValue;
		String seName = null;
		// Keys that are not in the dictionary are ignored. The found name is passed to
		// GameMain.PlaySe.
		if(mSoundTriggerDict.TryGetValue(key.String, out seName)) {
			GameMain.Instance.PlaySe(seName);
		}
	}
	
	
	public void RemoveUserKeyTrigger(string partName) {
		mUserKeyTriggerDict = null;
		SsPart part = _sprite.GetPart(partName);
		if(part != null) {
			part.OnUserDataKey -= OnUserDataKey;
		}
	}

	public void AddUserKeyTrigger(string partName, Dictionary<string, UserKeyHandler> dict) {
		// Returns early when the part is the one holding sound triggers, leaving its existing
		// handler in place.
		if (mSoundTriggerPartName.CompareTo(partName) == 0){ return; }
		mUserKeyTriggerDict = dict;
		SsPart part = _sprite.GetPart(partName);
		if(part != null) {
			part.OnUserDataKey += OnUserDataKey;
		}
	}
	
	public void OnUserDataKey(SsPart part, SsAttrValueInterface val) {
		SsUserDataKeyValue key = val as SsUserDataKeyValue;
		UserKeyHandler handler = null;
		// Dictionary entries whose handler is null are skipped. Matching handlers receive the key
		// string itself.
		if(mUserKeyTriggerDict.TryGetValue(key.String, out handler) && handler != null) {
			handler( key.String );
		}
	}
	
	/// <summary>
	/// The loaded callback receives the effect, so one handler can serve several instances.
	/// </summary>
	public delegate void OnResourceLoaded( AdvGachaGetEffect a_effect );
	public delegate void UserKeyHandler( string a_key );
}
