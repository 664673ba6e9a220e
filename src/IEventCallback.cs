//---------------------------------------------------------------------------
/**
 *	@file	IEventCallback.cs
 *	@brief	要求 1 件分のプラグインのイベント受け口(BIJSNS.CreateEventCallback が作る)
 */
//---------------------------------------------------------------------------
public interface IEventCallback
{
	// プラグインのイベントに登録する
	void Register();
	// 登録を外す
	void Unregister();
}
