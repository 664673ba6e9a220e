/*
 * Holds a prefab resource and its ScriptableObjectContainer; the async loader adds the container
 * when the prefab lacks one.
 */
using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	ScriptableObjectを入れたprefabの資源
*/
//--------------------------------------------------------------
public class ResScriptableObject : ResourceInstance
{
	public bool Preload;
	// prefabから作ったインスタンス
	public GameObject mPrefab;
	public ScriptableObjectContainer Container;

	public ResScriptableObject(string a_name) : base(TYPE.SCRIPTABLE_OBJECT, a_name)
	{
	}
}
