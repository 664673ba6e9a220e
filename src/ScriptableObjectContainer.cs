using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	ScriptableObjectを持たせるprefabのコンポーネント
*/
//--------------------------------------------------------------
public class ScriptableObjectContainer : MonoBehaviour
{
	// 持たせた ScriptableObject
	public System.Collections.Generic.List<ScriptableObject> mObjects = new System.Collections.Generic.List<ScriptableObject>();
}
