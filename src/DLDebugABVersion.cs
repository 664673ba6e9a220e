/*
 * Exposes one public static, writable integer, initialized to 2.
 */
using UnityEngine;

public class DLDebugABVersion
{
	public static int Version = 2;
}
