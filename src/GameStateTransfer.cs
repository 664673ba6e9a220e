//------------------------------------------------------------------------------
/**
	@file	GameStateTransfer.cs
	@brief	データ引き継ぎの画面
*/
//------------------------------------------------------------------------------
public class GameStateTransfer : GameState
{
	// 引き継ぎの進み具合(PlayerPrefs "TransferStep" に残る値)
	public enum STEP
	{
		/// <summary>
		/// Zero is the starting step, before any part of a transfer has been done.
		/// </summary>
		NONE = 0,
	}
}
