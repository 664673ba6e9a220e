//---------------------------------------------------------------------------
/**
 *	@file	SMJsonData.cs
 *	@brief	JSONとバイナリで保存するデータの基底クラス
 *			SMJsonDataConverterはGetName()をキーにしてSerializeToJson()の文字列を保存する.
 */
//---------------------------------------------------------------------------

using System;
using System.Collections.Generic;

public abstract class SMJsonData
{
	/// <summary>
	/// The filtered converter table is built on the first use of Mapper and then shared by every
	/// subclass.
	/// </summary>
	private static Dictionary<Type, IMiniJSONConverter> mMapper = null;

	//---------------------------------------------------------------------------
	/**
	 *	@brief	メンバーの変換に使うマッパー
	 *			JsonExtension.DEFAULT_MAPPERからSMJsonData自身の型を除いたもの
	 *			(自身の型のコンバーターはSerializeToJsonを呼ぶので、残すと無限ループになる).
	 */
	//---------------------------------------------------------------------------
	protected static Dictionary<Type, IMiniJSONConverter> Mapper
	{
		get {
			if (mMapper == null) {
				Dictionary<Type, IMiniJSONConverter> mapper = new Dictionary<Type, IMiniJSONConverter>();
				foreach (KeyValuePair<Type, IMiniJSONConverter> kv in JsonExtension.DEFAULT_MAPPER) {
					// IsAssignableFrom also matches subclasses, so converters for any derived type
					// are dropped too.
					if (typeof(SMJsonData).IsAssignableFrom(kv.Key)) { continue; }
					mapper[kv.Key] = kv.Value;
				}
				mMapper = mapper;
			}
			return mMapper;
		}
	}

	/**	SMJsonDataConverterで保存する時のキー	*/
	public virtual string GetName()
	{
		// The key is the runtime type's short name, so two types with the same name in different
		// namespaces would share a key.
		return GetType().Name;
	}

	/**	メンバーをJSON文字列にする	*/
	public virtual string SerializeToJson()
	{
		return new MiniJSONSerializer(Mapper).Serialize<SMJsonData>(this);
	}

	/**	JSON文字列の内容をメンバーに読み込む(失敗時は例外)	*/
	public virtual void DeserializeFromJson(string a_jsonStr)
	{
		SMJsonData self = this;
		// Populate takes its target by ref, which this cannot be, so a local copy of the reference
		// is passed and any object Populate assigns to it is discarded.
		new MiniJSONSerializer(Mapper).Populate<SMJsonData>(ref self, a_jsonStr);
	}

	/**	バイナリ保存(基底クラスは書くデータを持たない)	*/
	public virtual void SerializeToBinary(JALTAROBinaryWriter data)
	{
	}

	/**	バイナリ読み込み(基底クラスは読むデータを持たない)	*/
	public virtual void DeserializeFromBinary(JALTAROBinaryReader data, int reqVersion)
	{
	}
}
