using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventBingo.cs
	@brief	イベント(ビンゴ)の画面。コックピット(EventBingoCockpit)を出す
*/
//------------------------------------------------------------------------------
public class GameStateEventBingo : GameStateSMMapBase
{
	protected EventBingoCockpit mCockpit;
	private bool mCockpitReady;

	public EventBingoCockpit Cockpit
	{
		get { return mCockpit; }
	}

	/**	コックピットを作る	*/
	protected override IEnumerator CreatePage()
	{
		mGame.mEventData.Entry(mEventPageData.EventSetting);
		mCockpit = Util.CreateGameObject("EventBingoCockpit", gameObject).AddComponent<EventBingoCockpit>();
		mCockpit.Init(this);
		yield break;
	}

	/**	コックピットができたら、作る時に止めたボタンを押せるようにする	*/
	public override void Update()
	{
		base.Update();
		if (!mCockpitReady && mCockpit != null && mCockpit.IsMain())
		{
			mCockpitReady = true;
			mCockpit.SetEnableButtonAction(true);
		}
	}
}
