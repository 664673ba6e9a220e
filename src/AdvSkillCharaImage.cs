/*
 * A component that destroys its whole GameObject in the next Update after other code sets eraseReq
 * to true.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvSkillCharaImage.cs
	@brief	スキル演出中のキャラクターの絵。eraseReq が立つと自分を破棄する
*/
//------------------------------------------------------------------------------
public class AdvSkillCharaImage : MonoBehaviour
{
	public bool eraseReq;

	void Update()
	{
		if (eraseReq)
		{
			Destroy(gameObject);
		}
	}
}
