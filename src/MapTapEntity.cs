using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapTapEntity.cs
	@brief	タップで押されるマップの物(アクセサリ・ロードブロック)。タップを受ける当たりを持ち、
			タッチ(MapEntity が指を離した時に決める)か NGUI のタップで Pushed を呼ぶ
*/
//------------------------------------------------------------------------------
public abstract class MapTapEntity : MapEntity
{
	public override void Awake()
	{
		base.Awake();
		gameObject.AddComponent<BoxCollider>();
	}

	public override void Update()
	{
		base.Update();
		if (mCallCallback)
		{
			mCallCallback = false;
			Pushed();
		}
	}

	/**	NGUI のタップ	*/
	public void OnClick()
	{
		Pushed();
	}

	/**	押された	*/
	public abstract void Pushed();
}
