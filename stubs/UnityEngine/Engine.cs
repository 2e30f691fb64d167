// Stand-in for Unity's player loop: the scene's objects, lifecycle messages by reflection, coroutines, Invoke, Destroy, Instantiate, scene loading and the blank placeholders for unset serialized references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();     // scene objects, creation order
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static bool s_InEndOfFrame;

		class Invocation { public MonoBehaviour target; public string name; public float time, repeat; }

		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static void Reset()
		{
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_PendingDestroy.Clear();
			s_PendingScene = null; s_PendingOp = null; Resources.s_Cache.Clear(); s_Scriptables.Clear();
		}

		internal static void Register(GameObject go, bool prefab)
		{
			go.m_Prefab = prefab;
			Transform t = new Transform();
			t.m_GameObject = go;
			t.m_Name = go.m_Name;
			go.m_Transform = t;
			go.m_Components.Add(t);
			if (!prefab) s_Objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject g in s_Objects.ToArray()) if (!g.m_Destroyed) yield return g;
		}

		// ---------- types ----------
		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}

		internal static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t != typeof(Transform)
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !t.ContainsGenericParameters;
		}

		// ---------- components ----------
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go == null || go.m_Destroyed) return null;
			if (type == typeof(Transform)) return go.transform;
			if (!CanAdd(type)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && req != typeof(Transform) && go.GetComponents(req).Length == 0 && CanAdd(req)) AddComponent(go, req);
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.m_Prefab) s_Behaviours.Add(mb);
			try { Placeholders.Fill(c); } catch (Exception e) { Debug.LogException(e); }
			if (mb != null && !go.m_Prefab && go.activeInHierarchy) RefreshBehaviour(mb);
			return c;
		}

		// Delivers Awake / OnEnable / OnDisable so that each behaviour's state follows enabled && activeInHierarchy.
		internal static void RefreshBehaviour(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || mb.m_GameObject == null || mb.m_GameObject.m_Prefab) return;
			bool active = mb.m_GameObject.activeInHierarchy;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
				if (mb.m_Destroyed) return;
			}
			bool on = active && mb.m_Enabled && mb.m_Awoken;
			if (on == mb.m_OnEnableSent) return;
			mb.m_OnEnableSent = on;
			Call(mb, on ? "OnEnable" : "OnDisable");
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go.m_Prefab || go.m_Destroyed) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				RefreshBehaviour(mb);
				if (!active) StopCoroutines(mb, null, null);
			}
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) RefreshTree(t.m_GameObject);
		}

		internal static void SetParent(Transform t, Transform p)
		{
			if (t.m_Parent == p) return;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			t.m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(t);
				if (p.m_GameObject.m_Prefab != t.m_GameObject.m_Prefab) SetPrefab(t.m_GameObject, p.m_GameObject.m_Prefab);
			}
			RefreshTree(t.m_GameObject);
		}

		static void SetPrefab(GameObject go, bool prefab)
		{
			go.m_Prefab = prefab;
			if (prefab) s_Objects.Remove(go); else if (!s_Objects.Contains(go)) s_Objects.Add(go);
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour) { if (prefab) s_Behaviours.Remove((MonoBehaviour)c); else if (!s_Behaviours.Contains((MonoBehaviour)c)) s_Behaviours.Add((MonoBehaviour)c); }
			foreach (Transform ch in go.m_Transform.m_Children) SetPrefab(ch.m_GameObject, prefab);
		}

		internal static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		// ---------- messages ----------
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			var key = (type, name);
			MethodInfo[] ms;
			if (s_Methods.TryGetValue(key, out ms)) return ms;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Inst | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !l.Exists(x => x.GetParameters().Length == m.GetParameters().Length && (x.GetBaseDefinition() == m.GetBaseDefinition())))
						l.Add(m);
			ms = l.ToArray();
			s_Methods[key] = ms;
			return ms;
		}

		static MethodInfo Pick(Type type, string name, object value, bool hasArg)
		{
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (!hasArg && ps.Length == 0) return m;
				if (hasArg && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
			}
			// a one-argument send also reaches a parameterless method
			if (hasArg) foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			object r;
			try { r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			IEnumerator e2 = r as IEnumerator;
			if (e2 != null && !mb.m_Destroyed) StartCoroutine(mb, e2, null);
			return r;
		}

		internal static object CallMethod(MonoBehaviour mb, string name, object value, bool hasArg)
		{
			MethodInfo m = Pick(mb.GetType(), name, value, hasArg);
			if (m == null) { Debug.LogError("Method " + name + " not found on " + mb.GetType().Name); return null; }
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		static bool Call(MonoBehaviour mb, string name) { return Call(mb, name, null, false); }
		static bool Call(MonoBehaviour mb, string name, object value, bool hasArg)
		{
			MethodInfo m = Pick(mb.GetType(), name, value, hasArg);
			if (m == null) return false;
			Invoke(mb, m, value);
			return true;
		}

		internal static bool Deliver(GameObject go, string name, object value, bool hasArg)
		{
			bool found = false;
			if (go == null || go.m_Destroyed || !go.activeInHierarchy) return false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				found |= Call(mb, name, value, hasArg);
			}
			return found;
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			if (!Deliver(go, name, value, hasArg) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour)))
				if (!c.m_Destroyed) found |= Call((MonoBehaviour)c, name, value, hasArg);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		// Sends a message to every live behaviour of the scene (application messages).
		internal static void SendToAll(string name, object value, bool hasArg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, name, value, hasArg);
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.m_Done = true;
				return c;
			}
			Step(c);
			if (!c.m_Done) s_Coroutines.Add(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.m_Routine.MoveNext()) { Finish(c); return; }
			}
			catch (Exception e) { Finish(c); Debug.LogException(e); return; }
			object y = c.m_Routine.Current;
			c.m_Frame = Time.frameCount;
			c.m_Wait = y;
			if (y is WaitForSeconds) c.m_Until = Time.time + ((WaitForSeconds)y).m_Seconds;
			else if (y is WaitForEndOfFrame) c.m_Frame = s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
			else if (y is IEnumerator) c.m_Wait = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
			if (c.m_Wait is Coroutine && !((Coroutine)c.m_Wait).m_Done) ((Coroutine)c.m_Wait).m_Waiter = c;
		}

		// a coroutine waiting on this one goes on at once, as in Unity
		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			Coroutine w = c.m_Waiter;
			c.m_Waiter = null;
			if (w != null && !w.m_Done && w.m_Wait == (object)c && !w.m_Owner.m_Destroyed) Step(w);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= c.m_Frame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.m_Until && Time.frameCount > c.m_Frame;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			// Any other yield, null included, resumes on the next frame; with no physics step
			// here, a yielded WaitForFixedUpdate also resumes next frame rather than after Unity's
			// FixedUpdate.
			return Time.frameCount > c.m_Frame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			s_InEndOfFrame = endOfFrame;
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
			s_InEndOfFrame = false;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == (object)owner && (name == null || c.m_Name == name) && (routine == null || c.m_Routine == routine))
					c.m_Done = true;
		}

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			s_Invokes.Add(new Invocation { target = mb, name = name, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name) { s_Invokes.RemoveAll(i => i.target == (object)mb && (name == null || i.name == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return s_Invokes.Exists(i => i.target == (object)mb && i.name == name); }

		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (i.target.m_Destroyed) { s_Invokes.Remove(i); continue; }
				if (Time.time < i.time) continue;
				if (i.repeat > 0) i.time += i.repeat; else s_Invokes.Remove(i);
				MethodInfo m = Pick(i.target.GetType(), i.name, null, false);
				if (m != null) Invoke(i.target, m, null);
				else Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}

		// ---------- destroy ----------
		internal static void Destroy(Object o, float t)
		{
			if (o == null) return;
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			Component c = o as Component;
			if (c != null)
			{
				// Destroying a Transform removes its whole GameObject here; Unity refuses and logs
				// an error telling the caller to destroy the GameObject instead.
				if (c is Transform) { DestroyGameObject(c.gameObject); return; }
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			// Any other object, such as a ScriptableObject, is only marked destroyed and gets no
			// OnDisable or OnDestroy, both of which Unity sends it.
			o.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_OnEnableSent) { mb.m_OnEnableSent = false; Call(mb, "OnDisable"); }
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, null, null);
				CancelInvoke(mb, null);
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			bool wasActive = go.m_ActiveSelf;
			if (go.activeInHierarchy) { go.m_ActiveSelf = false; RefreshTree(go); }
			go.m_ActiveSelf = wasActive;
			DestroyTree(go);
			if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
			go.m_Transform.m_Parent = null;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) DestroyTree(t.m_GameObject);
			go.m_Transform.m_Destroyed = true;
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		static void RunDestroys(bool all)
		{
			if (s_PendingDestroy.Count == 0) return;
			var due = s_PendingDestroy.FindAll(p => all || p.Value <= Time.time);
			s_PendingDestroy.RemoveAll(p => all || p.Value <= Time.time);
			foreach (var p in due) DestroyNow(p.Key);
		}

		// ---------- find ----------
		internal static Object[] FindObjectsOfType(Type type, bool first)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in s_Objects.ToArray())
			{
				if (g.m_Destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				else foreach (Component c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c);
				if (first && l.Count > 0) break;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
				foreach (ScriptableObject so in s_Scriptables) if (!so.m_Destroyed && type.IsInstanceOfType(so)) l.Add(so);
			Array a = Array.CreateInstance(type.IsSubclassOf(typeof(Object)) || type == typeof(Object) ? type : typeof(Object), l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Object[])a;
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject g in s_Objects.ToArray())
					if (!g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Name == parts[0])
					{
						Transform t = parts.Length > 1 ? g.m_Transform.Find(parts[1]) : g.m_Transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject g in s_Objects.ToArray()) if (!g.m_Destroyed && g.m_Name == name && g.activeInHierarchy) return g;
			return null;
		}

		// ---------- instantiate ----------
		internal static Object Instantiate(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null) go = comp.gameObject;
			if (go == null)
			{
				Object o = original.CloneShallow();
				o.m_Name = original.m_Name + "(Clone)";
				if (o is ScriptableObject) s_Scriptables.Add((ScriptableObject)o);
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(go, map, pairs);
			clone.m_Name = go.m_Name + "(Clone)";
			if (go.m_Placeholder) clone.m_ActiveSelf = true;   // a prefab's root is active
			foreach (var p in pairs) Placeholders.CopyFields(p.Key, p.Value, map);
			if (parent != null) SetParent(clone.m_Transform, parent);
			SetPrefab(clone, clone.m_Transform.m_Parent != null && clone.m_Transform.m_Parent.m_GameObject.m_Prefab);
			RefreshTree(clone);
			return comp != null ? map[comp] : clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(src.m_Name, true);
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.m_Placeholder = src.m_Placeholder;
			g.layer = src.layer; g.tag = src.tag;
			map[src] = g;
			map[src.m_Transform] = g.m_Transform;
			g.m_Transform.localPosition = src.m_Transform.localPosition;
			g.m_Transform.localRotation = src.m_Transform.localRotation;
			g.m_Transform.localScale = src.m_Transform.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n;
				if (c is MonoBehaviour)
				{
					try { n = (Component)Activator.CreateInstance(c.GetType(), true); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); continue; }
					((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
					pairs.Add(new KeyValuePair<Component, Component>(c, n));
				}
				else
				{
					n = (Component)c.CloneShallow();
					if (n is Behaviour) ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
				}
				n.m_GameObject = g;
				g.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in src.m_Transform.m_Children)
			{
				if (t.m_Destroyed) continue;
				GameObject ch = CloneTree(t.m_GameObject, map, pairs);
				ch.m_Transform.m_Parent = g.m_Transform;
				g.m_Transform.m_Children.Add(ch.m_Transform);
			}
			return g;
		}

		// ---------- scriptable objects ----------
		internal static readonly List<ScriptableObject> s_Scriptables = new List<ScriptableObject>();

		internal static ScriptableObject CreateScriptable(Type type, string json)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
			ScriptableObject so;
			try { so = (ScriptableObject)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			Placeholders.FillPlain(so, 0);
			if (json != null) Placeholders.Populate(so, json);
			s_Scriptables.Add(so);
			CallPlain(so, "Awake");
			CallPlain(so, "OnEnable");
			return so;
		}

		static void CallPlain(object o, string name)
		{
			for (Type t = o.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, Inst | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try { m.Invoke(o, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				return;
			}
		}

		// ---------- scenes ----------
		static string s_PendingScene;
		static AsyncOperation s_PendingOp;
		static int s_PendingFrame;

		internal static AsyncOperation LoadLevel(string name, bool async)
		{
			AsyncOperation op = new AsyncOperation();
			s_PendingScene = name;
			s_PendingOp = op;
			s_PendingFrame = Time.frameCount + (async ? 1 : 0);
			return op;
		}

		internal static void RunSceneLoad()
		{
			if (s_PendingScene == null || Time.frameCount < s_PendingFrame) return;
			if (!s_PendingOp.allowSceneActivation) { s_PendingOp.m_Progress = 0.9f; return; }
			string name = s_PendingScene;
			AsyncOperation op = s_PendingOp;
			s_PendingScene = null; s_PendingOp = null;
			foreach (GameObject g in s_Objects.ToArray())
				if (!g.m_Destroyed && g.m_Transform.m_Parent == null && !g.m_DontDestroy) DestroyGameObject(g);
			// A name missing from SceneNames still loads, with index -1, after the old root
			// objects are gone; Unity logs an error for an unknown scene and keeps the current
			// one.
			int index = Array.IndexOf(EngineLoop.SceneNames ?? new string[0], name);
			Application.s_LoadedLevelName = name;
			Application.s_LoadedLevel = index;
			Time.s_LevelLoadTime = Time.time;
			// Scene contents come only from the SceneBuilder callback, so with none set the new
			// scene is empty; Unity builds it from the scene file.
			if (EngineLoop.SceneBuilder != null) EngineLoop.SceneBuilder(name);
			op.m_Progress = 1f;
			op.m_Done = true;
			SendToAll("OnLevelWasLoaded", index, true);
		}

		// ---------- the frame ----------
		internal static void Frame()
		{
			// Start, Update and LateUpdate are the only per-frame messages; Unity also sends
			// FixedUpdate, OnGUI and render callbacks, none of which arrive here.
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Started && !mb.m_Destroyed && mb.m_OnEnableSent)
				{
					mb.m_Started = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && !mb.m_Destroyed && mb.m_OnEnableSent) Call(mb, "Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && !mb.m_Destroyed && mb.m_OnEnableSent) Call(mb, "LateUpdate");
			RunCoroutines(true);
			RunDestroys(false);
			RunSceneLoad();
		}

		internal static void Quit()
		{
			// Only OnApplicationQuit goes out; Unity then tears down the scene with OnDisable and
			// OnDestroy, which behaviours here never receive on quit.
			SendToAll("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}
	}
}
