/*
 * Runs the battle's match-three board. MakeBoard deals random tiles with no ready-made runs and at
 * least one possible move. A press or drag on a tile swaps it with a neighbour, and Update steps a
 * state machine. SWAP slides the sprites and either crushes runs or undoes the swap. FALL drops
 * tiles, and GATHER_WAIT pauses, then crushes chain runs or ends the move. Crush passes combo
 * bonuses, charge and recovery counts to the characters of the shared AdvCharacterManager before
 * refilling. GameStateAdvPuzzle reads mCombo and mMoveFinished and sets mInputEnable. Queued drop
 * changes are applied one per frame while idle.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvPuzzleManager.cs
	@brief	アドベンチャーのバトル画面のパズルの進行。ステージの大きさの盤と属性のタイル、
			隣り合う2つの入れ替え(手)、3つ以上のそろいを消して落とし補充する流れ(2つ目からのそろいはコンボ)、
			消した数を味方へ渡す。1ターンに動かせる時間(mActionTime)、盤面を暗くするフィルタ、
			与えたダメージの数字も受け持つ
*/
//------------------------------------------------------------------------------
public class AdvPuzzleManager : MonoBehaviour
{
	private const float FADE_FILTER_ALPHA = 0.6f;
	// 1マスの大きさと盤の中心の位置
	private const float TILE_SIZE = 80f;
	private static readonly Vector3 BOARD_POS = new Vector3(0f, -240f, 0f);
	private const int TILE_DEPTH = 20;
	// 2つ目からのそろい1つごとに味方のコンボ補正(%)に足す値
	private const int COMBO_ADJUST = 25;

	public enum STATE
	{
		IDLE,
		SWAP,
		SWAP_RETURN,
		FALL,
		GATHER_WAIT,
	}

	public GameStateAdvPuzzle mGameStatePuzzle;
	// パーティクル演出の置き場
	public OP_PSEffect mOP_PSEffect = new OP_PSEffect();

	// このターンに動かせる残り時間(秒)
	public float mActionTime;
	// スキルで延びた時間(秒)
	public float mExtraActionTime;

	// 手を受け付けるか(プレイヤーの番に GameStateAdvPuzzle が立てる)
	public bool mInputEnable;
	// この手でそろった数(コンボ数)と、手が終わった(盤が止まった)印
	public int mCombo;
	public bool mMoveFinished;
	public StatusManager<STATE> mState = new StatusManager<STATE>(STATE.IDLE);

	private UISprite mFadeFilter;
	private GameObject mBoard;
	private int mWidth;
	private int mHeight;
	// 盤のタイル(列, 行。行 0 が下)と、その絵
	public PuzzleTile[,] mTiles;
	private UISprite[,] mTileSprites;
	private float[,] mFallSpeed;
	private PuzzleTile mSelected;
	private Vector2 mDragDelta;
	private PuzzleTile mSwapA;
	private PuzzleTile mSwapB;
	private float mTimer;
	private AdvComboEffect mComboEffect;

	// スキルで延びた時間を入れ、動かせる時間に足す
	public void SetExtraActionTime(float _time)
	{
		// mExtraActionTime keeps only the latest extension, while mActionTime is added to: 3
		// seconds left plus 2 gives 5.
		mExtraActionTime = _time;
		mActionTime += _time;
	}

	// 盤の上に暗いフィルタをかける(スキル演出中)
	public void SetFadeFilterOverTiles()
	{
		if (mFadeFilter == null)
		{
			// The filter is created once, without an atlas, and later calls just show it again.
			mFadeFilter = Util.CreateSprite("FadeFilter", gameObject, null);
		}
		mFadeFilter.color = new Color(0f, 0f, 0f, FADE_FILTER_ALPHA);
		mFadeFilter.gameObject.SetActive(true);
	}

	// フィルタを外す
	public void OpenFadeFilterOverTiles()
	{
		if (mFadeFilter != null)
		{
			mFadeFilter.gameObject.SetActive(false);
		}
	}

	// 盤のドロップ変化の待ち(盤が止まっている時に一つずつタイルの形を変えて減らす)
	public List<Def.TILE_FORM> mDropChangeQueue = new List<Def.TILE_FORM>();

	// スキルのドロップ変化を受け付ける。受け付けた数を返す
	public int StartDropChange(List<Def.TILE_FORM> _forms)
	{
		// The forms are appended, not replacing earlier ones. Update then uses them up one per
		// frame while the board is IDLE.
		mDropChangeQueue.AddRange(_forms);
		return _forms.Count;
	}

	// 与えたダメージの数字を敵の上に出す
	public AdvFloatNum MakeDamageNum(AdvDamage _damage)
	{
		// The number goes on the target when the damage has one, otherwise on the manager's own
		// object.
		GameObject parent = (_damage.TargetInstance != null) ? _damage.TargetInstance.gameObject : gameObject;
		AdvFloatNum num = AdvFloatNum.Make(parent, "DamageNum", Vector3.zero, 10, _damage.value);
		return num;
	}

	//--------------------------------------------------------------
	// 盤
	//--------------------------------------------------------------
	// ステージの盤の大きさでタイルを並べ直す(始めからそろっている所と、動かせる手の無い並びは作らない)
	public void MakeBoard(SMStageDataImpl _stage)
	{
		if (mBoard != null)
		{
			// Destroying the old board also destroys every tile sprite under it, so a redeal
			// starts clean.
			Destroy(mBoard);
		}
		mWidth = _stage.GridData.Width;
		mHeight = _stage.GridData.Height;
		mBoard = Util.CreateGameObject("Board", gameObject);
		mBoard.transform.localPosition = BOARD_POS;
		mTileSprites = new UISprite[mWidth, mHeight];
		mFallSpeed = new float[mWidth, mHeight];
		if (mComboEffect == null)
		{
			mComboEffect = Util.CreateGameObject("ComboEffect", gameObject).AddComponent<AdvComboEffect>();
		}
		// The whole deal repeats until HasMove finds a playable swap.
		do
		{
			mTiles = new PuzzleTile[mWidth, mHeight];
			for (int x = 0; x < mWidth; x++)
			{
				for (int y = 0; y < mHeight; y++)
				{
					// A fresh array is null beyond the cell being filled, so RunLength sees only
					// tiles already placed. Each cell is redrawn until it forms no run of three in
					// either direction.
					do
					{
						mTiles[x, y] = NewTile(x, y);
					}
					while (RunLength(x, y, 1, 0) >= 3 || RunLength(x, y, 0, 1) >= 3);
				}
			}
		}
		while (!HasMove());
		for (int x = 0; x < mWidth; x++)
		{
			for (int y = 0; y < mHeight; y++)
			{
				// Each sprite starts in its own row (fromY equals y), so a new board appears in
				// place without falling.
				MakeTileSprite(x, y, y);
			}
		}
		mSelected = null;
		// The state is forced to IDLE because MakeBoard can also run at the end of a move.
		mState.Reset(STATE.IDLE, true);
	}

	private PuzzleTile NewTile(int _x, int _y)
	{
		PuzzleTile tile = new PuzzleTile();
		// The kind comes from the first USE_ELEMENT_NUM entries of Element.TILETABLE.
		tile.Kind = Element.TILETABLE[Random.Range(0, Element.USE_ELEMENT_NUM)];
		// Tile data is attached only when the kind is inside mTileData; otherwise Data stays null
		// and Crush does not fly that tile to a character.
		if ((int)tile.Kind < GameMain.Instance.mTileData.Count)
		{
			tile.Data = GameMain.Instance.mTileData[(int)tile.Kind];
		}
		tile.TilePos = new IntVector2(_x, _y);
		return tile;
	}

	// (x, y) のタイルの絵を、行 _fromY の高さに作る(落ちてくるタイルは盤の上から)
	private void MakeTileSprite(int _x, int _y, int _fromY)
	{
		UISprite sprite = Util.CreateSprite("Tile", mBoard, ResourceManager.LoadImage("PUZZLE_TILE").Image);
		// Sprite names are "tile_<kind>_<form>" lowercased from the enum names, and the sprite is
		// placed at row _fromY so MakeTileSprite can start it above the board.
		Util.SetSpriteInfo(sprite, TileSpriteName(mTiles[_x, _y]), TILE_DEPTH, CellPos(_x, _fromY), Vector3.one, false);
		sprite.gameObject.AddComponent<BoxCollider>().size = new Vector3(TILE_SIZE, TILE_SIZE, 1f);
		UIEventListener listener = UIEventListener.Get(sprite.gameObject);
		listener.onPress = OnTilePress;
		listener.onDrag = OnTileDrag;
		mTileSprites[_x, _y] = sprite;
		SetTile(_x, _y, mTiles[_x, _y]);
	}

	private static string TileSpriteName(PuzzleTile _tile)
	{
		return string.Format("tile_{0}_{1}", _tile.Kind, _tile.Form).ToLower();
	}

	private Vector3 CellPos(int _x, int _y)
	{
		// Cells are centred on the board: with 6 columns, x 0 is at -200 and x 5 at +200.
		return new Vector3((_x - (mWidth - 1) / 2f) * TILE_SIZE, (_y - (mHeight - 1) / 2f) * TILE_SIZE, 0f);
	}

	// タイルを (x, y) に置き、絵の名前を位置に合わせる(Tile_列_行)
	private void SetTile(int _x, int _y, PuzzleTile _tile)
	{
		mTiles[_x, _y] = _tile;
		_tile.TilePos = new IntVector2(_x, _y);
		mTileSprites[_x, _y].name = string.Format("Tile_{0}_{1}", _x, _y);
		// The listener's parameter is how OnTilePress finds the tile, so every move of a tile must
		// go through SetTile to keep the sprite name and parameter in step with its cell.
		UIEventListener.Get(mTileSprites[_x, _y].gameObject).parameter = _tile;
	}

	// (x, y) から (dx, dy) の向きに同じ種類が続く数(前後とも数える)
	private int RunLength(int _x, int _y, int _dx, int _dy)
	{
		// Counts the start cell once and walks both ways along the axis until the board edge, an
		// empty cell or another kind. In a row A A B, starting at the second A with direction
		// (1,0) gives 2.
		Def.TILE_KIND kind = mTiles[_x, _y].Kind;
		int n = 1;
		for (int s = -1; s <= 1; s += 2)
		{
			int x = _x + _dx * s;
			int y = _y + _dy * s;
			while (x >= 0 && y >= 0 && x < mWidth && y < mHeight && mTiles[x, y] != null && mTiles[x, y].Kind == kind)
			{
				n++;
				x += _dx * s;
				y += _dy * s;
			}
		}
		return n;
	}

	// どこかを入れ替えればそろうか
	private bool HasMove()
	{
		for (int x = 0; x < mWidth; x++)
		{
			for (int y = 0; y < mHeight; y++)
			{
				// Only right and up neighbours are tried, which covers every adjacent pair once.
				if ((x + 1 < mWidth && SwapMakesRun(x, y, x + 1, y)) || (y + 1 < mHeight && SwapMakesRun(x, y, x, y + 1)))
				{
					return true;
				}
			}
		}
		return false;
	}

	private bool SwapMakesRun(int _x0, int _y0, int _x1, int _y1)
	{
		// Only the tile array is swapped here, not the sprites, and the second Swap puts it back.
		Swap(_x0, _y0, _x1, _y1);
		bool run = FindRuns().Count > 0;
		Swap(_x0, _y0, _x1, _y1);
		return run;
	}

	private void Swap(int _x0, int _y0, int _x1, int _y1)
	{
		PuzzleTile tile = mTiles[_x0, _y0];
		mTiles[_x0, _y0] = mTiles[_x1, _y1];
		mTiles[_x1, _y1] = tile;
	}

	// 3つ以上そろった列(横と縦それぞれ一つのそろい)
	private List<List<PuzzleTile>> FindRuns()
	{
		List<List<PuzzleTile>> runs = new List<List<PuzzleTile>>();
		for (int d = 0; d < 2; d++)
		{
			// Pass 0 scans rows left to right and pass 1 scans columns bottom to top. A tile in
			// both a row run and a column run appears in two lists.
			int lines = (d == 0) ? mHeight : mWidth;
			int len = (d == 0) ? mWidth : mHeight;
			for (int l = 0; l < lines; l++)
			{
				List<PuzzleTile> run = new List<PuzzleTile>();
				// The extra step at i == len uses a null tile to flush a run that reaches the end
				// of the line.
				for (int i = 0; i <= len; i++)
				{
					PuzzleTile tile = (i < len) ? ((d == 0) ? mTiles[i, l] : mTiles[l, i]) : null;
					// A null cell breaks a run, so gaps left by crushing never join tiles across
					// them.
					if (tile != null && run.Count > 0 && run[0].Kind == tile.Kind)
					{
						run.Add(tile);
						continue;
					}
					if (run.Count >= 3)
					{
						runs.Add(run);
					}
					run = new List<PuzzleTile>();
					if (tile != null)
					{
						run.Add(tile);
					}
				}
			}
		}
		return runs;
	}

	//--------------------------------------------------------------
	// 手(タイルを押して隣を押す、または押したまま隣の向きへずらす)
	//--------------------------------------------------------------
	private void OnTilePress(GameObject _go, bool _pressed)
	{
		// Only a press going down counts, and only while input is on and the board is IDLE.
		if (!_pressed || !mInputEnable || mState.GetStatus() != STATE.IDLE)
		{
			return;
		}
		PuzzleTile tile = (PuzzleTile)UIEventListener.Get(_go).parameter;
		// A selected tile exactly one step away (Manhattan distance 1) makes the swap. Any other
		// tile, including the same one again, just becomes the new selection.
		if (mSelected != null && Mathf.Abs(mSelected.TilePos.x - tile.TilePos.x) + Mathf.Abs(mSelected.TilePos.y - tile.TilePos.y) == 1)
		{
			StartSwap(mSelected, tile);
			return;
		}
		mSelected = tile;
		mDragDelta = Vector2.zero;
	}

	private void OnTileDrag(GameObject _go, Vector2 _delta)
	{
		if (mSelected == null || !mInputEnable || mState.GetStatus() != STATE.IDLE)
		{
			return;
		}
		mDragDelta += _delta;
		// Drag movement is added up until it reaches half a tile (40). A delta of (35, 10) does
		// nothing yet; a further (15, 0) makes it (50, 10), which picks the right neighbour.
		if (mDragDelta.magnitude < TILE_SIZE / 2f)
		{
			return;
		}
		int x = mSelected.TilePos.x;
		int y = mSelected.TilePos.y;
		if (Mathf.Abs(mDragDelta.x) > Mathf.Abs(mDragDelta.y))
		{
			x += (mDragDelta.x > 0f) ? 1 : -1;
		}
		else
		{
			y += (mDragDelta.y > 0f) ? 1 : -1;
		}
		// A drag off the board edge swaps nothing and leaves the tile selected.
		if (x >= 0 && y >= 0 && x < mWidth && y < mHeight)
		{
			StartSwap(mSelected, mTiles[x, y]);
		}
	}

	private void StartSwap(PuzzleTile _a, PuzzleTile _b)
	{
		// The board model swaps at once; the sprites catch up in the SWAP state. mCombo and
		// mMoveFinished are reset here so each move counts from zero.
		mSelected = null;
		mSwapA = _a;
		mSwapB = _b;
		ExchangeTiles(_a, _b);
		mCombo = 0;
		mMoveFinished = false;
		mState.Change(STATE.SWAP);
	}

	// 2つのタイルを盤の上で入れ替える(絵は後から動く)
	private void ExchangeTiles(PuzzleTile _a, PuzzleTile _b)
	{
		IntVector2 pa = _a.TilePos;
		IntVector2 pb = _b.TilePos;
		UISprite sprite = mTileSprites[pa.x, pa.y];
		// The sprite references are swapped with the tiles, so each sprite stays with its tile and
		// MoveTiles then slides it to the new cell.
		mTileSprites[pa.x, pa.y] = mTileSprites[pb.x, pb.y];
		mTileSprites[pb.x, pb.y] = sprite;
		SetTile(pa.x, pa.y, _b);
		SetTile(pb.x, pb.y, _a);
	}

	//--------------------------------------------------------------
	// 進行
	//--------------------------------------------------------------
	void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.IDLE:
			if (mDropChangeQueue.Count > 0 && mTiles != null)
			{
				// At most one queued change is applied per frame, and only while the board is
				// idle.
				DropChangeOne();
			}
			break;
		case STATE.SWAP:
			if (MoveTiles(Def.SWAP_SPEED))
			{
				if (FindRuns().Count > 0)
				{
					Crush();
				}
				else
				{
					// そろわなければ戻す(手にならない)
					ExchangeTiles(mSwapA, mSwapB);
					mState.Change(STATE.SWAP_RETURN);
				}
			}
			break;
		case STATE.SWAP_RETURN:
			if (MoveTiles(Def.SWAPRET_SPEED))
			{
				mState.Change(STATE.IDLE);
			}
			break;
		case STATE.FALL:
			if (FallTiles())
			{
				// After tiles land there is a short pause before checking for chain runs.
				mTimer = Def.GATHER_CHECK_WAIT_TIMER;
				mState.Change(STATE.GATHER_WAIT);
			}
			break;
		case STATE.GATHER_WAIT:
			mTimer -= Time.deltaTime;
			if (mTimer > 0f)
			{
				break;
			}
			if (FindRuns().Count > 0)
			{
				// A chain run is crushed in the same move, so mCombo keeps counting up.
				Crush();
				break;
			}
			// 手の終わり。動かせる手が無くなったら並べ直す
			if (!HasMove())
			{
				// The reshuffle runs before mMoveFinished is set, so the next move always starts
				// on a playable board.
				MakeBoard((SMStageDataImpl)GameMain.Instance.mCurrentStage);
			}
			mComboEffect.OnComboFinished();
			mMoveFinished = true;
			mState.Change(STATE.IDLE);
			break;
		}
		mState.Update();
	}

	// 絵を今の位置へ a_speed で近づける。全部着けば true
	private bool MoveTiles(float _speed)
	{
		bool done = true;
		for (int x = 0; x < mWidth; x++)
		{
			for (int y = 0; y < mHeight; y++)
			{
				Transform t = mTileSprites[x, y].transform;
				// Each sprite moves toward its cell by speed times frame time and stops exactly on
				// it, so the equality test below becomes true.
				t.localPosition = Vector3.MoveTowards(t.localPosition, CellPos(x, y), _speed * Time.deltaTime);
				done &= (t.localPosition == CellPos(x, y));
			}
		}
		return done;
	}

	// 落ちる: 初めの速さは上限の FALL_INIT_SPEED_RATIO 倍、GRAVITY で速まり FALL_SPEED_MAX で止まる。全部着けば true
	private bool FallTiles()
	{
		bool done = true;
		for (int x = 0; x < mWidth; x++)
		{
			for (int y = 0; y < mHeight; y++)
			{
				Transform t = mTileSprites[x, y].transform;
				Vector3 target = CellPos(x, y);
				// Sprites already at or below their cell are skipped and do not hold up the
				// result.
				if (t.localPosition.y <= target.y)
				{
					continue;
				}
				// The speed changes by GRAVITY per second, and Max stops it at FALL_SPEED_MAX; the
				// new y is kept from passing the target cell, so a tile lands exactly on it.
				mFallSpeed[x, y] = Mathf.Max(mFallSpeed[x, y] - Def.GRAVITY * Time.deltaTime, Def.FALL_SPEED_MAX);
				t.localPosition = new Vector3(target.x, Mathf.Max(target.y, t.localPosition.y + mFallSpeed[x, y] * Time.deltaTime), 0f);
				done &= (t.localPosition.y <= target.y);
			}
		}
		return done;
	}

	// そろいを消す: そろい1つが1コンボ。消した数を属性ごとに味方へ渡し、空いた所へ上から落とす
	private void Crush()
	{
		AdvCharacterManager chara = mGameStatePuzzle.mCharacterManager;
		int[] counts = new int[Element.USE_ELEMENT_NUM];
		HashSet<PuzzleTile> crushed = new HashSet<PuzzleTile>();
		foreach (List<PuzzleTile> run in FindRuns())
		{
			// Each run is one combo, and from the second on each character returned by
			// GetCharArray_ComboAdjust gets +25. Three runs in one crush add 50 in total, and an L
			// shape counts as two runs.
			mCombo++;
			if (mCombo > 1)
			{
				foreach (AdvCharacterInstance ci in chara.GetCharArray_ComboAdjust())
				{
					ci.AddComboAdjust(COMBO_ADJUST);
				}
			}
			// A tile kind's place in TILETABLE is used as its element number.
			int element = System.Array.IndexOf(Element.TILETABLE, run[0].Kind);
			// A run whose element has no character gives every character from GetCharArray_Recover
			// one recovery count instead.
			if (!chara.IsExistChar_TgElement((Element.ELEMENT)element))
			{
				// 味方のいない属性は回復になる
				foreach (AdvCharacterInstance ci in chara.GetCharArray_Recover())
				{
					ci.AddTurnRecoverCount(1);
				}
			}
			foreach (PuzzleTile tile in run)
			{
				// The HashSet counts each tile once, so an L of 5 tiles made of two runs of 3 adds
				// 5, not 6.
				if (crushed.Add(tile))
				{
					counts[element]++;
				}
			}
		}
		mComboEffect.OnCombo(mCombo);
		for (int e = 0; e < counts.Length; e++)
		{
			foreach (AdvCharacterInstance ci in chara.GetCharArray_TgElement((Element.ELEMENT)e))
			{
				// Each character of an element gets the whole number of that element's crushed
				// tiles as charge.
				if (counts[e] > 0)
				{
					ci.AddTurnChargeCount(counts[e]);
				}
			}
		}
		foreach (PuzzleTile tile in crushed)
		{
			UISprite sprite = mTileSprites[tile.TilePos.x, tile.TilePos.y];
			int element = System.Array.IndexOf(Element.TILETABLE, tile.Kind);
			List<AdvCharacterInstance> target = chara.GetCharArray_TgElement((Element.ELEMENT)element);
			// A flying copy is sent only to the first character of the tile's element, and only
			// when the tile has data.
			if (tile.Data != null && target.Count > 0)
			{
				AdvPuzzleTileSprite fly = Util.CreateGameObject("CrushedTile", mBoard).AddComponent<AdvPuzzleTileSprite>();
				fly.Init(sprite.transform.position, target[0].transform.position, tile, tile.TilePos.x < mWidth / 2, false, 0f, mBoard);
			}
			Destroy(sprite.gameObject);
			// The cell is emptied before Refill so Refill can tell which cells to fill.
			mTiles[tile.TilePos.x, tile.TilePos.y] = null;
		}
		Refill();
		mState.Change(STATE.FALL);
	}

	// 列ごとに下へ詰め、空いた上の段に新しいタイルを盤の上から落とす
	private void Refill()
	{
		for (int x = 0; x < mWidth; x++)
		{
			// to is the next free row from the bottom; surviving tiles move down to it in order,
			// keeping their old screen spot so FallTiles animates the drop.
			int to = 0;
			for (int y = 0; y < mHeight; y++)
			{
				if (mTiles[x, y] == null)
				{
					continue;
				}
				if (y != to)
				{
					mTileSprites[x, to] = mTileSprites[x, y];
					SetTile(x, to, mTiles[x, y]);
					mTiles[x, y] = null;
				}
				// Every surviving tile gets the starting fall speed, but tiles that did not move
				// are skipped by FallTiles.
				mFallSpeed[x, to] = Def.FALL_SPEED_MAX * Def.FALL_INIT_SPEED_RATIO;
				to++;
			}
			// All rows from to upward get new tiles, so every cell again holds a tile and a
			// sprite.
			for (int y = to; y < mHeight; y++)
			{
				mTiles[x, y] = NewTile(x, y);
				// New sprites are stacked above the board in order. With 8 rows and 3 cleared (to
				// = 5), row 5 starts at row 8 and row 7 at row 10.
				MakeTileSprite(x, y, y + mHeight - to);
				mFallSpeed[x, y] = Def.FALL_SPEED_MAX * Def.FALL_INIT_SPEED_RATIO;
			}
		}
	}

	// ドロップ変化を一つ、まだ変わっていないタイルに写す
	private void DropChangeOne()
	{
		List<PuzzleTile> normal = new List<PuzzleTile>();
		// Every cell is visited; only tiles still in the NORMAL form can receive a change.
		foreach (PuzzleTile tile in mTiles)
		{
			if (tile.Form == Def.TILE_FORM.NORMAL)
			{
				normal.Add(tile);
			}
		}
		if (normal.Count > 0)
		{
			PuzzleTile tile = normal[Random.Range(0, normal.Count)];
			tile.Form = mDropChangeQueue[0];
			mTileSprites[tile.TilePos.x, tile.TilePos.y].spriteName = TileSpriteName(tile);
		}
		// The queued entry is removed even when no NORMAL tile is left, so a full board drops the
		// change rather than waiting.
		mDropChangeQueue.RemoveAt(0);
	}
}
