//------------------------------------------------------------------------------
/**
	@file	OP_PSSoul.cs
	@brief	PSSoul のオブジェクトプール。戻された魂を非表示で持ち、
			同じ種類の生成で再利用する
*/
//------------------------------------------------------------------------------
public class OP_PSSoul : OP_PSBase<PSSoul>
{
	/// <summary>
	/// 同じ種類の空きを初期化して返す。無ければnull
	/// </summary>
	public PSSoul GetObject(PSSoul.KIND a_kind)
	{
		// Reset runs only on a reused soul, clearing state from its previous use before it is
		// handed back. Null means none of that kind is free.
		PSSoul ps = TakeObject(p => p.kind == a_kind);
		if (ps != null)
		{
			ps.Reset();
		}
		return ps;
	}
}
