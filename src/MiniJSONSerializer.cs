//---------------------------------------------------------------------------
/**
 *	@file	MiniJSONSerializer.cs
 *	@brief	オブジェクトとJSONの相互変換
 *			publicなフィールドと読み書きできるプロパティを扱う.
 *			MiniJSONAliasがあればその名前をJSONのキーにする.
 *			マッパーに登録された型はそのコンバーターで変換する.
 */
//---------------------------------------------------------------------------

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

public class MiniJSONSerializer
{
	private Dictionary<Type, IMiniJSONConverter> mMapper;

	public MiniJSONSerializer()
	{
		mMapper = null;
	}

	/**	a_mapper: 型ごとのコンバーター(nullならコンバーターなし)	*/
	public MiniJSONSerializer(Dictionary<Type, IMiniJSONConverter> a_mapper)
	{
		mMapper = a_mapper;
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	オブジェクトをJSON文字列にする
	 */
	//---------------------------------------------------------------------------
	public string Serialize<T>(T a_obj)
	{
		// typeof(T) is the declared type, so a converter registered for it wins over the runtime
		// type, and a top-level enum is written as a number.
		return MiniJSON.jsonEncode(ToJsonValue(a_obj, typeof(T), false));
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	JSON文字列から新しいオブジェクトを作る
	 */
	//---------------------------------------------------------------------------
	public T Deserialize<T>(string a_json)
	{
		// Starting from default(T) means a reference type always takes the null branch in Populate
		// and is built fresh.
		T obj = default(T);
		Populate<T>(ref obj, a_json);
		return obj;
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	JSON文字列の内容をオブジェクトに書き込む
	 *			JSONにないメンバーはそのまま.
	 *			コンバーターのある型、値型、nullの時は a_obj を作り直す.
	 *			JSONが正しくない、型が合わない時は例外.
	 */
	//---------------------------------------------------------------------------
	public void Populate<T>(ref T a_obj, string a_json)
	{
		object json = MiniJSON.jsonDecode(a_json, true);
		Type type = typeof(T);
		IMiniJSONConverter converter = GetConverter(type);
		// The converter is checked before the existing object, so a mapped type is always
		// replaced, never filled in place.
		if (converter != null) {
			a_obj = (T)converter.ConvertFrom(json);
			return;
		}
		// A struct passed to FillMembers would be boxed and the writes lost, so value types are
		// rebuilt; strings, collections and primitives have no members to fill.
		if (a_obj == null || type.IsValueType || !IsObjectType(a_obj.GetType())) {
			a_obj = (T)FromJsonValue(json, type);
			return;
		}
		IDictionary dict = json as IDictionary;
		if (dict == null) {
			throw new FormatException("json is not an object for " + type.Name);
		}
		// Members missing from the JSON keep their current values.
		FillMembers(a_obj, dict);
	}

	private IMiniJSONConverter GetConverter(Type a_type)
	{
		IMiniJSONConverter converter;
		// The lookup is by exact type only: a converter registered for a base class or interface
		// does not match a derived type.
		if (mMapper != null && a_type != null && mMapper.TryGetValue(a_type, out converter)) {
			return converter;
		}
		return null;
	}

	/**	メンバーとして扱うクラスか(文字列、コレクション以外のクラス・構造体)	*/
	private static bool IsObjectType(Type a_type)
	{
		// object is excluded so a member typed object receives the decoded JSON value as is.
		if (a_type.IsPrimitive || a_type.IsEnum || a_type == typeof(string) || a_type == typeof(decimal)
			|| a_type == typeof(DateTime) || a_type == typeof(object)) {
			return false;
		}
		// Arrays, lists and dictionaries are all IEnumerable, so they are handled as collections
		// rather than by members.
		return !typeof(IEnumerable).IsAssignableFrom(a_type);
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	メンバー一覧(publicフィールドと読み書きできるプロパティ)
	 */
	//---------------------------------------------------------------------------
	private class Member
	{
		public string Key;
		public Type Type;
		public FieldInfo Field;
		public PropertyInfo Property;

		public object Get(object a_obj) { return Field != null ? Field.GetValue(a_obj) : Property.GetValue(a_obj, null); }
		public void Set(object a_obj, object a_value) { if (Field != null) { Field.SetValue(a_obj, a_value); } else { Property.SetValue(a_obj, a_value, null); } }
	}

	private static Dictionary<Type, List<Member>> mMemberCache = new Dictionary<Type, List<Member>>();

	private static List<Member> GetMembers(Type a_type)
	{
		List<Member> list;
		// The cache is static and shared by all instances, hence the lock; a type's member list is
		// built once and never refreshed.
		lock (mMemberCache) {
			if (mMemberCache.TryGetValue(a_type, out list)) {
				return list;
			}
			list = new List<Member>();
			foreach (FieldInfo f in a_type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				// Readonly fields cannot be set on read, so they are left out of writing too.
				if (f.IsInitOnly) { continue; }
				list.Add(new Member { Key = KeyOf(f, f.Name), Type = f.FieldType, Field = f });
			}
			foreach (PropertyInfo p in a_type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
				// Only properties with both accessors and no index parameters round-trip.
				if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0) { continue; }
				list.Add(new Member { Key = KeyOf(p, p.Name), Type = p.PropertyType, Property = p });
			}
			// If a field and a property share a key, the property comes later, so its value wins
			// in the output while both are set on read.
			mMemberCache[a_type] = list;
		}
		return list;
	}

	private static string KeyOf(MemberInfo a_info, string a_name)
	{
		MiniJSONAliasAttribute alias = Attribute.GetCustomAttribute(a_info, typeof(MiniJSONAliasAttribute)) as MiniJSONAliasAttribute;
		return alias != null ? alias.Alias : a_name;
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	値をJSONに書ける値にする
	 *			列挙型はメンバーなら数値、コレクションの要素なら名前で書く.
	 */
	//---------------------------------------------------------------------------
	private object ToJsonValue(object a_value, Type a_type, bool a_inCollection)
	{
		if (a_value == null) {
			return null;
		}
		IMiniJSONConverter converter = GetConverter(a_type);
		// Falling back to the runtime type lets a derived value in a base-typed member use its own
		// converter.
		if (converter == null && a_type != a_value.GetType()) {
			converter = GetConverter(a_value.GetType());
		}
		if (converter != null) {
			return converter.ConvertTo(a_value);
		}
		Type type = a_value.GetType();
		// Example: an enum value Red = 2 is written as 2 in a member and as "Red" in a list;
		// FromJsonValue accepts both forms.
		if (type.IsEnum) {
			if (a_inCollection) {
				return a_value.ToString();
			}
			return Convert.ToInt64(a_value, CultureInfo.InvariantCulture);
		}
		if (type.IsPrimitive || a_value is string || a_value is decimal) {
			return a_value;
		}
		if (a_value is DateTime) {
			return ((DateTime)a_value).ToString("o", CultureInfo.InvariantCulture);
		}
		if (a_value is IDictionary) {
			Type valueType = ElementType(type, 1);
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (DictionaryEntry e in (IDictionary)a_value) {
				// Keys are formatted with the invariant culture, e.g. int 10 becomes "10"; two
				// keys that format alike collide and the later one wins.
				dict[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = ToJsonValue(e.Value, valueType, true);
			}
			return dict;
		}
		if (a_value is IEnumerable) {
			Type itemType = ElementType(type, 0);
			List<object> list = new List<object>();
			foreach (object item in (IEnumerable)a_value) {
				list.Add(ToJsonValue(item, itemType, true));
			}
			return list;
		}
		Dictionary<string, object> members = new Dictionary<string, object>();
		foreach (Member m in GetMembers(type)) {
			members[m.Key] = ToJsonValue(m.Get(a_value), m.Type, false);
		}
		return members;
	}

	/**	コレクションの要素の型(a_index: 0=要素/キー, 1=値)	*/
	private static Type ElementType(Type a_type, int a_index)
	{
		// Arrays ignore a_index. A generic type with too few arguments falls back to object, e.g.
		// List<int> with index 1.
		if (a_type.IsArray) {
			return a_type.GetElementType();
		}
		if (a_type.IsGenericType) {
			Type[] args = a_type.GetGenericArguments();
			if (a_index < args.Length) {
				return args[a_index];
			}
		}
		return typeof(object);
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	デコードしたJSONの値を指定の型の値にする
	 */
	//---------------------------------------------------------------------------
	private object FromJsonValue(object a_json, Type a_type)
	{
		IMiniJSONConverter converter = GetConverter(a_type);
		if (converter != null) {
			return converter.ConvertFrom(a_json);
		}
		if (a_type == typeof(object)) {
			return a_json;
		}
		Type nullable = Nullable.GetUnderlyingType(a_type);
		if (a_json == null) {
			// JSON null into a non-nullable value type gives its default (0, false) instead of
			// failing.
			if (a_type.IsValueType && nullable == null) {
				return Activator.CreateInstance(a_type);
			}
			return null;
		}
		if (nullable != null) {
			a_type = nullable;
		}
		if (a_type == typeof(string)) {
			// A non-string value is formatted invariantly, e.g. 1.5 becomes "1.5".
			return a_json as string ?? Convert.ToString(a_json, CultureInfo.InvariantCulture);
		}
		if (a_type.IsEnum) {
			if (a_json is string) {
				// Enum.Parse is case-sensitive here; an unknown name throws ArgumentException.
				return Enum.Parse(a_type, (string)a_json);
			}
			return Enum.ToObject(a_type, Convert.ToInt64(a_json, CultureInfo.InvariantCulture));
		}
		if (a_type == typeof(DateTime)) {
			// RoundtripKind keeps the Kind written by the "o" format in ToJsonValue.
			return DateTime.Parse(Convert.ToString(a_json, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}
		if (a_type.IsPrimitive || a_type == typeof(decimal)) {
			// An out-of-range number throws OverflowException, e.g. 300 into byte.
			return Convert.ChangeType(a_json, a_type, CultureInfo.InvariantCulture);
		}
		if (a_type.IsArray) {
			IList src = ToList(a_json, a_type);
			Type itemType = a_type.GetElementType();
			Array array = Array.CreateInstance(itemType, src.Count);
			for (int i = 0; i < src.Count; i++) {
				array.SetValue(FromJsonValue(src[i], itemType), i);
			}
			return array;
		}
		if (typeof(IDictionary).IsAssignableFrom(a_type)) {
			IDictionary src = a_json as IDictionary;
			if (src == null) {
				throw new FormatException("json is not an object for " + a_type.Name);
			}
			// Passing true allows a non-public parameterless constructor; a type without one
			// throws.
			IDictionary dict = (IDictionary)Activator.CreateInstance(a_type, true);
			Type keyType = ElementType(a_type, 0);
			Type valueType = ElementType(a_type, 1);
			foreach (DictionaryEntry e in src) {
				// JSON keys are strings, so they are converted to the key type, e.g. "10" to int
				// 10.
				dict[FromJsonValue(e.Key, keyType)] = FromJsonValue(e.Value, valueType);
			}
			return dict;
		}
		if (typeof(IList).IsAssignableFrom(a_type)) {
			IList src = ToList(a_json, a_type);
			IList list = (IList)Activator.CreateInstance(a_type, true);
			Type itemType = ElementType(a_type, 0);
			foreach (object item in src) {
				list.Add(FromJsonValue(item, itemType));
			}
			return list;
		}
		IDictionary members = a_json as IDictionary;
		if (members == null) {
			throw new FormatException("json is not an object for " + a_type.Name);
		}
		// Nested objects are always new; members absent from the JSON keep their constructor
		// values.
		object obj = Activator.CreateInstance(a_type, true);
		FillMembers(obj, members);
		return obj;
	}

	private static IList ToList(object a_json, Type a_type)
	{
		IList src = a_json as IList;
		if (src == null) {
			throw new FormatException("json is not an array for " + a_type.Name);
		}
		return src;
	}

	/**	JSONにあるメンバーだけを書き込む	*/
	private void FillMembers(object a_obj, IDictionary a_json)
	{
		foreach (Member m in GetMembers(a_obj.GetType())) {
			// JSON keys that match no member are ignored.
			if (!a_json.Contains(m.Key)) {
				continue;
			}
			m.Set(a_obj, FromJsonValue(a_json[m.Key], m.Type));
		}
	}
}
