/*
 * JSON text to and from plain collections: objects become Hashtable, arrays ArrayList, numbers
 * double, and true/false/null bool and null. jsonDecode returns null when the text is not JSON.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Zenmetor.Utils
{
	/// <summary>
	/// A hand-written recursive-descent parser and serializer. Decoding walks the text with one
	/// shared index and an ok flag, both passed by ref through ParseValue and ParseString; each
	/// call leaves the index just past what it read, and a cleared flag stops every enclosing loop.
	/// Encoding recurses through SerializeValue into one StringBuilder, with SerializeString
	/// escaping every string and key.
	/// </summary>
	public static class EW3Json
	{
		/// <summary>
		/// A literal null in the text also decodes to null, so a caller cannot tell it from bad
		/// input.
		/// </summary>
		public static object jsonDecode(string json)
		{
			if (json == null)
				return null;
			int index = 0;
			bool ok = true;
			object value = ParseValue(json, ref index, ref ok);
			SkipWhite(json, ref index);
			// The whole text must be one value: for "1 2" the parse stops at the 2, the index is
			// short of the end, and the result is null.
			return ok && index == json.Length ? value : null;
		}

		public static string jsonEncode(object json)
		{
			StringBuilder builder = new StringBuilder();
			return SerializeValue(json, builder) ? builder.ToString() : null;
		}

		static void SkipWhite(string json, ref int index)
		{
			while (index < json.Length && char.IsWhiteSpace(json[index]))
				index++;
		}

		/// <summary>
		/// The first non-white character picks the branch: an object, an array, a string, a
		/// keyword, or else a number.
		/// </summary>
		static object ParseValue(string json, ref int index, ref bool ok)
		{
			SkipWhite(json, ref index);
			if (index >= json.Length) { ok = false; return null; }
			char c = json[index];
			if (c == '{')
			{
				Hashtable table = new Hashtable();
				index++;
				SkipWhite(json, ref index);
				// An empty object returns at once, because the loop below expects a quoted key
				// first.
				if (index < json.Length && json[index] == '}') { index++; return table; }
				while (ok)
				{
					SkipWhite(json, ref index);
					if (index >= json.Length || json[index] != '"') { ok = false; break; }
					string key = ParseString(json, ref index, ref ok);
					SkipWhite(json, ref index);
					if (index >= json.Length || json[index] != ':') { ok = false; break; }
					index++;
					// A repeated key keeps its last value, since the indexer overwrites.
					table[key] = ParseValue(json, ref index, ref ok);
					SkipWhite(json, ref index);
					if (index < json.Length && json[index] == ',') { index++; continue; }
					if (index < json.Length && json[index] == '}') { index++; break; }
					// A missing comma or the end of text clears ok; the partly filled table is
					// returned, but jsonDecode discards it.
					ok = false;
				}
				return table;
			}
			if (c == '[')
			{
				ArrayList list = new ArrayList();
				index++;
				SkipWhite(json, ref index);
				if (index < json.Length && json[index] == ']') { index++; return list; }
				while (ok)
				{
					list.Add(ParseValue(json, ref index, ref ok));
					SkipWhite(json, ref index);
					if (index < json.Length && json[index] == ',') { index++; continue; }
					if (index < json.Length && json[index] == ']') { index++; break; }
					ok = false;
				}
				return list;
			}
			if (c == '"')
				return ParseString(json, ref index, ref ok);
			// A keyword must match in full; text such as "trueX" passes here and is then rejected
			// by the caller's comma, bracket or end-of-text check.
			if (string.CompareOrdinal(json, index, "true", 0, 4) == 0) { index += 4; return true; }
			if (string.CompareOrdinal(json, index, "false", 0, 5) == 0) { index += 5; return false; }
			if (string.CompareOrdinal(json, index, "null", 0, 4) == 0) { index += 4; return null; }
			// Every character from the number set is gathered before parsing, so "-1.5e3" gives
			// -1500, while "1-2" or an unknown letter (an empty run) fails TryParse and clears ok.
			int start = index;
			while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
				index++;
			double number;
			if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				ok = false;
			return number;
		}

		static string ParseString(string json, ref int index, ref bool ok)
		{
			StringBuilder s = new StringBuilder();
			// Skips the opening quote, which the caller has already checked.
			index++;
			while (index < json.Length)
			{
				char c = json[index++];
				if (c == '"')
					return s.ToString();
				if (c != '\\')
				{
					s.Append(c);
					continue;
				}
				if (index >= json.Length)
					break;
				c = json[index++];
				switch (c)
				{
				case 'b': s.Append('\b'); break;
				case 'f': s.Append('\f'); break;
				case 'n': s.Append('\n'); break;
				case 'r': s.Append('\r'); break;
				case 't': s.Append('\t'); break;
				// Exactly four hex digits follow; too few clears ok, and a non-hex digit makes
				// int.Parse throw.
				case 'u':
					if (index + 4 > json.Length) { ok = false; return s.ToString(); }
					s.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber));
					index += 4;
					break;
				// Any other escaped character, such as a quote, backslash or slash, is kept as
				// itself.
				default: s.Append(c); break;
				}
			}
			// Reached only when the text ends before the closing quote.
			ok = false;
			return s.ToString();
		}

		static bool SerializeValue(object value, StringBuilder builder)
		{
			// The order of the tests matters: strings, bools and enums are all IConvertible, so
			// they must be handled before the numeric branch that writes any other IConvertible as
			// a double.
			if (value == null)
				builder.Append("null");
			else if (value is string || value is char)
				SerializeString(value.ToString(), builder);
			else if (value is bool)
				builder.Append((bool)value ? "true" : "false");
			else if (value is IDictionary)
			{
				builder.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)value)
				{
					if (!first)
						builder.Append(',');
					// Keys are written through ToString, so a non-string key becomes a JSON
					// string.
					SerializeString(e.Key.ToString(), builder);
					builder.Append(':');
					if (!SerializeValue(e.Value, builder))
						return false;
					first = false;
				}
				builder.Append('}');
			}
			else if (value is IList)
			{
				builder.Append('[');
				bool first = true;
				foreach (object o in (IList)value)
				{
					if (!first)
						builder.Append(',');
					if (!SerializeValue(o, builder))
						return false;
					first = false;
				}
				builder.Append(']');
			}
			else if (value is Enum)
				builder.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
			else if (value is IConvertible && !(value is DateTime))
				builder.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
			else
				SerializeString(value.ToString(), builder);
			return true;
		}

		static void SerializeString(string s, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					if (c < ' ')
						builder.Append("\\u").Append(((int)c).ToString("x4"));
					else
						builder.Append(c);
					break;
				}
			}
			builder.Append('"');
		}
	}
}
