using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	ScriptableObjectを持たせるprefabのコンポーネント
*/
//--------------------------------------------------------------
public class ScriptableObjectContainer : MonoBehaviour
{
}
