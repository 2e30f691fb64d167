// The scene table's field values: what the missing scene set in a root behaviour's inspector, as "Type(field=value; ...)".
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Host
{
	static class SceneFields
	{
		public static string TypeName(string entry)
		{
			int p = entry.IndexOf('(');
			return (p < 0 ? entry : entry.Substring(0, p)).Trim();
		}

		// value forms: "a|b|c" for a string array; N for an array of N children (Transform/GameObject, named field0..) or of N
		// default values (Vector3 ...); anything else is converted to the field's type.
		public static void Apply(Component c, string entry)
		{
			int p = entry.IndexOf('(');
			if (p < 0) return;
			foreach (string pair in entry.Substring(p + 1).TrimEnd(')', ' ').Split(';'))
			{
				int eq = pair.IndexOf('=');
				if (eq < 0) continue;
				string name = pair.Substring(0, eq).Trim(), value = pair.Substring(eq + 1).Trim();
				FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null) throw new ArgumentException(c.GetType().Name + " has no field " + name);
				Type ft = f.FieldType;
				if (ft == typeof(string[])) { f.SetValue(c, value.Split('|')); continue; }
				if (!ft.IsArray) { f.SetValue(c, Convert.ChangeType(value, ft, CultureInfo.InvariantCulture)); continue; }
				Type et = ft.GetElementType();
				int n = int.Parse(value, CultureInfo.InvariantCulture);
				Array a = Array.CreateInstance(et, n);
				for (int i = 0; i < n; i++)
				{
					if (et == typeof(Transform) || et == typeof(GameObject))
					{
						GameObject child = new GameObject(name + i);
						child.transform.parent = c.transform;
						a.SetValue(et == typeof(Transform) ? (object)child.transform : child, i);
					}
					else a.SetValue(Activator.CreateInstance(et), i);
				}
				f.SetValue(c, a);
			}
		}
	}
}
