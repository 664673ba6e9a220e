/*
 * Converts DateTime values, and string-keyed dictionaries of them, to and from JSON-ready forms
 * for MiniJSON: dates are written as UTC strings in the current culture's format and read back as
 * local time. Missing or unparsable dates become DateTime.MinValue, or are skipped inside
 * dictionaries.
 */
using System;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 日時コンバーター
/// </summary>
public class DateTimeConverter : IMiniJSONConverter
{
	public object ConvertTo(object a_obj)
	{
		DateTime date = (DateTime)a_obj;
		// Shifting to UTC before formatting lets ConvertFrom's ToLocalTime restore the reader's
		// local clock time.
		string dateAsString = date.ToUniversalTime().ToString();
        return dateAsString;
    }

	public object ConvertFrom(object a_json)
	{
		string dateStr = a_json as string;

		if (dateStr == null) {
			return new DateTime();
		}

		try 
		{
			var date = DateTime.Parse(dateStr);
			return date.ToLocalTime();
		}
		catch (Exception)
		{
			return new DateTime();
		}

	}
}

/// <summary>
/// Dictionary(string, DateTime) コンバーター
/// </summary>
public class DateTimeDictConverter : IMiniJSONConverter
{
	public object ConvertTo(object a_obj)
	{
        Dictionary<string, DateTime> valueDict = a_obj as Dictionary<string, DateTime>;

        if (valueDict == null) {
			return null;
		}

		// A SortedDictionary emits keys in sorted order.
		IDictionary<string, object> strDict = new SortedDictionary<string, object>();
		foreach (var kvp in valueDict) {
            string key = kvp.Key;
			DateTime value = kvp.Value;
            string str = new MiniJSONSerializer(JsonExtension.DEFAULT_MAPPER).Serialize<DateTime>(value);
			strDict.Add(key, str);
		}
		return strDict;
	}

	public object ConvertFrom(object a_json)
	{
        IDictionary strDict = a_json as IDictionary;

        if (strDict == null) {
			return null;
		}

        Dictionary<string, DateTime> valueDict = new Dictionary<string, DateTime>();
        foreach (DictionaryEntry kvp in strDict) {
            string key = kvp.Key as string;
            string str = kvp.Value as string;
			try {
				// A non-string value or null key throws here or in Add; the catch drops just that
				// entry.
				var value = DateTime.Parse(str);
                valueDict.Add(key, value.ToLocalTime());
			}
            catch (Exception) {
            }
		}

        return valueDict;
	}
}
