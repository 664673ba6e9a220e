//------------------------------------------------------------------------------
/**
	@file	IntVector2.cs
	@brief	整数の2次元ベクトル
*/
//------------------------------------------------------------------------------
public class IntVector2
{
	public int x;
	public int y;

	public IntVector2(int a_x, int a_y)
	{
		x = a_x;
		y = a_y;
	}

	// 呼び出し側は値を null と比べる(値の無い時は null)
	public static bool operator ==(IntVector2 a, IntVector2 b)
	{
		// ReferenceEquals is used because == here would call this operator again.
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
		{
			return ReferenceEquals(a, b);
		}
		return a.x == b.x && a.y == b.y;
	}
	public static bool operator !=(IntVector2 a, IntVector2 b) { return !(a == b); }
	/// <summary>
	/// Both operators return new vectors and leave their operands unchanged.
	/// </summary>
	public static IntVector2 operator +(IntVector2 a, IntVector2 b) { return new IntVector2(a.x + b.x, a.y + b.y); }
	public static IntVector2 operator -(IntVector2 a, IntVector2 b) { return new IntVector2(a.x - b.x, a.y - b.y); }
	public override bool Equals(object a_obj) { return a_obj is IntVector2 && this == (IntVector2)a_obj; }
	/// <summary>
	/// Read as (x * 397) ^ y; for (1, 2) that is 397 ^ 2 = 399. Equal vectors always give equal
	/// hashes.
	/// </summary>
	public override int GetHashCode() { return x * 397 ^ y; }
}
