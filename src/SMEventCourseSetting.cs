/*
 * Holds one event course's stage count, route and sign animation keys and a list of per-event
 * ints, stored as a short, an int, two strings and a counted int list. Only the raw list is
 * serialized. ConvertToEachEvent copies its entries into typed fields afterward, and it does so
 * only for labyrinth events, so other events keep the defaults.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	SMEventCourseSetting.cs
 *	@brief	イベントのコース。バイナリは コース(short)、ステージ数(int)、ルートアニメのキー、
 *			看板アニメのキー(UTF)、イベントごとの値の数(int) と値(int) の順。
 *			イベントごとの値は ConvertToEachEvent でイベントの種類に合わせて読み替える
 */
//---------------------------------------------------------------------------
public class SMEventCourseSetting : SMMapPageSettingBase
{
	public short mCourseNo = 0;
	/**	コースのステージ数	*/
	public int StageNum = 0;
	/**	ルートアニメのキー(ページごとに "_1", "_2".. が付く)	*/
	public string RouteAnimeKey = string.Empty;
	/**	看板アニメのキー	*/
	public string SignAnimeKey = string.Empty;
	/**	イベントごとの値	*/
	public List<int> EventParams = new List<int>();

	/**	ラビリンス: コースのボーナス倍率(10 で 1.0 倍)	*/
	public int CourseBonusRate = 10;
	/**	ラビリンス: 宝石チャンスの条件数	*/
	public int JewelUpChanceCondition = 0;

	// イベントごとの値を、イベントの種類に合わせて読み替える
	public void ConvertToEachEvent(Def.EVENT_TYPE a_eventType)
	{
		switch (a_eventType)
		{
		case Def.EVENT_TYPE.SM_LABYRINTH:
			// Each index is checked on its own, so a list of just [15] sets the bonus rate to 15
			// (1.5x) and leaves JewelUpChanceCondition at 0.
			if (EventParams.Count > 0)
			{
				CourseBonusRate = EventParams[0];
			}
			if (EventParams.Count > 1)
			{
				JewelUpChanceCondition = EventParams[1];
			}
			break;
		}
	}

	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteShort(mCourseNo);
		a_writer.WriteInt(StageNum);
		a_writer.WriteUTF(RouteAnimeKey, false);
		a_writer.WriteUTF(SignAnimeKey, false);
		a_writer.WriteInt(EventParams.Count);
		for (int i = 0; i < EventParams.Count; i++)
		{
			a_writer.WriteInt(EventParams[i]);
		}
	}

	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		mCourseNo = a_reader.ReadShort();
		StageNum = a_reader.ReadInt();
		RouteAnimeKey = a_reader.ReadUTF(false);
		SignAnimeKey = a_reader.ReadUTF(false);
		// Cleared first so that reading into a reused instance replaces the old values instead of
		// appending to them.
		EventParams.Clear();
		int count = a_reader.ReadInt();
		for (int i = 0; i < count; i++)
		{
			EventParams.Add(a_reader.ReadInt());
		}
	}
}
