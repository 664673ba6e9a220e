/*
 * Shows an enemy as an Ss animation whose parts are re-skinned with images from the enemy's own
 * atlas. Make loads the atlas and pairs each parts_layer name with the enemy's ImageParts entry at
 * the same index. ChangeAnime by label loads the animation resource and passes it to
 * ChangeAnime(SsAnimation). That overload rewrites the UVs and vertices of each matching part,
 * clears the previous material state, attaches the animation and plays it. The setAnim methods
 * choose a label from the enemy data and record the kind of animation. When a HIT animation
 * finishes, the callback returns to idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵 sprite の Display 用クラス
/// Main Component とかではない
/// </summary>
public class AdvEnemySsAnime : ScSpriteState, IAdvEnemyDisplayInterface
{
	public bool hide = false;
	public AdvEnemyInstance mEnemyInstance = null;

	public string mCurrentAnimation = null;
	/// <summary>
	/// Records which setAnim method ran last so that SsSprite_OnAnimationFinished can react; only
	/// HIT is acted on.
	/// </summary>
	protected enum AnimeKind
	{
		IDLE,
		ATTACK,
		HIT,
		DEAD,
	}
	protected JALTAROImage mAtlas;
	protected AdvEnemySsAnime.AnimeKind mCurrentAnimeKind;
	
	/// <summary>
	/// Built in Make with one entry per parts_layer name; ChangeAnime skips re-skinning while it is
	/// null.
	/// </summary>
	protected CHANGE_PART_INFO[] mChangePartsArray = null;
	
	//上から順番で描かれます
	public static readonly string[] parts_layer = new string[]{
		"layer_body",
		"layer_face",
		"layer_weaponR",
		"layer_weaponL",

		"layer_1",
		"layer_2",
		"layer_3",
		"layer_4",
		"layer_5",
		"layer_6",
		"layer_7",
		"layer_8",
		"layer_9",
		"layer_10",
		"layer_11",
		"layer_12",
	};

	protected MeshFilter mMeshFilter;
	protected MeshRenderer mMeshRenderer;

	private bool loadfinished;
	protected bool firstChangeAnime = true;
	
	public GameObject _gameobject
	{
		get { return this.gameObject; }
	}


	private Shader _targetShader;

	/// <summary>
	/// Falls back to GameMain.DefaultShader when no shader has been assigned.
	/// </summary>
	public Shader targetShader
	{
		get
		{
			if (_targetShader != null)
				return _targetShader;

			return GameMain.DefaultShader;
		}
		set
		{
			_targetShader = value;
		}
	}

	/// <summary>
	/// エネミー立ち上げ
	/// </summary>
	public static AdvEnemySsAnime Make(
		GameObject _parent,
		string _objname,
		AdvEnemyInstance _enemyInstance)
	{
		GameObject obj = Util.CreateGameObject(_objname, _parent);
		AdvEnemySsAnime eObject = obj.AddComponent<AdvEnemySsAnime>();
		eObject.transform.localPosition = Vector3.zero;
		eObject.mEnemyInstance = _enemyInstance;		
		eObject.mAtlas = ResourceManager.LoadImage(eObject.mEnemyInstance.enemy.Data.AnimeData.AtlasName).Image;
		Dictionary<string,string> changeNameDic = new Dictionary<string,string>();
		List<CHANGE_PART_INFO> changePartsArray = new List<CHANGE_PART_INFO>();
		for(int i=0;i<parts_layer.Length;i++){
			string imageName = eObject.mEnemyInstance.enemy.Data.AnimeData.ImageParts[i];
			CHANGE_PART_INFO tmp = new CHANGE_PART_INFO();
			tmp.partName = parts_layer[i];
			tmp.spriteName = imageName;
			tmp.enableOffset = false;
			tmp.centerOffset = Vector3.zero;
			changePartsArray.Add(tmp);
		}
		eObject.mChangePartsArray = changePartsArray.ToArray();
		
		return eObject;
	}

	public override void Awake()
	{
		base.Awake();

		mMeshFilter = GetComponent<MeshFilter>();
		mMeshRenderer = GetComponent<MeshRenderer>();

		if (this._sprite != null)
		{
			// The finish callback is registered only if the sprite already exists in Awake.
			this._sprite.AnimationFinished = new SsSprite.AnimationCallback(SsSprite_OnAnimationFinished);
		}

	}

	public override void Start()
	{
		// Idle starts before base.Start with isInitPos false, so SetInfo's position and scale are
		// not applied here; loadfinished is set only after base.Start.
		this.setAnim_Idle(false);		
		base.Start();
		loadfinished = true;
    }

	public bool IsLoadFinished()
	{
		return loadfinished;
	}

	public void Pause()
	{
		this._sprite.Pause();
	}
	
	#region IAdvEnemyDisplayInterface Members
	
	public bool EqulasAnime(string name)
	{
		// null null対策
		if(string.IsNullOrEmpty(mCurrentAnimation))
		{
			return false;
		}

		// string.CompareTo is culture-sensitive; a null name compares as greater, so it gives
		// false.
		return mCurrentAnimation.CompareTo(name) == 0;
	}

	/// <summary>
	/// Reverts each part's changed material, empties the material slots without resizing the array,
	/// and detaches the animation.
	/// </summary>
	protected virtual void CleanupAnimation()
	{
		SsPart[] parts = this._sprite.GetParts();
		if (parts != null)
		{
			for (int i = 0; i < parts.Length; ++i)
			{
				parts[i].RevertChangedMaterial();
			}
		}
		
		if (this._sprite._materials != null)
		{
			for (int i = 0; i < this._sprite._materials.Length; ++i)
			{
				this._sprite._materials[i] = null;
			}
		}
		
		this._sprite.Animation = null;
	}

	// 施策でコマの色替えが発生したのでラベル名を受けるように変更
	public bool ChangeAnime(string name)
	{
		// A request for the label already playing is refused without loading; ForceChangeAnime
		// skips this check.
		if (EqulasAnime(name))
		{
			// リクエストアニメーションが現在のアニメーションと同じであれば変更しない
			return false;
		}
		mCurrentAnimation = name;
		ResSsAnimation rsa = ResourceManager.LoadSsAnimation(name);
		SsAnimation sa = rsa.SsAnime;
		
		return ChangeAnime(sa);
	}
	
	public bool ForceChangeAnime(string name)
	{
		mCurrentAnimation = name;
		ResSsAnimation rsa = ResourceManager.LoadSsAnimation(name);
		SsAnimation sa = rsa.SsAnime;
		return ChangeAnime(sa);
	}
	
	public bool ChangeAnime(SsAnimation animation)
	{
		// For a null animation the display is cleared and false is returned. The calling overload
		// has already stored the label, so a later ChangeAnime with that label is refused until
		// ForceChangeAnime is used.
		if (animation == null)
		{
			// AS3側ではnullが来ても何もしてなさそう
			CleanupAnimation();
			return false;
		}
		
		// キャラクター毎にパーツが違うのでここで差し替えてみる
		// 差し替えで作成したVectorの物をSetPartsとかに渡してやればよい

		Dictionary<int, CHANGE_PART_INFO> changePartDic = null;
		if (mChangePartsArray != null && mAtlas != null)
		{
			changePartDic = new Dictionary<int, CHANGE_PART_INFO>();
			for(int i=0; i < mChangePartsArray.Length; i++)
			{
				// Keys are the hash codes of part names; a duplicate name in mChangePartsArray
				// would make Add throw.
				changePartDic.Add(mChangePartsArray[i].partName.GetHashCode(), mChangePartsArray[i]);
			}
			
			SsPartRes[] partList = animation.PartList;
			
			foreach (SsPartRes part in partList)
			{
				// The root part, and any part whose name has no entry, keep their own data.
				if (part.IsRoot == true)
					continue; // rootならば何もしない
				
				//差し替えがあるならば
				CHANGE_PART_INFO info;
				if (false == changePartDic.TryGetValue(part.Name.GetHashCode(), out info))
				{
					continue;
				}
				
				Vector2 offset = new Vector2(0, 0);
				Vector2 size = new Vector2(0, 0);
				// The atlas offset and size give the UV rectangle; the corners are written in the
				// order (u0,v1), (u1,v1), (u1,v0), (u0,v0).
				offset = mAtlas.GetOffset(info.spriteName); // 座標取得
				size = mAtlas.GetSize(info.spriteName); // サイズ取得
				
				// 左上
				float u0 = offset.x;
				float v0 = offset.y; 
			
				// 右下
				float u1 = offset.x + size.x;
				float v1 = offset.y + size.y;
				
				part.UVs = new Vector2[]{
					new Vector2(u0, v1), 
					new Vector2(u1, v1), 
					new Vector2(u1, v0), 
					new Vector2(u0, v0)};
				
				//常駐サイズと、状態サイズをSsの原点に基づいて測る
				float z = 0.0f; // 単純なポリゴンなので0でよい
				
				float left;
				float top;
				float right;
				float bottom;

				// Example: pixel size 100x80 and padding (10,5,20,15) put the pivot at (50,40),
				// which moves to (60,45); the size becomes (70,60), so left -60, top 45, right 10
				// and bottom -15.
				Vector4 pix_padding = mAtlas.GetPixelPadding(info.spriteName);
				
				size = mAtlas.GetPixelSize(info.spriteName);
				if (info.enableOffset)
				{
					// A part with enableOffset uses its own pivot instead of the centre of the
					// pixel size.
					offset = info.centerOffset;
				}
				else
				{
					offset = new Vector2((float)part.OriginX, (float)part.OriginY);
					int pix_size_x = part.PicArea.Right - part.PicArea.Left;
					int pix_size_y = part.PicArea.Bottom - part.PicArea.Top;
					
					offset.x = size.x / 2;
					offset.y = size.y / 2;
				}

				offset.x += pix_padding.x;
				offset.y += pix_padding.y;
				
				size.x -= (pix_padding.x + pix_padding.z);
				size.y -= (pix_padding.y + pix_padding.w);
				
				//左上
				left = -offset.x;
				top = offset.y;
				
				//右下
				right = size.x - offset.x;
				bottom = -(size.y-offset.y);
				
				part.OrgVertices = new Vector3[]{
					new Vector3(left, top, z), 
					new Vector3(right, top, z), 
					new Vector3(right, bottom, z), 
					new Vector3(left, bottom, z)};
			}
		}
		
		// Cleanup runs after the parts are rewritten and before the new animation is attached.
		this.CleanupAnimation();
		
		this._sprite.Animation = animation;
		
		bool remake = false;
		// remake is always false, so a refresh happens only when the sprite reports a material
		// change.
		if (remake || this._sprite._matChanged)
		{
			this._sprite._colorChanged = true;
			this._sprite.UpdateAlways();
		}
		
		this._sprite.Play();
		this._sprite.ForcePartsUpdate();
		
		// The first call runs ChangeAnime once more with the same animation; the flag is cleared
		// first, so this recursion stops after one level.
		if (firstChangeAnime)
		{
			firstChangeAnime = false;
			this.ChangeAnime(animation);
		}
		
		return true;
	}	
	#endregion

	#region ssAnime

	/// <summary>
	/// アイドル状態
	/// </summary>
	public virtual void setAnim_Idle(bool isInitPos=true)
	{
		string label = mEnemyInstance.enemy.Data.AnimeKey_Idle;
		ChangeAnime(label); // 施策でラベルで表示するように変更
		// Idle sets PlayCount to 0; attack, hit and death set it to 1.
		this._sprite.PlayCount = 0;
		if (isInitPos)
		{
			this.SetInfo();
		}
		mCurrentAnimeKind = AnimeKind.IDLE;
	}


	/// <summary>
	/// 攻撃
	/// </summary>
	public virtual void setAnim_Attack()
	{
		string label = mEnemyInstance.enemy.Data.AnimeKey_Attack;
		// An empty label or the literal text "null" leaves the animation and its kind unchanged;
		// the label must not be null, because CompareTo is called on it.
		if (label.CompareTo(string.Empty) == 0 || label.CompareTo("null") == 0)
		{
			return;
		}
		ChangeAnime(label); // 施策でラベルで表示するように変更
		this._sprite.PlayCount = 1;
		SetInfo();
		mCurrentAnimeKind = AnimeKind.ATTACK;
	}

	/// <summary>
	/// ダメージ
	/// </summary>
	public virtual void setAnim_Hit()
	{
		string label = mEnemyInstance.enemy.Data.AnimeKey_Damage;
		if (label.CompareTo(string.Empty) == 0 || label.CompareTo("null") == 0)
		{
			return;
		}
		ChangeAnime(label); // 施策でラベルで表示するように変更
		this._sprite.PlayCount = 1;
		SetInfo();
		mCurrentAnimeKind = AnimeKind.HIT;
	}

	/// <summary>
	/// 死亡
	/// </summary>
	public virtual void setAnim_Death()
	{
		string label = mEnemyInstance.enemy.Data.AnimeKey_Dead;
		if (label.CompareTo(string.Empty) == 0 || label.CompareTo("null") == 0)
		{
			return;
		}
		ChangeAnime(label); // 施策でラベルで表示するように変更
		this._sprite.PlayCount = 1;
		SetInfo();
		mCurrentAnimeKind = AnimeKind.DEAD;
	}

	/// <summary>
	/// 終了時コールバック
	/// </summary>
	private void SsSprite_OnAnimationFinished(SsSprite a_sprite)
	{
		// Only HIT returns to idle, and it restores position and scale through SetInfo; the other
		// kinds are left as they are.
		switch (mCurrentAnimeKind)
        {
            case AnimeKind.HIT:
				setAnim_Idle(true);
                break;
		}
	}
	#endregion
	/// <summary>
	/// 敵個別設定
	/// </summary>
	public virtual void SetInfo()
	{
		// Position and scale come from the enemy data: Offset sets a vertical shift, and
		// AnimeScale sets x and y.
		base.transform.localPosition = new Vector3(0, (float)mEnemyInstance.enemy.Data.Offset, 0);
		base.transform.localScale = new Vector3(mEnemyInstance.enemy.Data.AnimeScale, mEnemyInstance.enemy.Data.AnimeScale, 1);

	}

	/// <summary>
	/// 色をかける
	/// </summary>
	public void ColorChange(Color _color)
	{
		// Every entry is overwritten with the same colour and flagged as changed; a null array
		// leaves the sprite as it is.
		Color[] cs = _sprite._colors;
		if (_sprite._colors != null)
		{
			for (int i = 0; i < cs.Length; i++)
			{
				cs[i] = _color;
				_sprite._colorChanged = true;
			}
		}
	}

	public void ForceAlpha(float alpha)
	{
		if (this._sprite != null)
		{
			SsPart[] parts = this._sprite.GetParts();
			// GetParts is null-checked here, as in CleanupAnimation.
			if (parts == null)
			{
				return;
			}
			for (int i = 0; i < parts.Length; i++)
			{
				// The alpha is applied to each part separately, not through _colors as ColorChange
				// does.
				parts[i].ForceAlpha(alpha);
			}
		}
	}
}
