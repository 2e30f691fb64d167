/*
 * A value kept masked in memory: it is stored XORed with a key drawn afresh on every write, so the
 * plain number never sits in a field where a memory scanner could find and change it. A default
 * (never written) value reads back as default(T).
 */
using System;

namespace Zenmetor.RuntimeDataProtection
{
	[Serializable]
	public struct Encrypted<T>
	{
		static readonly Random keys = new Random();

		private long _key;
		private long _masked;

		public Encrypted(T value)
		{
			lock (keys)
				_key = ((long)keys.Next() << 32) | (uint)keys.Next();
			_masked = ToBits(value) ^ _key;
		}

		public T Get()
		{
			return FromBits(_masked ^ _key);
		}

		public override string ToString()
		{
			object value = Get();
			return value == null ? string.Empty : value.ToString();
		}

		public static implicit operator Encrypted<T>(T value)
		{
			return new Encrypted<T>(value);
		}

		public static implicit operator T(Encrypted<T> value)
		{
			return value.Get();
		}

		// Booleans are kept as 1 (true) and 2 (false), so 0 stays free for default(T), null for bool?.
		static long ToBits(T value)
		{
			object o = value;
			if (o == null)
				return 0;
			if (o is bool)
				return (bool)o ? 1 : 2;
			if (o is float)
				return BitConverter.SingleToInt32Bits((float)o);
			if (o is double)
				return BitConverter.DoubleToInt64Bits((double)o);
			return Convert.ToInt64(o);
		}

		static T FromBits(long bits)
		{
			if (bits == 0)
				return default(T);
			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (type == typeof(bool))
				return (T)(object)(bits == 1);
			if (type == typeof(float))
				return (T)(object)BitConverter.Int32BitsToSingle((int)bits);
			if (type == typeof(double))
				return (T)(object)BitConverter.Int64BitsToDouble(bits);
			return (T)Convert.ChangeType(bits, type);
		}
	}
}
