/*
 * Base record for a managed resource: a type and name fixed at construction, plus a LoadState that
 * the async loader moves from NONE through LOADING to DONE.
 */
using System;

//--------------------------------------------------------------
/*!
	@brief	ResourceManagerが管理する資源1件の基底クラス
			(種類とロード状態を持つ)
*/
//--------------------------------------------------------------
public class ResourceInstance
{
	// 資源の種類
	public enum TYPE
	{
		IMAGE = 0,
		SS_ANIMATION,
		L2D_ANIMATION,
		SOUND,
		TEXTURE,
		SCRIPTABLE_OBJECT,
	}

	// ロード状態
	public enum LOADSTATE
	{
		NONE = 0,	// 枠だけ確保(非同期ロード待ち)
		LOADING,	// ロード中
		DONE,		// ロード終了(失敗時も含む)
	}

	/// <summary>
	/// The async loader switches on this to cast to the concrete resource class.
	/// </summary>
	public TYPE ResourceType { get; protected set; }
	public LOADSTATE LoadState;
	// ファイル名(テーブルのpath)
	public string Name { get; protected set; }

	public ResourceInstance(TYPE a_type, string a_name)
	{
		ResourceType = a_type;
		Name = a_name;
		LoadState = LOADSTATE.NONE;
	}
}
