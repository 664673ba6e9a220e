// Stand-in for NGUI: UIInput. Written from the game's callers; a text field with no keyboard.
// Its value is set by code, checked against its validation and limit, and shown on its label.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType
	{
		Standard,
		AutoCorrect,
		Password,
	}

	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	public enum Validation
	{
		None,
		Integer,
		Float,
		Alphanumeric,
	}

	// The field running its onChange
	public static UIInput current;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public KeyboardType keyboardType = KeyboardType.Default;
	public Validation validation = Validation.None;
	// 0 = no limit
	public int characterLimit = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText = "";

	// Shown on the label while the value is empty
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	// The text; characters the validation refuses are dropped and it is cut at the limit
	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value ?? "");
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (v == mValue) return;
			mValue = v;
			UpdateLabel();
			Run(onChange);
		}
	}

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = before;
		}
	}

	void UpdateLabel()
	{
		if (label == null) return;
		if (string.IsNullOrEmpty(mValue)) label.text = mDefaultText;
		else if (inputType == InputType.Password) label.text = new string('*', mValue.Length);
		else label.text = mValue;
	}

	string Validate(string text)
	{
		if (validation == Validation.None) return text;
		StringBuilder sb = new StringBuilder();
		foreach (char ch in text)
		{
			switch (validation)
			{
				case Validation.Integer:
					if (char.IsDigit(ch) || (ch == '-' && sb.Length == 0)) sb.Append(ch);
					break;
				case Validation.Float:
					if (char.IsDigit(ch) || (ch == '-' && sb.Length == 0) || (ch == '.' && sb.ToString().IndexOf('.') < 0)) sb.Append(ch);
					break;
				case Validation.Alphanumeric:
					if (char.IsLetterOrDigit(ch)) sb.Append(ch);
					break;
			}
		}
		return sb.ToString();
	}
}
