using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.cs
	@brief	ゲームの根のコンポーネント。SingletonMonoBehaviour<GameMain>.Instance で取得する。
			シーンの UIRoot とその下の UIAnchor(ダイアログを置く所)を持ち、
			フレームごとの入力(戻るキー)、ダイアログとチュートリアルの管理、効果音を受け持つ。
*/
//------------------------------------------------------------------------------
public class GameMain : SingletonMonoBehaviour<GameMain>
{
	//--- members ---

	// アセットバンドル(ダウンロード資源)を使うか。この版は本体の Resources から読む
	public static bool USE_RESOURCEDL = false;

	// 文字のフォント(Resources の下)
	public const string FONT_PATH = "Fonts/GameFont";
	private static UIFont mFont;

	// メンテナンス情報の確認結果(Network_GetMaintenanceProfile が設定する)
	public static bool MaintenanceMode = false;
	public static bool mMaintenanceProfileCheckDone = false;
	public static bool mMaintenanceProfileSucceed = false;

	// 1フレームの時間を TARGET_FRAMERATE のフレーム数で表した倍率(60fps で 1)
	public static float frameDeltaMul
	{
		get { return Time.deltaTime * Def.TARGET_FRAMERATE; }
	}

	// 画面の根とダイアログを置く所
	public UIRoot mRoot;
	public UIAnchor mAnchor;

	public Player mPlayer;
	public DialogManager mDialogManager = new DialogManager();
	public TutorialManager mTutorialManager = new TutorialManager();
	// ダウンロード済み資源の管理
	public ResourceDownloadManager mDLManager = new ResourceDownloadManager();

	// このフレームで戻るキーが押されたか
	public bool mBackKeyTrg = false;

	//--------------------------------------------------------------
	// 処理
	//--------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		if (mRoot == null)
		{
			mRoot = (UIRoot)FindObjectOfType(typeof(UIRoot));
		}
		if (mAnchor == null && mRoot != null)
		{
			mAnchor = mRoot.GetComponentInChildren<UIAnchor>();
		}
	}

	private void Update()
	{
		mBackKeyTrg = Input.GetKeyDown(KeyCode.Escape);
	}

	//--------------------------------------------------------------
	// 道具
	//--------------------------------------------------------------
	public static UIFont LoadFont()
	{
		if (mFont == null)
		{
			mFont = Resources.Load<UIFont>(FONT_PATH);
		}
		return mFont;
	}

	// null でなければ破棄する
	public static void SafeDestroy(Object obj)
	{
		if (obj != null)
		{
			Destroy(obj);
		}
	}

	// 効果音を鳴らす(channel -1 は空いている所)。音は Res の表のキーで読む。
	// エンジンの代わりに音の出力がないので、読み込んだところで終わる
	public void PlaySe(string key, int channel = -1, float volume = 1f, float delay = 0f)
	{
		ResourceManager.LoadSound(key, false);
	}

	// メンテナンス情報の確認を始める。結果は mMaintenanceProfileCheckDone / mMaintenanceProfileSucceed /
	// MaintenanceMode に入る。通信の手段がなければ失敗として終える
	public bool Network_GetMaintenanceProfile(string a_param1, string a_param2)
	{
		mMaintenanceProfileCheckDone = true;
		mMaintenanceProfileSucceed = false;
		return false;
	}
}
