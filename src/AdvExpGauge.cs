/*
 * Builds a point gauge from four HUD-atlas parts: a sliced frame, a bar that grows from the left,
 * a "now/max" label and a reward box past the right end. Make places them at rising depths so each
 * draws over the one before. SetPoint sets the bar width and the label, and can be called again to
 * update them. The other setters swap the box picture or replace the numbers with the MAX text.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvExpGauge.cs
	@brief	アドベンチャーのゲージ(枠、伸びる中身、数値、右端の報酬の箱)。
			ダンジョン選択ではポイント獲得イベントの次の報酬までのポイントを出す
*/
//------------------------------------------------------------------------------
public class AdvExpGauge : MonoBehaviour
{
	public enum MODE
	{
		POINT_GET,
	}

	// 中身の最大の幅
	private const int GAUGE_WIDTH = 380;

	private UISprite mFrame;
	private UISprite mBar;
	private UILabel mLabel;
	private UISprite mReward;

	//------------------------------------------------------------------------------
	/**
		@brief	ゲージを作る。_now / _max の割合だけ中身を伸ばす
	*/
	//------------------------------------------------------------------------------
	public static AdvExpGauge Make(GameObject _parent, string _name, MODE _mode, int _depth, int _now, int _max, Vector3 _pos)
	{
		GameObject go = Util.CreateGameObject(_name, _parent);
		go.transform.localPosition = _pos;
		AdvExpGauge gauge = go.AddComponent<AdvExpGauge>();
		JALTAROImage atlas = ResourceManager.LoadImage("ADVHUD").Image;
		gauge.mFrame = Util.CreateSprite("Frame", go, atlas);
		Util.SetSpriteInfo(gauge.mFrame, "adv_gauge_frame", _depth, Vector3.zero, Vector3.one, false);
		gauge.mFrame.type = UIBasicSprite.Type.Sliced;
		// The frame is 20 wider than the bar's full width, leaving 10 on each side.
		gauge.mFrame.SetDimensions(GAUGE_WIDTH + 20, 40);
		gauge.mBar = Util.CreateSprite("Bar", go, atlas);
		// The bar starts at the left edge of the full width (-190) with a left pivot, so a wider
		// bar grows only to the right.
		Util.SetSpriteInfo(gauge.mBar, "adv_gauge_point", _depth + 1, new Vector3(-GAUGE_WIDTH / 2f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Left);
		gauge.mBar.type = UIBasicSprite.Type.Sliced;
		gauge.mLabel = Util.CreateLabel("Point", go, GameMain.LoadFont());
		Util.SetLabelInfo(gauge.mLabel, string.Empty, _depth + 2, Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
		gauge.mLabel.color = Color.white;
		gauge.mReward = Util.CreateSprite("Reward", go, atlas);
		// The reward box sits 30 past the bar's right end (x = 220).
		Util.SetSpriteInfo(gauge.mReward, "adv_itembox00", _depth + 3, new Vector3(GAUGE_WIDTH / 2f + 30f, 0f, 0f), Vector3.one, false);
		gauge.SetPoint(_now, _max);
		return gauge;
	}

	// 値を変えて中身の幅と数値を出し直す
	public void SetPoint(int _now, int _max)
	{
		// max is at least 1 and now is clamped into 0..max. For example now 30 and max 100 give a
		// width of 380*30/100 = 114 and the label "30/100"; a max of 0 shows as "/1".
		int max = (_max > 0) ? _max : 1;
		int now = Mathf.Clamp(_now, 0, max);
		int width = (int)(GAUGE_WIDTH * (float)now / max);
		// The width is kept at least 1 because a zero-width sliced sprite is not wanted; an empty
		// gauge is hidden by the next line instead.
		mBar.SetDimensions(Mathf.Max(width, 1), 24);
		mBar.enabled = now > 0;
		mLabel.text = now + "/" + max;
	}

	// 報酬の箱の絵を変える
	public void SetRewardSprite(string _sprite)
	{
		mReward.spriteName = _sprite;
	}

	// 最後まで貯めた: 数値の代わりに MAX を出す
	public void SetPointMaxLabel()
	{
		mLabel.text = Localization.Get("AdvEvPointMax00");
	}
}
