/*
 * Keeps one static reference per T, set in Awake or, if Instance is read before any Awake, found
 * with FindObjectOfType. Awake finds AwakeSingleton by name through reflection, so the hook needs
 * no override and may be private.
 */
using System;
using System.Reflection;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SingletonMonoBehaviour.cs
	@brief	シーンに1つだけ置くコンポーネントの基底。Instance で取得する。
			Awake で自分を登録し、派生クラスの AwakeSingleton を呼ぶ。
			2つ目以降のコンポーネントは自分を破棄する。
*/
//------------------------------------------------------------------------------
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;
	private Type mSingletonType;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = (T)FindObjectOfType(typeof(T));
			}
			return mInstance;
		}
	}

	// AwakeSingleton を探す型を指定する(派生クラスのコンストラクタで呼ぶ)
	protected void SetSingletonType(Type aType)
	{
		mSingletonType = aType;
	}

	protected virtual void Awake()
	{
		if (mInstance != null && mInstance != this)
		{
			// Destroy(this) removes only this component, not its GameObject.
			Destroy(this);
			return;
		}
		mInstance = this as T;

		Type type = (mSingletonType != null) ? mSingletonType : GetType();
		// Searches instance methods of any visibility; when nothing matches, no hook is called.
		// Overloads with this name would make GetMethod throw an ambiguous-match error.
		MethodInfo method = type.GetMethod("AwakeSingleton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (method != null)
		{
			method.Invoke(this, null);
		}
	}

	protected virtual void OnDestroy()
	{
		// The check keeps a destroyed duplicate from clearing the live instance.
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
}
