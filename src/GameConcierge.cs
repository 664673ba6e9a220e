/*
 * Counts how many times the guide was shown, reading the count from PlayerPrefs under PREFS_KEY
 * and falling back to 0 when no value is stored.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameConcierge.cs
	@brief	遊び方の案内(コンシェルジュ)の進み具合。PlayerPrefs に残す
*/
//------------------------------------------------------------------------------
public class GameConcierge
{
	// PlayerPrefs のキー
	public const string PREFS_KEY = "GameConcierge";

	// 案内を見せた回数
	public int mShowCount = 0;

	// 進み具合を初めに戻す
	public void ResetGameConcierge()
	{
		mShowCount = 0;
		// The stored key is deleted as well, so a later DeserializeFromPlayerPrefs also reads 0.
		PlayerPrefs.DeleteKey(PREFS_KEY);
	}

	// PlayerPrefs に残した進み具合を読む
	public void DeserializeFromPlayerPrefs()
	{
		mShowCount = PlayerPrefs.GetInt(PREFS_KEY, 0);
	}
}
