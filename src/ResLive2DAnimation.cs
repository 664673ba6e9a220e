/*
 * Holds the pieces of a Live2D model that the async loader unpacks from one packed binary:
 * settings, model and physics bytes, motion and expression data, textures and pose.
 */
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	Live2Dモデルの資源(model.jsonとそれが指すデータ)
*/
//--------------------------------------------------------------
public class ResLive2DAnimation : ResourceInstance
{
	// model.jsonのあるフォルダ
	public string BasePath;
	public ModelSettingJson ModelSetting;
	public byte[] ModelData;
	public byte[] PhysicsData;
	public Dictionary<string, byte[]> MotionDataDict;
	public Dictionary<string, byte[]> ExpressionDataDict;
	public Texture2D[] Textures;
	public live2d.framework.L2DPose Pose;

	public ResLive2DAnimation(string a_name) : base(TYPE.L2D_ANIMATION, a_name)
	{
		// 読めなかったモデルは空のまま(解放できる)
		MotionDataDict = new Dictionary<string, byte[]>();
		// These empty collections let callers iterate motions, expressions and textures even when
		// LoadLive2D stops early, and LoadLive2D replaces them when it gets far enough.
		ExpressionDataDict = new Dictionary<string, byte[]>();
		Textures = new Texture2D[0];
	}
}
