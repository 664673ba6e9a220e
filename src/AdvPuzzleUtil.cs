public sealed class AdvPuzzleUtil
{
	/**
	 * ゲージ増加値計算
	 * @param _crushcount 消した個数
	 * @param _comboAdjust コンボ補正（％）
	 * @return チャージ増加値
	 */
	public static int CalChargePer(int _crushcount, int _comboAdjust)
	{
		if( _crushcount == 0 ) {
		    return 0;
		}
	
		// The combo bonus is a percentage: 50 gives a factor of 1.5.
		float a = (1.0f + _comboAdjust / 100.0f);
		
		// For example, 4 pieces with a 50% combo gives (20+40)*1.5 = 90. The result is truncated
		// toward zero.
		return (int)( ( 20 + 10 * _crushcount )  * a );
	}

	/**
	 * HP回復量を計算
	 * @param _recoverParameter 回復魔力
	 * @param _recovercount 消した個数
	 * @param _comboAdjust コンボ補正（％）
	 * @return 回復量
	 */
	public static int CalRecover(float _recoverParameter, int _recovercount, int _comboAdjust)
	{
		int res = 0;

		// プラスは魔力を乗算する
		switch ( _recovercount )
		{
		case 0:	// ゼロ
			res = 0;
			break;
		case 1:
			// (_recovercount-3) is negative for 1 or 2 pieces, so the combo bonus lowers the
			// result. For example, 1 piece with a 50% combo gives 30-10 = 20 times the parameter.
			res = (int)((float)_recoverParameter * ( 30f + 10f * ( _recovercount - 3) * _comboAdjust / 100f ));
			break;
		case 2:
			res = (int)((float)_recoverParameter * ( 70f + 10f * ( _recovercount - 3) * _comboAdjust / 100f ));
			break;
		default:
			// For example, 5 pieces with a 50% combo gives 100+10 = 110 times the parameter,
			// truncated.
			res = (int)((float)_recoverParameter * ( 100f + 10f * ( _recovercount - 3) * _comboAdjust / 100f ));
			break;
		}

		return res;
	}
}
