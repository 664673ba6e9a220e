//------------------------------------------------------------------------------
/**
	@file	IntVector2.cs
	@brief	整数の2次元ベクトル
*/
//------------------------------------------------------------------------------
public struct IntVector2
{
	public int x;
	public int y;

	public IntVector2(int a_x, int a_y)
	{
		x = a_x;
		y = a_y;
	}

	public static bool operator ==(IntVector2 a, IntVector2 b) { return a.x == b.x && a.y == b.y; }
	public static bool operator !=(IntVector2 a, IntVector2 b) { return !(a == b); }
}
