/*
 * Writes and reads BSON documents by reflection. Writing walks a dictionary's entries, an
 * enumerable's items under index names "0", "1"..., or an object's public read/write properties,
 * and fills in each document's length once its elements are written, so the writer's stream must
 * be seekable. Reading creates the target object, reads elements until the 0 type byte, and sets
 * matching properties. Each raw value is then converted to the type the target expects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace CoreLib.Serialization
{
	/// <summary>
	/// BSON (bsonspec.org) of an object's public read/write properties, as the edge connection frames
	/// its messages. Enums go as int32, DateTime as UTC milliseconds and is read back as local time,
	/// byte[] as binary, lists and arrays as arrays, dictionaries and other classes as documents.
	/// A value typed object is read back as the plain value (a document as Dictionary&lt;string, object&gt;,
	/// an array as List&lt;object&gt;).
	/// </summary>
	public static class Bson
	{
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>Writes one document at the writer's position.</summary>
		public static void Serialize(object obj, BinaryWriter writer)
		{
			WriteDocument(writer, obj);
		}

		public static byte[] SerializeToByteArray(object obj, BinaryWriter writer)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				WriteDocument(new BinaryWriter(ms), obj);
				return ms.ToArray();
			}
		}

		/// <summary>Writes the base64 text's bytes as they are; the reader takes the rest of the frame as the text.</summary>
		public static void SerializeBase64String(string base64, BinaryWriter writer)
		{
			writer.Write(Encoding.ASCII.GetBytes(base64));
		}

		/// <summary>Reads one document from the reader's position into a new object of the type.</summary>
		public static object Deserialize(Type type, BinaryReader reader)
		{
			return ReadDocument(reader, type);
		}

		public static object DeserializeFromBson(byte[] data, Type type)
		{
			using (MemoryStream ms = new MemoryStream(data, false))
			{
				return ReadDocument(new BinaryReader(ms), type);
			}
		}

		/// <summary>Seconds since 1970-01-01 UTC.</summary>
		public static long ConvertDateTimeToUnixTimestamp(DateTime time)
		{
			return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
		}

		static IEnumerable<PropertyInfo> Properties(Type type)
		{
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
				{
					yield return p;
				}
			}
		}

		static void WriteDocument(BinaryWriter writer, object obj)
		{
			// The start is remembered and a 0 placeholder is written so the real length can be
			// patched in at the end; an empty object comes out as 5 bytes (the length 5, then the
			// terminator).
			long start = writer.BaseStream.Position;
			writer.Write(0);
			if (obj is IDictionary)
			{
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					WriteElement(writer, entry.Key.ToString(), entry.Value);
				}
			}
			else if (obj is IEnumerable)
			{
				int index = 0;
				foreach (object item in (IEnumerable)obj)
				{
					WriteElement(writer, (index++).ToString(CultureInfo.InvariantCulture), item);
				}
			}
			else
			{
				// Elements follow the order GetProperties returns; the reader matches them by
				// name, so that order does not matter when reading back.
				foreach (PropertyInfo p in Properties(obj.GetType()))
				{
					WriteElement(writer, p.Name, p.GetValue(obj, null));
				}
			}
			writer.Write((byte)0);
			long end = writer.BaseStream.Position;
			writer.BaseStream.Position = start;
			writer.Write((int)(end - start));
			writer.BaseStream.Position = end;
		}

		static void WriteElement(BinaryWriter writer, string name, object value)
		{
			byte type;
			// The tests run in order: string and byte[] are enumerable, so they must be tested
			// before the array case, or they would be written as arrays. A dictionary falls
			// through to a document; enums, shorts and bytes widen to int32, and floats widen to
			// double.
			if (value == null) type = 0x0A;
			else if (value is string) type = 0x02;
			else if (value is bool) type = 0x08;
			else if (value is Enum || value is int || value is short || value is byte) type = 0x10;
			else if (value is long) type = 0x12;
			else if (value is float || value is double) type = 0x01;
			else if (value is DateTime) type = 0x09;
			else if (value is byte[]) type = 0x05;
			else if (value is IEnumerable && !(value is IDictionary)) type = 0x04;
			else type = 0x03;

			writer.Write(type);
			WriteCString(writer, name);
			switch (type)
			{
				case 0x02:
					byte[] text = Encoding.UTF8.GetBytes((string)value);
					// The length counts the trailing 0: "abc" writes 4, then its 3 bytes, then 0.
					writer.Write(text.Length + 1);
					writer.Write(text);
					writer.Write((byte)0);
					break;
				case 0x08: writer.Write((bool)value); break;
				case 0x10: writer.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture)); break;
				case 0x12: writer.Write((long)value); break;
				case 0x01: writer.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture)); break;
				// Whole milliseconds after converting to UTC, counted from Epoch.
				case 0x09: writer.Write((long)(((DateTime)value).ToUniversalTime() - Epoch).TotalMilliseconds); break;
				case 0x05:
					// Length, then subtype 0, then the bytes; ReadValue skips the subtype byte.
					writer.Write(((byte[])value).Length);
					writer.Write((byte)0);
					writer.Write((byte[])value);
					break;
				case 0x03:
				case 0x04: WriteDocument(writer, value); break;
			}
		}

		static void WriteCString(BinaryWriter writer, string text)
		{
			writer.Write(Encoding.UTF8.GetBytes(text));
			writer.Write((byte)0);
		}

		static object ReadDocument(BinaryReader reader, Type type)
		{
			// The length is not used; the loop in ReadElements stops at the terminating 0.
			reader.ReadInt32(); // the document's length: its elements end with a 0 byte
			if (type.IsArray)
			{
				// Array elements are gathered in a List of the element type and then copied into
				// an array of the final size.
				IList items = (IList)ReadElements(reader, typeof(List<>).MakeGenericType(type.GetElementType()));
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			return ReadElements(reader, type);
		}

		static object ReadElements(BinaryReader reader, Type type)
		{
			object target = Create(type);
			Type valueType = typeof(object);
			// The last generic argument is the value type, such as T of List<T> or TValue of
			// Dictionary<TKey, TValue>; other targets read values as object.
			if (type.IsGenericType && (target is IList || target is IDictionary))
			{
				Type[] args = type.GetGenericArguments();
				valueType = args[args.Length - 1];
			}

			byte elementType;
			while ((elementType = reader.ReadByte()) != 0)
			{
				string name = ReadCString(reader);
				// List items are added in stream order, and their index names are dropped.
				if (target is IList)
				{
					((IList)target).Add(ReadValue(reader, elementType, valueType));
				}
				else if (target is IDictionary)
				{
					((IDictionary)target)[name] = ReadValue(reader, elementType, valueType);
				}
				else
				{
					// A property that is unknown or has no setter still has its value read, so the
					// stream stays on the next element.
					PropertyInfo p = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
					if (p != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
					{
						p.SetValue(target, ReadValue(reader, elementType, p.PropertyType), null);
					}
					else
					{
						ReadValue(reader, elementType, typeof(object));
					}
				}
			}
			return target;
		}

		static object Create(Type type)
		{
			// An object-typed target reads a document as a string-keyed dictionary.
			if (type == typeof(object)) return new Dictionary<string, object>();
			// A generic interface gets a concrete type: IDictionary<string, int> becomes
			// Dictionary<string, int>, and IList<int> becomes List<int>.
			if (type.IsInterface && type.IsGenericType)
			{
				Type[] args = type.GetGenericArguments();
				type = (args.Length == 2 ? typeof(Dictionary<,>) : typeof(List<>)).MakeGenericType(args);
			}
			// Requests have no parameterless constructor: a receiver of them fills an uninitialized object.
			if (type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			// No constructor or field initializer runs here, so fields the stream does not set
			// keep their zero values.
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		static object ReadValue(BinaryReader reader, byte elementType, Type type)
		{
			object value;
			switch (elementType)
			{
				case 0x01: value = reader.ReadDouble(); break;
				case 0x02:
					int length = reader.ReadInt32();
					// The length includes the terminator, so one byte less is decoded and the 0 is
					// consumed after it.
					value = Encoding.UTF8.GetString(reader.ReadBytes(length - 1));
					reader.ReadByte();
					break;
				case 0x03: return ReadDocument(reader, type);
				// An array read into an object-typed slot becomes List<object>.
				case 0x04: return ReadDocument(reader, type == typeof(object) ? typeof(List<object>) : type);
				case 0x05:
					int size = reader.ReadInt32();
					reader.ReadByte(); // subtype
					value = reader.ReadBytes(size);
					break;
				case 0x08: value = reader.ReadByte() != 0; break;
				// Read back as local time, although it was written as UTC.
				case 0x09: value = Epoch.AddMilliseconds(reader.ReadInt64()).ToLocalTime(); break;
				case 0x0A: value = null; break;
				case 0x10: value = reader.ReadInt32(); break;
				case 0x12: value = reader.ReadInt64(); break;
				default: throw new InvalidDataException("Unsupported BSON element type 0x" + elementType.ToString("x2"));
			}

			Type plain = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null || plain.IsInstanceOfType(value))
			{
				// Null into a plain value type gives its default, so an int property gets 0, while
				// a Nullable<int> property stays null.
				return value == null && type.IsValueType && plain == type ? Activator.CreateInstance(type) : value;
			}
			if (plain.IsEnum)
			{
				// An int32 becomes an enum through its number, and text through the member name.
				return value is string ? Enum.Parse(plain, (string)value) : Enum.ToObject(plain, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			// Other mismatches are converted: a double 1.5 read into a float property becomes
			// 1.5f, and an int32 read into a long property widens.
			return Convert.ChangeType(value, plain, CultureInfo.InvariantCulture);
		}

		static string ReadCString(BinaryReader reader)
		{
			List<byte> bytes = new List<byte>();
			byte b;
			// Names end at the first 0 byte, so a name written with an embedded 0 would be cut
			// short when read.
			while ((b = reader.ReadByte()) != 0)
			{
				bytes.Add(b);
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}
}
