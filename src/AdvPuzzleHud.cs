/*
 * Builds the battle HUD under one GameObject: the party's total HP frame and number, holders for
 * the skill background and action time number, a wave counter and a pause button. Every frame
 * Update sets the HP frame's width to the party's HP fraction and the label to "HP/MaxHP" from the
 * character manager. mSkillPower only ever grows through AddSkillPower. Extra-time numbers are
 * created next to the action time number.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvPuzzleHud.cs
	@brief	アドベンチャーのバトル画面の HUD。味方の合計 HP の枠(mTotalHPBack/mTotalHPFrame)と数、
			1ターンに動かせる時間の数字、スキル演出の後ろ(SkillBackGO)、ウェーブの数、ポーズのボタン、
			フィーバーのスキルパワーを持つ
*/
//------------------------------------------------------------------------------
public class AdvPuzzleHud : MonoBehaviour
{
	private const int EXTRA_TIME_DEPTH = 20;
	private const int HUD_DEPTH = 30;

	public GameObject mTotalHPBack;
	public UISprite mTotalHPFrame;
	public GameObject SkillBackGO;
	// 動かせる時間の数字の Transform
	public Transform ActionTimeNumTransform;

	// フィーバーまでためたスキルパワー
	public int mSkillPower;

	private AdvCharacterManager mCharacterManager;
	private UILabel mTotalHPNum;

	// HUD を作る。ポーズのボタンは _target の OnPausePushed を呼ぶ
	public static AdvPuzzleHud Make(GameObject _parent, AdvCharacterManager _chara, MonoBehaviour _target)
	{
		AdvPuzzleHud hud = Util.CreateGameObject("AdvPuzzleHud", _parent).AddComponent<AdvPuzzleHud>();
		hud.mCharacterManager = _chara;
		JALTAROImage atlas = ResourceManager.LoadImage("ADVPUZZLEHUD").Image;
		UIFont font = GameMain.LoadFont();
		hud.mTotalHPBack = Util.CreateGameObject("TotalHP", hud.gameObject);
		hud.mTotalHPBack.transform.localPosition = new Vector3(0f, 60f, 0f);
		hud.mTotalHPFrame = Util.CreateSprite("TotalHPFrame", hud.mTotalHPBack, atlas);
		Util.SetSpriteInfo(hud.mTotalHPFrame, "adv_hpgauge", HUD_DEPTH, Vector3.zero, Vector3.one, false);
		hud.mTotalHPNum = Util.CreateLabel("TotalHPNum", hud.mTotalHPBack, font);
		Util.SetLabelInfo(hud.mTotalHPNum, string.Empty, HUD_DEPTH + 1, Vector3.zero, 22, 0, 0, UIWidget.Pivot.Center);
		hud.SkillBackGO = Util.CreateGameObject("SkillBack", hud.gameObject);
		hud.ActionTimeNumTransform = Util.CreateGameObject("ActionTimeNum", hud.gameObject).transform;
		hud.ActionTimeNumTransform.localPosition = new Vector3(-240f, 60f, 0f);
		AdvWaveNum.Make(hud.gameObject, "WaveNum", HUD_DEPTH, new Vector3(200f, 500f, 0f));
		UIButton button = Util.CreateJellyImageButton("PauseButton", hud.gameObject, atlas);
		Util.SetImageButtonInfo(button, "button_pause", "button_pause", "button_pause", HUD_DEPTH, new Vector3(-260f, 500f, 0f), Vector3.one);
		// The pause button sends the message by name, so _target must have a public OnPausePushed
		// method.
		Util.AddImageButtonMessage(button, _target, "OnPausePushed", UIButtonMessage.Trigger.OnClick);
		return hud;
	}

	void Update()
	{
		// The frame's x scale is set from the manager's HP fraction every frame, so no other code
		// needs to tell the HUD about HP changes.
		mTotalHPFrame.transform.localScale = new Vector3(mCharacterManager.GetTotalHPPer(), 1f, 1f);
		// Both values are cut to whole numbers for display, e.g. "812/1200".
		Util.SetLabelText(mTotalHPNum, string.Format("{0}/{1}", (int)mCharacterManager.GetTotalHP(), (int)mCharacterManager.GetTotalMaxHP()));
	}

	// スキルパワーを足す
	public void AddSkillPower(int _adder)
	{
		mSkillPower += _adder;
	}

	// 合計 HP の枠のワールド位置
	public Vector3 GetTotalHPWPos()
	{
		return mTotalHPBack.transform.position;
	}

	// 延びた時間の数字を動かせる時間の数字の所に出す(_main は上に出す方)
	public AdvFloatNum MakeExtraTimeNum(float _value, bool _main)
	{
		// The number goes under the same parent as the action time holder and uses its local
		// position, so it lands on top of it; the main one is raised by 40, e.g. (-240, 100).
		Vector3 pos = ActionTimeNumTransform.localPosition + (_main ? new Vector3(0f, 40f, 0f) : Vector3.zero);
		return AdvFloatNum.Make(ActionTimeNumTransform.parent.gameObject, "ExtraTimeNum", pos, EXTRA_TIME_DEPTH, _value);
	}
}
