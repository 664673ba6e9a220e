/*
 * Holds one fixed enemy's status record and reads or writes it as binary in a fixed field order,
 * so serialize and deserialize must keep the same order and widths. deserialize stores the index
 * it was given, reads every field, then calls PostProcessLoading. That step fills ParamsDiff with
 * the gap between each level-max stat and its base stat. A negative gap is logged and set to zero.
 * Clone gives a shallow copy.
 */
using UnityEngine;
using System;

/**
 *  固定エネミーのステータスクラス
 *  FixedEnemy.binに格納されます
 */
public class DataFixedEnemy
{
	public Int32 Index;					// 分割読み時のIndex
	public Int32 ID;						// 固定エネミーID
	public string Name;
	public string SubName;
	public Int16 FixedCharaID;	// マスターの固定キャラクターID
	public Int16 ImageDatas;	// 画像データIndex
	public bool useLive2D;
	public Element.ELEMENT Element;		// 属性
	public Int16 MetalRate;       // ステータス：メタル係数

	public Int32[]	Params = new Int32[4];			// ステータス「HP,AT,DP,AGI]
	public Int32[]	LvMaxParams = new Int32[4];
	public Int32[]	AtkPtn =  new Int32[1];			// 攻撃パターン
	public Int16[]	SPAtkPtn = new Int16[4];		// スキル攻撃パターン
	public float EffectScale = 1.0f;			// エフェクトスケール
	public float AnimeScale = 1.0f;		// キャラサイズ倍率
	public Int32 Offset;
	public Int32 AnimeID;					// Live2D or HTC

	/// <summary>
	/// Per-stat gap between LvMaxParams and Params; only PostProcessLoading fills it.
	/// </summary>
	protected Single[] ParamsDiff = new Single[4];

	public enum IDX_ANIMEKEY
	{
		IDLE = 0,
		ATTACK,
		DAMAGE,
		DEAD,
		SKILL,
	}

	public DataFixedEnemy()
	{
	}

	public void serialize(JALTAROBinaryWriter stream)
	{
		stream.WriteInt(ID);
		stream.WriteUTF(Name);
		stream.WriteUTF(SubName);
		stream.WriteShort(FixedCharaID);
		stream.WriteShort(ImageDatas);
		// Written as one byte; on reading, any nonzero byte counts as true.
		stream.WriteByte(useLive2D ? (Byte)1 : (Byte)0);
		stream.WriteByte((Byte)Element);
        stream.WriteShort(MetalRate);

		for(int i=0;i<Params.Length;++i) stream.WriteInt(Params[i]);
		for(int i=0;i<LvMaxParams.Length;++i) stream.WriteInt(LvMaxParams[i]);
		for(int i=0;i<AtkPtn.Length;++i) stream.WriteInt(AtkPtn[i]);
		for(int i=0;i<SPAtkPtn.Length;++i) stream.WriteShort(SPAtkPtn[i]);
		stream.WriteInt(Offset);
		// Scales are stored as hundredths in a 16-bit short: 1.25 becomes 125. The cast truncates,
		// so 1.257 is also stored as 125.
		stream.WriteShort((Int16)(EffectScale*100));
		stream.WriteShort((Int16)(AnimeScale*100));
		stream.WriteInt(AnimeID);
	}

	public void deserialize(JALTAROBinaryReader stream, Int32 _idx)
	{
        Index = _idx;
		ID = stream.ReadInt();
		Name = stream.ReadUTF();
		SubName = stream.ReadUTF();
		FixedCharaID = stream.ReadShort();
		ImageDatas = stream.ReadShort();
		useLive2D = (stream.ReadByte() == 0) ? false : true;
		Element = (Element.ELEMENT)stream.ReadByte();
		MetalRate = stream.ReadShort();

		for (int i=0, imax=Params.Length; i<imax; ++i) 			Params[i] = stream.ReadInt();
		for (int i=0, imax=LvMaxParams.Length; i<imax; ++i) 	LvMaxParams[i] = stream.ReadInt();
		for (int i=0, imax=AtkPtn.Length; i<imax; ++i) 			AtkPtn[i] = stream.ReadInt();
		for (int i=0, imax=SPAtkPtn.Length; i<imax; ++i) 		SPAtkPtn[i] = stream.ReadShort();
		Offset = stream.ReadInt();
		// Undoes the times-100 encoding: a stored 125 reads back as 1.25.
		EffectScale = (float)stream.ReadShort()/100;
		AnimeScale = (float)stream.ReadShort()/100;
		AnimeID	= stream.ReadInt();
		// This runs last because the difference needs both Params and LvMaxParams already read.
		PostProcessLoading();
    }

	/**
	 *  データ読み込み後の後処理
	 */
	public void PostProcessLoading()
	{
		// 最大ステータスと現在ステータスの差分を作る
		for(int i=0, imax=Params.Length; i<imax; ++i){
			// For example, Params[0]=100 and LvMaxParams[0]=250 give 150. The loop bound comes
			// from Params, so both arrays must be the same length.
			float paramDiff = LvMaxParams[i] - Params[i];
			if(paramDiff < 0){
				JALTAROLog.E("Enemy:MaxParam lower than Param : " + Index + " : " + Name + " : " + i);
				paramDiff = 0;
			}
			ParamsDiff[i] = paramDiff;
		}
	}

    public DataFixedEnemy Clone()
    {
        // MemberwiseClone copies references, so the clone shares the Params, LvMaxParams, AtkPtn,
        // SPAtkPtn and ParamsDiff arrays with the original.
        return (DataFixedEnemy)this.MemberwiseClone();
    }
}
