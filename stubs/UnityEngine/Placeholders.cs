// Stand-in for what Unity's serializer does with a component's serialized fields: blank placeholders for unset references, defaults for strings/arrays/lists, copying on Instantiate, filling a ScriptableObject from JSON.
#pragma warning disable SYSLIB0050 // Type.IsSerializable / FieldInfo.IsNotSerialized: the [Serializable] / [NonSerialized] marks Unity reads
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	// Rules (for a component being added; the scene or prefab that would have set its fields is missing):
	// - each serialized field (public or [SerializeField], not static, readonly or [NonSerialized]) left null gets:
	//   - string: "", array: empty array (of a ScriptableObject type T with assets/T.json: that one asset), List<T>: empty list, a [Serializable] class of the game: a new instance (filled the same way);
	//   - a Component type: a child GameObject named after the field, holding a component of that type (Transform: the child's own);
	//   - GameObject: a child GameObject named after the field, active as a screen's child widget is in its prefab, marked as a
	//     placeholder (instantiating it gives an active clone), inside an active one of the same name (the part of the prefab
	//     holding it, its transform.parent); each empty entry of a GameObject array sized in code gets one, inactive (field name
	//     + index), of a component array a child of that name holding the component, inactive, inside an active part of the field's name, of a Transform array that
	//     child's own transform, active; in an array of a [Serializable] class of the game, each row's GameObject field gets
	//     one, inactive, and each component field a child holding the component (field.rowfield + index);
	//   - a ScriptableObject type T: assets/T.json read into a T when the file is there (one instance per type), else an empty T;
	// - GetComponent<T>/GetComponentInChildren<T>/GetComponentsInChildren<T> on a placeholder (or a clone of one) that lacks T
	//   adds T (GetComponentInChildren not when its tree holds T under an inactive child: null, as in Unity);
	//   Transform.Find/FindChild on one that lacks the named child adds it (a placeholder too, active), but for a
	//   clone's name ("...(Clone)": made at run time, not held by the prefab).
	// - what the missing prefab set in a component of type T is read from assets/Prefabs/T.json when the file is there (a number
	//   for an array of engine objects sizes it, its entries then filled as above; a list of true/false for an array of components sizes it
	//   and tells which entries are active; true/false for a GameObject: its placeholder, active or not,
	//   an object {"<component type>": {values}} for a GameObject: its placeholder, active, holding those components with those values;
	//   an object for a component: its placeholder, with those values; null for an engine object: none, the code sets it);
	// - a Component type that keeps a static instance of itself (a singleton) gets the live one when the scene has it; on a
	//   placeholder (a prefab's stand-in), so does a type the scene holds on a real object (the screen a prefab's item refers to);
	// - NGUI's interaction scripts and tweens ([AddComponentMenu] under "NGUI/Interaction/" or "NGUI/Tween/") get no engine-object
	//   placeholders: each falls back itself where a reference is unset (its own object, its own sprite, or none);
	// - other engine objects (materials, textures, clips ...) stay null. A type already being filled higher up is not filled
	//   again (no loops): the field takes that component above it; placeholders go at most 4 levels deep and 400 objects per added component.
	internal static class Placeholders
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		[ThreadStatic] static List<Type> s_Filling;
		[ThreadStatic] static int s_Budget;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		static readonly Dictionary<Type, FieldInfo[]> s_Copied = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] SerializedFields(Type type) { return Fields(type, false, s_Fields); }

		// Instantiate also copies auto-properties' backing fields, so stand-in components keep their state in a clone.
		static FieldInfo[] CopiedFields(Type type) { return Fields(type, true, s_Copied); }

		static FieldInfo[] Fields(Type type, bool backing, Dictionary<Type, FieldInfo[]> cache)
		{
			FieldInfo[] r;
			if (cache.TryGetValue(type, out r)) return r;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Inst))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || backing && f.Name.EndsWith(">k__BackingField")) l.Add(f);
				}
			r = l.ToArray();
			cache[type] = r;
			return r;
		}

		static bool IsGameSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& !t.IsArray && !t.IsGenericType && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System.")
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// strings, arrays, lists and nested serializable classes
		internal static void FillPlain(object o, int depth)
		{
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(o, "");
				else if (ft.IsArray && ft.GetArrayRank() == 1)
				{
					// an array of a ScriptableObject type whose asset is there holds that asset
					Type et = ft.GetElementType();
					bool asset = typeof(ScriptableObject).IsAssignableFrom(et) && !et.IsAbstract && Resources.FindFile(et.Name) != null;
					Array a = Array.CreateInstance(et, asset ? 1 : 0);
					if (asset) a.SetValue(Resources.ScriptableFor(et), 0);
					f.SetValue(o, a);
				}
				else if (IsList(ft)) f.SetValue(o, Activator.CreateInstance(ft));
				else if (depth < 4 && IsGameSerializable(ft))
				{
					object v = Activator.CreateInstance(ft, true);
					FillPlain(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		internal static void Fill(Component c)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			if (s_Filling == null) s_Filling = new List<Type>();
			if (s_Filling.Count == 0) s_Budget = 400;
			s_Filling.Add(c.GetType());
			try
			{
				string prefab = Resources.FindFile("Prefabs/" + c.GetType().Name);
				Dictionary<string, Newtonsoft.Json.Linq.JArray> shown = new Dictionary<string, Newtonsoft.Json.Linq.JArray>();
				HashSet<string> unset = prefab != null ? SetPrefabValues(c, System.IO.File.ReadAllText(prefab), shown) : null;
				FillPlain(c, 0);
				if (s_Filling.Count > 4 || IsNguiInteraction(c.GetType())) return;
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					Type ft = f.FieldType;
					// an array of GameObjects sized in code: the prefab set each of its entries
					if (ft == typeof(GameObject[]) && f.GetValue(c) is GameObject[] items)
						for (int i = 0; i < items.Length && s_Budget > 0; i++)
							if (ReferenceEquals(items[i], null)) { items[i] = NewChild(c, f.Name + i); items[i].m_ActiveSelf = false; }
					// so did it for an array of components sized in code (the game shows the entries it uses), in a part of its own
					if (ft.IsArray && typeof(Component).IsAssignableFrom(ft.GetElementType()) && Engine.CanAdd(ft.GetElementType()) && f.GetValue(c) is Array parts)
					{
						Transform holder = null;
						for (int i = 0; i < parts.Length && s_Budget > 0; i++)
							if (ReferenceEquals(parts.GetValue(i), null))
							{
								if (holder == null) holder = NewChild(c, f.Name).transform;
								GameObject go = NewChild((Component)holder, f.Name + i);
								go.m_ActiveSelf = shown.TryGetValue(f.Name, out Newtonsoft.Json.Linq.JArray active) && (bool)active[i];
								parts.SetValue(go.AddComponent(ft.GetElementType()), i);
							}
					}
					// an array of places (Transforms) sized in code: a child each, active (the code puts things under them)
					if (ft == typeof(Transform[]) && f.GetValue(c) is Transform[] places)
						for (int i = 0; i < places.Length && s_Budget > 0; i++)
							if (ReferenceEquals(places[i], null)) places[i] = NewChild(c, f.Name + i).transform;
					if (ft.IsArray && IsGameSerializable(ft.GetElementType()) && f.GetValue(c) is Array rows)
						for (int i = 0; i < rows.Length; i++)
							foreach (FieldInfo rf in SerializedFields(ft.GetElementType()))
								if (rf.FieldType == typeof(GameObject) && rf.GetValue(rows.GetValue(i)) == null && s_Budget > 0)
								{ GameObject go = NewChild(c, f.Name + "." + rf.Name + i); go.m_ActiveSelf = false; rf.SetValue(rows.GetValue(i), go); }
								else if (typeof(Component).IsAssignableFrom(rf.FieldType) && Engine.CanAdd(rf.FieldType) && rf.GetValue(rows.GetValue(i)) == null && s_Budget > 0)
									rf.SetValue(rows.GetValue(i), NewChild(c, f.Name + "." + rf.Name + i).AddComponent(rf.FieldType));
					if (!typeof(Object).IsAssignableFrom(ft) || !ReferenceEquals(f.GetValue(c), null) || s_Budget <= 0 || unset != null && unset.Contains(f.Name)) continue;
					if (ft == typeof(GameObject))
					{
						GameObject go = NewChild(NewChild(c, f.Name).transform, f.Name);
						f.SetValue(c, go);
					}
					else if (ft == typeof(Transform))
						f.SetValue(c, NewChild(c, f.Name).transform);
					else if (typeof(Component).IsAssignableFrom(ft))
					{
						if (!Engine.CanAdd(ft)) continue;
						if (IsSingleton(ft)) { Object live = Object.FindObjectOfType(ft); if (live != null) { f.SetValue(c, live); continue; } }
						if (c.gameObject.m_Placeholder && SceneHeld(ft) != null) { f.SetValue(c, SceneHeld(ft)); continue; }
						if (s_Filling.Contains(ft))
						{
							// a prefab's part pointing back at the component above it that is being filled: that one
							for (Transform t = c.transform; t != null; t = t.m_Parent)
								if (t.gameObject.GetComponents(ft).Length > 0) { f.SetValue(c, t.gameObject.GetComponents(ft)[0]); break; }
							continue;
						}
						GameObject go = NewChild(c, f.Name);
						f.SetValue(c, go.AddComponent(ft));
					}
					else if (typeof(ScriptableObject).IsAssignableFrom(ft) && !ft.IsAbstract)
						f.SetValue(c, Resources.ScriptableFor(ft));
				}
			}
			finally { s_Filling.RemoveAt(s_Filling.Count - 1); }
		}

		// the component of that type on a real object (not a placeholder) of the scene, if any
		static Object SceneHeld(Type type)
		{
			foreach (Object o in Object.FindObjectsOfType(type)) if (!((Component)o).gameObject.m_Placeholder) return o;
			return null;
		}

		static bool IsNguiInteraction(Type type)
		{
			foreach (AddComponentMenu m in type.GetCustomAttributes(typeof(AddComponentMenu), true))
				if (m.m_Menu != null && (m.m_Menu.StartsWith("NGUI/Interaction/") || m.m_Menu.StartsWith("NGUI/Tween/"))) return true;
			return false;
		}

		static bool IsSingleton(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.FieldType == type && f.Name != "current") return true;   // NGUI's "current" is the widget sending an event, not a singleton
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (p.PropertyType == type) return true;
			}
			return false;
		}

		internal static GameObject NewChild(Component owner, string name)
		{
			s_Budget--;
			return NewChild(owner.transform, name);
		}

		internal static GameObject NewChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.gameObject.m_Prefab);
			go.m_Placeholder = true;
			go.m_ActiveSelf = true;
			go.transform.m_Parent = parent;
			parent.m_Children.Add(go.transform);
			return go;
		}

		// Instantiate: the clone gets the original's serialized fields; references into the copied tree point at the copies.
		internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in CopiedFields(from.GetType()))
			{
				object v = f.GetValue(from);
				Type ft = f.FieldType;
				if (v == null) { f.SetValue(to, null); continue; }
				if (v is Object) { Object m; f.SetValue(to, map.TryGetValue((Object)v, out m) ? m : v); }
				else if (v is Array && ((Array)v).Rank == 1)
				{
					Array a = (Array)((Array)v).Clone();
					for (int i = 0; i < a.Length; i++) { Object m; Object e = a.GetValue(i) as Object; if (e != null && map.TryGetValue(e, out m)) a.SetValue(m, i); }
					f.SetValue(to, a);
				}
				else if (v is IList && IsList(v.GetType()))
				{
					IList l = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in (IList)v) { Object m; l.Add(e is Object && map.TryGetValue((Object)e, out m) ? m : e); }
					f.SetValue(to, l);
				}
				else if (ft.IsValueType || v is string || IsGameSerializable(v.GetType())) f.SetValue(to, v);
			}
		}

		// JSON into a ScriptableObject: public and [SerializeField] fields, nested objects alike; engine-object references are skipped.
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> l = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Inst))
						if (!f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
							&& !(typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(ScriptableObject).IsAssignableFrom(f.FieldType)))
							l.Add(f);
				return l;
			}
			// as Unity's serializer, a game class read from JSON keeps no null string, array or list where the JSON has none
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (IsGameSerializable(objectType)) c.OnDeserializingCallbacks.Add((o, ctx) => FillPlain(o, 1));
				return c;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				JsonProperty p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings s_Json = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Error = (s, e) => { Debug.LogWarning("JSON: " + e.ErrorContext.Error.Message); e.ErrorContext.Handled = true; }
		};

		// assets/Prefabs/<Type>.json: the values the missing prefab set; a number for an array of engine objects is its size.
		// A list of true/false for one sizes it too and tells which entries are active (kept in shown).
		// A null for an engine-object field: the prefab left it unset (the code sets it); their names are returned.
		static HashSet<string> SetPrefabValues(Component c, string json, Dictionary<string, Newtonsoft.Json.Linq.JArray> shown)
		{
			Newtonsoft.Json.Linq.JObject values = Newtonsoft.Json.Linq.JObject.Parse(json);
			HashSet<string> unset = new HashSet<string>();
			foreach (FieldInfo f in SerializedFields(c.GetType()))
				if (typeof(Object).IsAssignableFrom(f.FieldType) && values[f.Name] != null && values[f.Name].Type == Newtonsoft.Json.Linq.JTokenType.Null)
				{
					unset.Add(f.Name);
					values.Remove(f.Name);
				}
				else if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()) && values[f.Name] != null)
				{
					Newtonsoft.Json.Linq.JArray active = values[f.Name] as Newtonsoft.Json.Linq.JArray;
					if (active != null) shown[f.Name] = active;
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), active != null ? active.Count : (int)values[f.Name]));
					values.Remove(f.Name);
				}
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && values[f.Name] is Newtonsoft.Json.Linq.JObject part && Engine.CanAdd(f.FieldType))
				{
					Component p = NewChild(c, f.Name).AddComponent(f.FieldType);
					Populate(p, part.ToString());
					f.SetValue(c, p);
					values.Remove(f.Name);
				}
				else if (f.FieldType == typeof(GameObject) && values[f.Name] != null)
				{
					GameObject go = NewChild(NewChild(c, f.Name).transform, f.Name);
					Newtonsoft.Json.Linq.JObject held = values[f.Name] as Newtonsoft.Json.Linq.JObject;
					go.m_ActiveSelf = held != null || (bool)values[f.Name];
					f.SetValue(c, go);
					if (held != null)
						foreach (KeyValuePair<string, Newtonsoft.Json.Linq.JToken> held1 in held)
							Populate(go.AddComponent(c.GetType().Assembly.GetType(held1.Key)), held1.Value.ToString());
					values.Remove(f.Name);
				}
			Populate(c, values.ToString());
			return unset;
		}

		internal static void Populate(object o, string json)
		{
			JsonConvert.PopulateObject(json, o, s_Json);
		}
	}
}
