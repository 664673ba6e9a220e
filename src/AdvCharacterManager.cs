/*
 * Keeps the five party slots of an adventure puzzle stage: it builds a character object for each
 * filled slot, lays them out for portrait or landscape, and answers queries over the living ones.
 * HP is pooled: StageStartCharacters sums every party member's max HP into totalMaxHP, and AddHp
 * moves the single totalHP within it, so defeat is judged on the pool rather than on each
 * character. Make comes first, then SetCharacters fills mCharArray and mCharBaseGOArray by slot
 * index. The turn, skill and targeting methods all walk those arrays and skip empty slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class AdvCharacterManager : MonoBehaviour
{
	
	/// <summary>
	/// Set only by Make; SetCharacters parents every base object under its mRoot and hands its
	/// puzzle manager to each instance.
	/// </summary>
	private GameStateAdvPuzzle mGameStateAdvPuzzle;
	
	public Vector2 mLogScreen;
	
	/// <summary>
	/// Parallel to mCharArray: slot i of both is filled together in SetCharacters, and SetLayout
	/// moves mCharBaseGOArray[i] whenever mCharArray[i] is non-null.
	/// </summary>
	public GameObject[] mCharBaseGOArray;
	public AdvCharacterInstance[] mCharArray;
	
	/// <summary>
	/// One shared pool for the whole party; AddHp keeps totalHP within 0 to totalMaxHP.
	/// </summary>
	public float totalHP;
	public float totalMaxHP;
	
	/// <summary>
	/// Unity runs Awake inside AddComponent for an active object, so the five-slot arrays already
	/// exist before the puzzle state and base depth are assigned here.
	/// </summary>
	public static AdvCharacterManager Make (GameObject _parent, string _objname, GameStateAdvPuzzle _gsp, int _depth)
	{
		GameObject _go = Util.CreateGameObject(_objname, _parent);
		AdvCharacterManager _asmon = _go.AddComponent<AdvCharacterManager>();

		_asmon.mGameStateAdvPuzzle = _gsp;
		_asmon.mBaseDepth = _depth;
		
		return _asmon;
	}

	void Awake()
	{
		
		// Five slots, matching the fixed party size that SetCharacters and SetLayout iterate over.
		mCharBaseGOArray = new GameObject[5];
		mCharArray = new AdvCharacterInstance[5];

		mLogScreen = Util.LogScreenSize();
	}

	// Use this for initialization
	void Start () {
				
	}
	
	public void OnDestroy ()
	{
	}
	/// <summary>
	/// Distinct elements across the party in first-seen order, rebuilt on each SetCharacters call
	/// from every member's ElementList.
	/// </summary>
	public List<Element.ELEMENT> PartyElementList = new List<Element.ELEMENT> ();
	int gamestate;
	private int mBaseDepth;
	/**
	 * 主の終了待ちのアップデート
	 */
	void Update () {
		// States 0 and 256 both advance straight to 4096, which then stays unchanged on later
		// frames.
		switch(gamestate){
			case 0:
			case 256:
				gamestate = 4096;
			break;
			case 4096:
			break;
		}
	}
	
	/**
	 * ステージ開始時点でのHP合計を計算しておく
	 * */
	public void StageStartCharacters ()
	{
		// Each non-empty member is fully healed and has its skill turns reset before its max HP is
		// added, so the pool starts full. E.g. members with 300, 450 and 250 max HP give
		// totalMaxHP = totalHP = 1000.
		float _stageStartSumHp = 0;
		
		AdvCharacter[] _playerArray = GameMain.Instance.mPlayer.AdvSaveData.GetUsePartyArray();
		for(int _i = 0, _max = _playerArray.Length ; _i < _max ; _i++ ){
			AdvCharacter _src = _playerArray[_i];
			
			if(_src == null)
				continue;
			
			_src.FullHp();		//全快
			_src.ResetSkillTurnNum();
			
			_stageStartSumHp += _src.WMaxHp;
		}
		
		totalMaxHP = _stageStartSumHp;
		totalHP = totalMaxHP;
	}
	
	/**
	 * チュートリアルは消しゴム所持数が増える
	 * */
	public void SetTutorialSetting ()
	{
		AdvCharacter[] _playerArray = GameMain.Instance.mPlayer.AdvSaveData.GetUsePartyArray();
		for(int _i = 0, _max = _playerArray.Length ; _i < _max ; _i++ ){
			AdvCharacter _src = _playerArray[_i];
			if(_src == null)			continue;
		

			// Only the member in party slot 2 is touched: its skill turn count is shifted by -100
			// and then by +1, so the final value depends on how AddSkillTurnNum bounds it.
			if(_i == 2)
			{
				_src.AddSkillTurnNum(-100);
				_src.AddSkillTurnNum(1);
			}
		}
		
	}
	
	/**
	 * キャラクターをセットする
	 */
	public void SetCharacters ()
	{
		// The save data array is read directly at indices 0 to 4, so it must hold at least five
		// entries.
		AdvCharacter[] _playerArray = GameMain.Instance.mPlayer.AdvSaveData.GetUsePartyArray();
		
		float _max_width = 600f;
		float _zero_pos = 0f;
		float _row = _max_width / 5;
		float _start_x = _zero_pos - _row * 4 / 2;
		float _xx = _start_x;
				
		// Cleared first so a repeated call does not keep elements from an earlier party.
		PartyElementList.Clear();
		
		for(int _pos = 0 ; _pos < 5 ; _pos++ ){
			AdvCharacter _src = _playerArray[_pos];
			
			// An empty slot creates nothing, and its entries in both arrays are left as they were.
			if(_src == null){
				_xx += _row;
				continue;
			}
			
			//キャラクターをベース座標にセットする
			mCharBaseGOArray[_pos] = Util.CreateGameObject("advcharbase"+_pos, mGameStateAdvPuzzle.mRoot);
			// Each instance starts at the local origin of its base object; SetLayout, called at
			// the end, is what positions the base objects.
			mCharArray[_pos] = AdvCharacterInstance.Make(
				 mCharBaseGOArray[_pos]
				,"advchar" + _pos
				,_src
				,_pos
				,Vector3.zero
				,mBaseDepth
				,this
				, mGameStateAdvPuzzle.mPuzzleManager
				);
						
			_xx += _row;
			
			foreach(Element.ELEMENT _element  in _src.ElementList){
			    if(!PartyElementList.Contains(_element)){
			       PartyElementList.Add(_element);
			    }
			        
			}
		}
				
		
		SetLayout (Util.ScreenOrientation);
	}
	
	/**
	 * レイアウトをセットする
	 */
	public void SetLayout (ScreenOrientation o)
	{
		// Portrait uses five columns 120 units apart centred on 0, at x = -240, -120, 0, 120, 240;
		// an empty slot still advances x, so each character keeps its own slot's column.
		// Orientations other than portrait or landscape leave positions unchanged.
		if(o == ScreenOrientation.Portrait ||
			o == ScreenOrientation.PortraitUpsideDown){
			
			//portrait
			float _widthMax = 600f;
			float _zero = 0f;
			float _row = _widthMax / 5;
			float _startx = _zero - _row * 4 / 2;
			float _xx = _startx;
			
			float _rateH = ((float)GameMain.Instance.mRoot.manualHeight/1136f);

			// _scminus_y is the origin times (1 - height ratio), and half of it is taken off the
			// origin y. E.g. a manual height of 1136 gives ratio 1, _scminus_y = 0 and _y equal to
			// the origin.
			float _scminus_y = -(Def.ADVPUZZLE_PORTRAIT_ORIGN_Y * _rateH - Def.ADVPUZZLE_PORTRAIT_ORIGN_Y);
			
			//アドベンチャーパズルのボード座標起点
			float _advpuzzle_origin_y = Def.ADVPUZZLE_PORTRAIT_ORIGN_Y;	//やや上に表示
			
			float _y = _advpuzzle_origin_y - _scminus_y / 2;
			float _adjust_welcome_y = 8f;
			
			Vector2 _updatevec = UIChildAnchor.CalculateLocalPos(
				(int)GameMain.Instance.mRoot.manualHeight
				, (int)GameMain.Instance.mRoot.manualWidth
				, UIAnchor.Side.Top
				, o
			);
			
			Vector3 _setCharacterOffsetPos = Def.ADVPUZZLE_CHAR_OFFSETPOS_PR;
			// The vertical offset adds the top anchor position, the adjusted board origin, half of
			// the frame height plus the height shift, and fixed shifts of -185 and +8.
			_setCharacterOffsetPos.y += _updatevec.y + (_y + (Def.PUZZLE_PORTRAIT_FRAME_SIZE.y + _scminus_y) / 2 + -185 + _adjust_welcome_y);
			
			for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
				AdvCharacterInstance _src = mCharArray[_i];
				if(_src == null){
					//X座標だけ進行させる
					_xx += _row;
					continue;
				}

				mCharBaseGOArray[_i].transform.localPosition = _setCharacterOffsetPos + new Vector3(_xx, 0, 0);
				mCharBaseGOArray[_i].transform.localScale = new Vector3 (1, 1, 1);
				
				_xx += _row;
			}
		}else if(o == ScreenOrientation.LandscapeLeft ||
			o == ScreenOrientation.LandscapeRight){
			//landscape
			float _widthMax = 380;
			float _zero = 0f;
			float _row = _widthMax / 3;
			// 2 / 2 is integer division, so _startx is -_row. With _row ≈ 126.7 the even slots 0,
			// 2, 4 land at x ≈ -126.7, 0, 126.7 and the odd slots 1, 3 at ≈ -63.3, 63.3, raised by
			// 120 into a staggered second row.
			float _startx = _zero - _row * (2 / 2);
			float _startx2 = _zero - _row * 1 / 2;
			float _xx = _startx - _row;
			float _xx2 = _startx2 - _row;
			float _yy = 0;
			
			Vector2 _updatevec = UIChildAnchor.CalculateLocalPos(
			  (int)GameMain.Instance.mRoot.manualHeight
			, (int)GameMain.Instance.mRoot.manualWidth
			, UIAnchor.Side.BottomLeft
			, o
			);
			
			// Offsets everything from the bottom-left anchor by (200, 30); each slot then gets a
			// further 90 on y.
			Vector3 _addvec = new Vector3(_updatevec.x + 200, _updatevec.y + 30); //メニューの整合性
				
			for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
				AdvCharacterInstance _src = mCharArray[_i];
				float _setX = 0;

				// x advances before the null check, so an empty slot still reserves its position.
				if(_i % 2 == 1)
				{
					_xx2 += _row;
					_setX = _xx2;
					_yy = 120;
				}
				else
				{
					_xx += _row;
					_setX = _xx;
					_yy = 0;
				}
				
				if(_src == null)					
					continue;

				mCharBaseGOArray[_i].transform.localPosition = _addvec + new Vector3(0 + _setX, 90 + _yy, 0);
				mCharBaseGOArray[_i].transform.localScale = new Vector3 (0.85f, 0.85f, 1);
			}
		}
	}
		
	/**
	 * ターン終了時にスキルターンを進める
	 * 
	 * */
	public void TurnEndProcess ()
	{
		// Every non-empty slot, dead or alive, has its skill turn count lowered by one.
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src == null){
				continue;
			}
			
			_src.ChangeSkillTurn(-1, true);
		}
	}

	/**
	 * スキルを完全チャージ
	 */
	public void CompleteSkillCharge ()
	{
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src == null){
				continue;
			}
			
			//減らすときは disregardMax trueで
			int _minus = _src.character.skillTurnNum;
			_src.ChangeSkillTurn(-_minus, true);
		}
	}
	
	/**
	 * スキルの発動可能判定
	 * */
	public bool CanSkillInvocation ()
	{
		// True as soon as any non-empty slot reports a full skill charge; dead characters are not
		// excluded here.
		bool _flag = false;
		
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			if(_src == null){
				continue;
			}
			
			if(_src.character.CheckSkillCharge()){
				_flag = true;
				break;
			}
		}
		return _flag;
	}
	/**
	 * ターン開始時のフラグを再設定する
	 */
	public void TurnStartStatusCheck ()
	{
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			if(_src == null){
				continue;
			}
			
			// Calls the instance's TurnEndStatusCheck for each non-empty slot.
			_src.TurnEndStatusCheck();
		}
	}

	
	/// <summary>
	/// True if any living character's single Data.Element matches; unlike PartyElementList, this
	/// does not look at ElementList.
	/// </summary>
	public bool IsExistChar_TgElement (Element.ELEMENT _element)
	{
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null && !_src.CheckDead() && _src.character.Data.Element == _element)
				return true;
		}
		
		return false;
	}
	
	/**
	 * 指定属性のキャラを全部返す
	 */
	private List<AdvCharacterInstance> cacheSDCITgList = new List<AdvCharacterInstance>();
	/// <summary>
	/// The three getters here share cacheSDCITgList: each call clears and refills the same list, so
	/// a caller must copy the result before calling any of them again.
	/// </summary>
	public List<AdvCharacterInstance> GetCharArray_TgElement (Element.ELEMENT _element)
	{
		cacheSDCITgList.Clear();
		
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null && !_src.CheckDead() && _src.character.Data.Element == _element)
				cacheSDCITgList.Add(_src);
		}
		
		return cacheSDCITgList;
	}
	
	/// <summary>
	/// Living characters with a positive turnChargeCount.
	/// </summary>
	public List<AdvCharacterInstance> GetCharArray_ComboAdjust ()
	{
		cacheSDCITgList.Clear();
		
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null && !_src.CheckDead() && _src.character.turnChargeCount > 0)
				cacheSDCITgList.Add(_src);
		}
		
		return cacheSDCITgList;
	}

	/// <summary>
	/// Every living character, whatever its charge.
	/// </summary>
	public List<AdvCharacterInstance> GetCharArray_Recover ()
	{
		cacheSDCITgList.Clear();
		
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null && !_src.CheckDead() )
				cacheSDCITgList.Add(_src);
		}
		
		return cacheSDCITgList;
	}
	
	
	/**
	 * ターゲットが消えたときに前後の対象キャラを取得する
	 * ランダム性が必要かと思って書いておくが、あまり使わないかも
	 */
	public AdvCharacterInstance GetCanTargetedSDCharInstance (int _requestindex)
	{
		// Checks at most mCharArray.Length slots, starting at _requestindex and wrapping to 0, and
		// returns the first living character, or null. E.g. a request for 3 with slot 3 dead and
		// slot 4 empty wraps and returns slot 0 if it is alive. An index past the end starts at 0.
		int _lookindex = _requestindex;
		
		for(int _i = 0 ; _i < mCharArray.Length ; _i++ ){
	
			if(_lookindex >= mCharArray.Length)
				_lookindex = 0;

			AdvCharacterInstance _src = mCharArray[_lookindex];
			
			if(_src == null){
				_lookindex++;
				continue;
			}
			
			if(_src.CheckDead()){
				_lookindex++;
				continue;
			}
		
			return _src;
        }
		
		return null;
	}
	
	/**
	 * ターゲットが消えたときに前後の対象キャラを取得する
	 * 割とメインの模様
	 */
	public AdvCharacterInstance GetRandomCanTargetedSDCharInstance ()
	{
		//除外リスト等使わないで、立っているか死んでいるかだけ判定
		
		System.Collections.Generic.List<AdvCharacterInstance> _list = GetCanTargetedList();
		
		// Random.Range with ints excludes the upper bound, so each targetable character is equally
		// likely; null once nobody is left.
		if(_list.Count > 0)
			return _list[UnityEngine.Random.Range(0, _list.Count)];
		
		return null;
	}
	
	public bool CanAttack ()
	{
		// Same filter as GetCharArray_ComboAdjust, but stops at the first match.
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null && !_src.CheckDead() && _src.character.turnChargeCount > 0)
				return true;
		}
		
		return false;
	}
	
	public List<AdvCharacterInstance> GetCanAttackList ()
	{
		// Unlike the shared-cache getters, this builds a new list on each call, so the result can
		// be kept.
		List<AdvCharacterInstance> _list = new List<AdvCharacterInstance>(); 
	
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null && !_src.CheckDead() && _src.character.turnChargeCount > 0)
				_list.Add(_src);
		}
		
		return _list;
	}
	
	public List<AdvCharacterInstance> GetCanRecoverList ()
	{
		List<AdvCharacterInstance> _list = new List<AdvCharacterInstance>(); 
	
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			// Living characters with a positive turnRecoverChargeCount.
			if(_src != null && !_src.CheckDead() && _src.character.turnRecoverChargeCount > 0)
				_list.Add(_src);
		}
		
		return _list;
	}
	
	public List<AdvCharacterInstance> GetWillSkillGoList ()
	{
		List<AdvCharacterInstance> _list = new List<AdvCharacterInstance> ();

		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			if(_src == null){
				continue;
			}

			if(_src.CheckDead()){
				continue;
			}

			// Among living characters, only those with skillWillGo set.
			if(_src.character.skillWillGo){
				_list.Add(_src);
			}
		}
		
		return _list;
	}
	
	
	public List<AdvCharacterInstance> GetCanTargetedList ()
	{
		List<AdvCharacterInstance> _list = new List<AdvCharacterInstance>(); 
	
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			// This filter asks the character data's CheckDead rather than the instance's.
			if(_src != null && !_src.character.CheckDead())
				_list.Add(_src);
		}
		
		return _list;
	}
	
	
	
	/**
	 * 全滅判定
	 * */
	public bool CheckAllDead ()
	{
		// Defeat is judged on pooled HP only. Since the ratio divides by totalMaxHP, a zero max,
		// as before StageStartCharacters, gives NaN and this returns false.
		float sumHP = GetTotalHPPer();
		
		if(sumHP == 0)	return true;
		
		return false;
	}

	/***
	 * 今のHPゲージの割合
	 **/
	public float GetTotalHPPer ()
	{
		
		
		return (float)totalHP / (float)totalMaxHP;
	}
	public float GetTotalMaxHP ()
	{
		return totalMaxHP;
	}
	

	public float GetTotalHP ()
	{
		return totalHP;
	}
	
	/**
	 * HPを補充する
	 * 
	 * totalHP = [totalHP + _adder] 
	 * totalHP > totalMaxHP の時は totalHP = totalMaxHP
	 **/
	public float AddHp (float _adder)
	{
		// A negative adder deals damage. E.g. with max 1000 and 900 left, +250 clamps to 1000 and
		// -1200 clamps to 0.
		totalHP += _adder;
		
		if(totalHP > totalMaxHP)
			totalHP = totalMaxHP;
		else if(totalHP < 0)
			totalHP = 0;
		
		return totalHP;
	}
	
	/**
	 * キャラクターの毎ターン初期化
	  **/
	public void ClearParWhenMyTurnEnd ()
	{	
		// Forwards to every non-empty slot, living or dead.
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null)
				_src.ClearWhenMyTurnEnd();
		}
	}
	
	public void ClearParWhenWaveWin ()
	{
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null)
				_src.ClearWhenWaveWin();
		}
	}

	/**
	 * instanceの場所を取得する
	 * */
	public int IndexOfInstance (AdvCharacterInstance _ci)
	{
		int _index = -1;
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
		
			// Reference comparison, so only the same instance matches, and -1 means absent. A null
			// argument matches the first empty slot.
			if(object.ReferenceEquals(_src , _ci))
				return _i;
		}
		
		return _index;
	}

	/**
	 * マウスアクションのコールバック設定
	 * */
	public void SetMouseCallback (UIEventListener.BoolDelegate _onpress, UIEventListener.VectorDelegate _ondrag)
	{
		// Only slots filled by SetCharacters receive the callbacks, so this has to run after it.
		for(int _i = 0, _max = mCharArray.Length ; _i < _max ; _i++ ){
			AdvCharacterInstance _src = mCharArray[_i];
			
			if(_src != null){
				_src.SetMouseCallback(_onpress,_ondrag);
			}
		}
	}
	
}
