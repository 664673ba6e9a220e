/*
 * A generic route that keeps nodes in ascending order of Comparer<T>.Default. A main singly linked
 * chain runs from Root through NextMain, and each main node heads a sub chain through NextSub.
 * Both insert methods place a value after any existing equal values. Name lookups cover both
 * chains. InsertSub without a parent converts values to float to find the parent, so T must then
 * convert with Convert.ToSingle.
 */
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	SMMapRoute.cs
 *	@brief	マップのルート。メインの鎖(NextMain)を値の順に並べ、メインのノードから
 *			サブの鎖(NextSub)が値の順に伸びる
 */
//---------------------------------------------------------------------------
public class SMMapRoute<T>
{
	//---------------------------------------------------------------------------
	/**
	 *	@brief	ルートのノード
	 */
	//---------------------------------------------------------------------------
	public class RouteNode
	{
		public string Name;
		public T Value;
		public RouteNode NextMain;
		/// <summary>
		/// On a main node this is the head of its sub chain. On a sub node it is the next sub node.
		/// </summary>
		public RouteNode NextSub;
		/**	ステージのノードか	*/
		public bool mIsStage;
		/**	サブの鎖にあるか	*/
		public bool IsSub;
		/**	ページの中の位置	*/
		public Vector3 Position;
		/**	ページの高さを足したルート上の位置	*/
		public Vector3 RoutePosition;

		public void SetPosition(Vector3 a_pos)
		{
			Position = a_pos;
		}

		public void SetRoutePosition(Vector3 a_pos)
		{
			RoutePosition = a_pos;
		}
	}

	/**	メインの鎖の先頭	*/
	public RouteNode Root;

	private static int Compare(T a, T b)
	{
		return Comparer<T>.Default.Compare(a, b);
	}

	private static RouteNode MakeNode(string a_name, T a_value, bool a_isStage, bool a_isSub, float x, float y, float z, float a_offsetY)
	{
		RouteNode node = new RouteNode();
		node.Name = a_name;
		node.Value = a_value;
		node.mIsStage = a_isStage;
		node.IsSub = a_isSub;
		node.Position = new Vector3(x, y, z);
		// RoutePosition is Position with a_offsetY added to y. For example, y 100 with offset 960
		// gives 1060.
		node.RoutePosition = new Vector3(x, y + a_offsetY, z);
		return node;
	}

	// メインの鎖に値の順で入れる。a_unique なら同じ名前のノードがあればそれを返す
	public RouteNode InsertMain(string a_name, T a_value, bool a_isStage, RouteNode a_parent, float x = 0f, float y = 0f, float z = 0f, float a_offsetY = 0f, bool a_unique = true)
	{
		// Checks the name across every chain, so a sub node with the same name blocks the insert.
		// The existing node is returned even if its value differs.
		if (a_unique)
		{
			RouteNode same = Find(a_name, null);
			if (same != null)
			{
				return same;
			}
		}
		RouteNode node = MakeNode(a_name, a_value, a_isStage, false, x, y, z, a_offsetY);
		// Only a strictly smaller value becomes the new head. An equal value goes after the root.
		if (Root == null || Compare(a_value, Root.Value) < 0)
		{
			node.NextMain = Root;
			Root = node;
			return node;
		}
		RouteNode it = Root;
		// The <= comparison walks past equal values. With values 1, 2, 2, a new 2 goes after the
		// second 2.
		while (it.NextMain != null && Compare(it.NextMain.Value, a_value) <= 0)
		{
			it = it.NextMain;
		}
		node.NextMain = it.NextMain;
		it.NextMain = node;
		return node;
	}

	// a_parent のサブの鎖に値の順で入れる。a_parent が null なら値の整数部と同じ値のメインのノードの下
	public RouteNode InsertSub(string a_name, T a_value, bool a_isStage, RouteNode a_parent, float x = 0f, float y = 0f, float z = 0f, float a_offsetY = 0f, bool a_unique = true)
	{
		if (a_parent == null)
		{
			// For example, value 3.5 floors to 3 and selects the main node whose value is 3. If no
			// such node exists, nothing is inserted and null is returned.
			a_parent = FindMainByFloor(a_value);
			if (a_parent == null)
			{
				return null;
			}
		}
		// The parent is resolved before the name check, so a missing parent returns null even when
		// the name exists.
		if (a_unique)
		{
			RouteNode same = Find(a_name, null);
			if (same != null)
			{
				return same;
			}
		}
		RouteNode node = MakeNode(a_name, a_value, a_isStage, true, x, y, z, a_offsetY);
		RouteNode it = a_parent;
		// The parent is the head, so a new node always goes after it, sorted among the existing
		// sub nodes.
		while (it.NextSub != null && Compare(it.NextSub.Value, a_value) <= 0)
		{
			it = it.NextSub;
		}
		node.NextSub = it.NextSub;
		it.NextSub = node;
		return node;
	}

	private RouteNode FindMainByFloor(T a_value)
	{
		// Floors the value and compares it with each main value as float. A main value of 3
		// matches a floor of 3.0.
		float floor = (float)System.Math.Floor(System.Convert.ToSingle(a_value));
		for (RouteNode it = Root; it != null; it = it.NextMain)
		{
			if (System.Convert.ToSingle(it.Value) == floor)
			{
				return it;
			}
		}
		return null;
	}

	// 値でさがす。a_main ならメインの鎖、でなければ a_parent(null なら全部)のサブの鎖
	public RouteNode FindOrder(T a_order, RouteNode a_parent, bool a_main)
	{
		// With a_main set, only main node values are compared. Otherwise only sub chains are
		// searched, either all of them or just a_parent's.
		for (RouteNode it = Root; it != null; it = it.NextMain)
		{
			if (a_main)
			{
				if (Compare(it.Value, a_order) == 0)
				{
					return it;
				}
				continue;
			}
			if (a_parent != null && it != a_parent)
			{
				continue;
			}
			for (RouteNode sub = it.NextSub; sub != null; sub = sub.NextSub)
			{
				if (Compare(sub.Value, a_order) == 0)
				{
					return sub;
				}
			}
		}
		return null;
	}

	// 名前でさがす(メインとサブの鎖の全部)。a_start があればそこから先のメインの鎖
	public RouteNode Find(string a_name, RouteNode a_start = null)
	{
		// Starting from a given node follows only NextMain. A sub node's NextMain is never set, so
		// starting from a sub node checks only that node and its later subs.
		for (RouteNode it = (a_start != null ? a_start : Root); it != null; it = it.NextMain)
		{
			if (it.Name == a_name)
			{
				return it;
			}
			for (RouteNode sub = it.NextSub; sub != null; sub = sub.NextSub)
			{
				if (sub.Name == a_name)
				{
					return sub;
				}
			}
		}
		return null;
	}

	// a_start から(a_start を含む) メインまたはサブの鎖をたどり、名前に a_str を含む最初のノード
	public RouteNode FindContain(string a_str, RouteNode a_start, bool main, bool sub)
	{
		// main takes priority when both flags are set. With neither flag, only a_start itself is
		// checked.
		for (RouteNode it = a_start; it != null; it = (main ? it.NextMain : (sub ? it.NextSub : null)))
		{
			if (it.Name.Contains(a_str))
			{
				return it;
			}
		}
		return null;
	}

	// ログに書き出す
	public void Print(string a_label)
	{
		for (RouteNode it = Root; it != null; it = it.NextMain)
		{
			JALTAROLog.D(a_label + " " + it.Name + " " + it.Value);
			for (RouteNode sub = it.NextSub; sub != null; sub = sub.NextSub)
			{
				// Sub nodes are logged with a "+" under their main node.
				JALTAROLog.D(a_label + "  +" + sub.Name + " " + sub.Value);
			}
		}
	}
}
