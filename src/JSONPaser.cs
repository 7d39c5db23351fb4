/*
 * Turns a Hashtable into JSON text in one recursive pass. Encoding hands the table to WriteValue,
 * which picks a form by each value's runtime type and recurses into dictionaries and lists.
 * WriteString quotes every string and key. Numbers use the invariant culture, so the text does not
 * depend on the device's locale.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Writes Hashtables as JSON for the posts to the game server.
/// </summary>
public class JSONPaser
{
	/// <summary>
	/// A JSON object from the table: tables and dictionaries become objects, lists arrays, strings
	/// escaped strings, numbers and bools JSON numbers and booleans, null null.
	/// </summary>
	public static string Encoding(Hashtable hs)
	{
		StringBuilder sb = new StringBuilder();
		WriteValue(sb, hs);
		return sb.ToString();
	}

	private static void WriteValue(StringBuilder sb, object value)
	{
		if (value == null)
		{
			sb.Append("null");
		}
		else if (value is string || value is char)
		{
			WriteString(sb, value.ToString());
		}
		else if (value is bool)
		{
			sb.Append((bool)value ? "true" : "false");
		}
		else if (value is Enum)
		{
			sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
		}
		else if (value is float || value is double)
		{
			double d = Convert.ToDouble(value);
			// JSON has no NaN or infinity, so those values are written as null; "R" keeps enough
			// digits to read the same value back.
			if (double.IsNaN(d) || double.IsInfinity(d))
				sb.Append("null");
			else
				sb.Append(((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is int || value is long || value is short || value is byte || value is sbyte
			|| value is uint || value is ulong || value is ushort || value is decimal)
		{
			sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		}
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first)
					sb.Append(',');
				first = false;
				// Keys that are not strings are written as their text, so the key 5 becomes "5".
				WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				sb.Append(':');
				WriteValue(sb, entry.Value);
			}
			sb.Append('}');
		}
		else if (value is IEnumerable)
		{
			sb.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first)
					sb.Append(',');
				first = false;
				WriteValue(sb, item);
			}
			sb.Append(']');
		}
		else
		{
			WriteString(sb, Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}

	private static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < 0x20)
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					else
						sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}
}
