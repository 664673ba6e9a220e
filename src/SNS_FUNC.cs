//---------------------------------------------------------------------------
/**
 *	@file	SNS_FUNC.cs
 *	@brief	BIJSNS.IsOpEnabled に渡す機能番号(BIJSNS.OP_TYPE と同じ値)
 */
//---------------------------------------------------------------------------
public enum SNS_FUNC
{
	INVITE		= BIJSNS.OP_TYPE.INVITE,
}
