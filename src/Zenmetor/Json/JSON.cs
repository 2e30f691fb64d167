using System.Collections;
using System.Text.Json;

namespace zenmetor.json
{
	/// <summary>
	/// Reads JSON text into plain values: objects as Hashtable, arrays as ArrayList, numbers as double,
	/// and strings, bools and null as they are. Text that is not JSON throws.
	/// </summary>
	public static class JSON
	{
		public static object Decode(string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return Value(document.RootElement);
			}
		}

		static object Value(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						table[property.Name] = Value(property.Value);
					}
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(Value(item));
					}
					return list;
				case JsonValueKind.String: return element.GetString();
				case JsonValueKind.Number: return element.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
