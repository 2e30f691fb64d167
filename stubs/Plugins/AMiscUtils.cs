// Stands in for the maker's plug-in utilities (AMiscUtils.Json): reading JSON such as store receipts, and the field types of objects it serializes.
using System.Collections.Generic;
using System.Text.Json;

namespace Zenmetor.Plugins.AMiscUtils.Json
{
	public static class AJson
	{
		public static JsonResult ParseString(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return new JsonResult(doc.RootElement.Clone());
		}
	}

	/// <summary>A JSON object; fields read as string, double, bool, JsonResult or null.</summary>
	public class JsonResult
	{
		readonly JsonElement element;

		public JsonResult(JsonElement element)
		{
			this.element = element;
		}

		public object this[string name]
		{
			get
			{
				JsonElement value;
				if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(name, out value))
					return null;
				switch (value.ValueKind)
				{
				case JsonValueKind.String: return value.GetString();
				case JsonValueKind.Number: return value.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Null: return null;
				default: return new JsonResult(value);
				}
			}
		}
	}

	public static class Ser
	{
		/// <summary>An object whose fields are named for serialization in OnSerialize.</summary>
		public abstract class SerializableObject
		{
			readonly Dictionary<string, object> fields = new Dictionary<string, object>();
			bool serialized;

			public IDictionary<string, object> Serialize()
			{
				OnSerialize();
				OnPostSerialize(!serialized);
				serialized = true;
				return fields;
			}

			protected void Serialize(MField field, string name)
			{
				fields[name] = field.Value;
			}

			protected virtual void OnSerialize() { }
			protected virtual void OnPostSerialize(bool isFirstTime) { }
		}

		public abstract class MField
		{
			internal abstract object Value { get; }
		}

		public class MString : MField
		{
			string value = string.Empty;
			public MString() { }
			public string Get() { return value; }
			public void Set(string v) { value = v; }
			internal override object Value { get { return value; } }
		}

		public class MInt : MField
		{
			int value;
			public MInt() { }
			public MInt(int v) { value = v; }
			public int Get() { return value; }
			public void Set(int v) { value = v; }
			internal override object Value { get { return value; } }
		}

		public class List<T>
		{
			public System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
		}
	}
}
