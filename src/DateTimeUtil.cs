using System;

//------------------------------------------------------------------------------
/**
	@file	DateTimeUtil.cs
	@brief	日時の計算と Unix 時刻(秒)の変換
*/
//------------------------------------------------------------------------------
public class DateTimeUtil
{
	// Unix 時刻の起点(UTC)
	public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// 端末のローカル時刻での起点。LoacalDateTimeToUnixTimeStamp(UnitLocalTimeEpoch) は 0
	public static readonly DateTime UnitLocalTimeEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);

	// 現在の端末時刻
	public static DateTime Now()
	{
		return DateTime.Now;
	}

	// 日時を Unix 時刻に。aIsLocal が true なら dt をローカル時刻として UTC に直してから数える
	public static long DateTimeToUnixTimeStamp(DateTime dt, bool aIsLocal)
	{
		DateTime utc = aIsLocal ? DateTime.SpecifyKind(dt, DateTimeKind.Local).ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
		return (long)Math.Floor((utc - UnixEpoch).TotalSeconds);
	}

	// Unix 時刻を日時に。aToLocal が true ならローカル時刻で返す
	public static DateTime UnixTimeStampToDateTime(long aTime, bool aToLocal)
	{
		DateTime utc = UnixEpoch.AddSeconds(aTime);
		return aToLocal ? utc.ToLocalTime() : utc;
	}

	public static DateTime UnixTimeStampToDateTime(double aTime, bool aToLocal)
	{
		DateTime utc = UnixEpoch.AddSeconds(aTime);
		return aToLocal ? utc.ToLocalTime() : utc;
	}

	// ローカル時刻を時差の変換なしに数えた秒(UnitLocalTimeEpoch からの秒)
	public static long LoacalDateTimeToUnixTimeStamp(DateTime dt)
	{
		return (long)Math.Floor((dt - UnitLocalTimeEpoch).TotalSeconds);
	}

	// a から b までの経過日数(24時間単位)
	public static long BetweenDays(DateTime a, DateTime b)
	{
		return (long)(b - a).TotalDays;
	}

	// a の日付から b の日付までの日数(0時をまたいだ回数)
	public static long BetweenDays0(DateTime a, DateTime b)
	{
		return (long)(b.Date - a.Date).TotalDays;
	}

	// a から b までの経過時間(時)
	public static long BetweenHours(DateTime a, DateTime b)
	{
		return (long)(b - a).TotalHours;
	}

	// a から b までの経過時間(分)
	public static long BetweenMinutes(DateTime a, DateTime b)
	{
		return (long)(b - a).TotalMinutes;
	}
}
