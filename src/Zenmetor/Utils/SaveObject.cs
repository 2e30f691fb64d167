/*
 * A named set of save values: strings, numbers, bools and nested SaveArray/SaveObject values.
 * A name never set reads as null.
 */
using System.Collections.Generic;

namespace Zenmetor.Utils
{
	public class SaveObject : SaveValue
	{
		private Dictionary<string, object> _values = new Dictionary<string, object>();

		public object this[string name]
		{
			get
			{
				object value;
				return _values.TryGetValue(name, out value) ? value : null;
			}
			set { _values[name] = value; }
		}
	}
}
