// Stand-in of the Unity engine (UnityEngine): the host side - scene building, prefabs, levels and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { public string method; public float at, repeat; public bool done; }

		private static List<GameObject> objects = new List<GameObject>();
		private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		private static List<string> levels = new List<string>();
		private static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static int building;
		private static string levelToLoad;
		private static float fixedAccumulator;
		public static float frameTime = 1f / 60f;
		public static int errors;

		internal static IEnumerable<GameObject> SceneObjects
		{
			get { return objects.FindAll(o => !o.destroyed && !o.IsAsset); }
		}

		// Host side

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go, false);
			objects.Clear(); behaviours.Clear(); assets.Clear(); levels.Clear(); builders.Clear();
			destroyQueue.Clear(); pending.Clear(); building = 0; levelToLoad = null; fixedAccumulator = 0; errors = 0;
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Application.Reset();
			Screen.width = 1024; Screen.height = 768;
			AudioListener.volume = 1;
		}
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building == 0) FlushPending();
		}
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			prefab.asset = true;
			if (path != null) assets[path] = prefab;
		}
		public static GameObject Prefab(string path, Action<GameObject> build)
		{
			GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			go.asset = true;
			Build(() => build(go));
			RegisterPrefab(path, go);
			return go;
		}
		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }
		public static void RegisterLevel(string name, Action builder) { if (!levels.Contains(name)) levels.Add(name); builders[name] = builder; }
		public static void LoadLevel(string name)
		{
			levelToLoad = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.IsAsset && go.transform.parent == null && !go.keep) DestroyNow(go, true);
			objects.RemoveAll(o => o.destroyed);
			Application.loadedLevelName = name;
			Application.loadedLevel = levels.IndexOf(name);
			Action builder;
			if (builders.TryGetValue(name, out builder)) Build(builder);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Live(mb)) Call(mb, "OnLevelWasLoaded", Application.loadedLevel);
			ProcessDestroyQueue();
		}
		internal static bool CanLoad(string name) { return builders.ContainsKey(name); }
		internal static bool CanLoad(int index) { return index >= 0 && index < levels.Count; }
		internal static void RequestLevel(string name) { levelToLoad = name; }
		internal static Object LoadAsset(string path, Type type)
		{
			Object o;
			return assets.TryGetValue(path, out o) && (o == null || type.IsInstanceOfType(o)) ? o : null;
		}
		internal static bool IsRegistered(string path) { return assets.ContainsKey(path); }

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / frameTime - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (float t = 0; t < maxSeconds; t += frameTime)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		public static void Frame()
		{
			Input.BeginFrame();
			Time.BeginFrame(frameTime);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.FixedStep();
				Time.inFixedStep = true;
				foreach (MonoBehaviour mb in Snapshot()) if (mb.started) Call(mb, "FixedUpdate", null);
				// Coroutines waiting on WaitForFixedUpdate resume here, before Physics.Simulate;
				// Unity resumes them after its internal physics update for the step.
				ResumeCoroutines(y => y is WaitForFixedUpdate);
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts();
			foreach (MonoBehaviour mb in Snapshot()) if (mb.started) Call(mb, "Update", null);
			ResumeCoroutines(y => y == null || y is int || y is float || y is WaitForSeconds || y is Coroutine);
			RunInvokes();
			foreach (MonoBehaviour mb in Snapshot()) if (mb.started) Call(mb, "LateUpdate", null);
			// OnGUI is called once per frame here, on every live enabled behaviour; Unity calls
			// OnGUI several times per frame, once for each GUI event such as layout and repaint.
			foreach (MonoBehaviour mb in Snapshot()) Call(mb, "OnGUI", null);
			ResumeCoroutines(y => y is WaitForEndOfFrame);
			ProcessDestroyQueue();
			if (levelToLoad != null) LoadLevel(levelToLoad);
		}

		// Lifecycle

		internal static void Register(GameObject go) { objects.Add(go); }
		private static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.gameObject.activeInHierarchy; }
		private static List<MonoBehaviour> Snapshot()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>(behaviours.Count);
			foreach (MonoBehaviour mb in behaviours) if (mb.m_Enabled && mb.awoken && Live(mb)) list.Add(mb);
			return list;
		}
		private static void RunStarts()
		{
			foreach (MonoBehaviour mb in Snapshot())
			{
				if (mb.started || !mb.m_Enabled || !Live(mb)) continue;
				mb.started = true;
				Call(mb, "Start", null);
			}
		}
		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			if (c.gameObject.activeInHierarchy) Wake(mb);
		}
		private static void Wake(MonoBehaviour mb)
		{
			if (building > 0) { if (!pending.Contains(mb)) pending.Add(mb); return; }
			if (mb.awoken || !Live(mb)) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
			if (mb.m_Enabled && Live(mb)) Call(mb, "OnEnable", null);
		}
		private static void FlushPending()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>(pending);
			pending.Clear();
			foreach (MonoBehaviour mb in list) Wake(mb);
		}
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (nowActive)
				{
					if (!mb.awoken) Wake(mb);
					else if (mb.m_Enabled) Call(mb, "OnEnable", null);
				}
				else
				{
					if (mb.awoken && mb.m_Enabled) Call(mb, "OnDisable", null);
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.m_Active) ActiveChanged(t.gameObject, nowActive);
		}
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken || !Live(mb)) return;
			Call(mb, mb.m_Enabled ? "OnEnable" : "OnDisable", null);
		}

		// Destruction

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		private static void ProcessDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> e in destroyQueue.ToArray())
			{
				if (e.Value > Time.time) continue;
				destroyQueue.Remove(e);
				if (e.Key) DestroyNow(e.Key);
			}
			objects.RemoveAll(o => o.destroyed);
		}
		internal static void DestroyNow(Object obj) { DestroyNow(obj, true); }
		private static void DestroyNow(Object obj, bool messages)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject, messages);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c, messages);
				go.destroyed = true;
				if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) DestroyNow(comp.gameObject, messages);
				else
				{
					DestroyComponent(comp, messages);
					comp.gameObject.components.Remove(comp);
				}
				return;
			}
			obj.destroyed = true;
		}
		private static void DestroyComponent(Component c, bool messages)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed)
			{
				if (messages && mb.awoken)
				{
					if (mb.m_Enabled && Live(mb)) Call(mb, "OnDisable", null);
					Call(mb, "OnDestroy", null);
				}
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// Messages

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length > m.GetParameters().Length))
						m = mi;
			methods[key] = m;
			return m;
		}
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				errors++;
				Console.Error.WriteLine(mb.GetType().Name + "." + name + ": " + e.InnerException);
			}
			return true;
		}

		// Coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			mb.coroutines.Add(co);
			Advance(co);
			co.startFrame = Time.frameCount;
			return co;
		}
		private static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex)
				{
					errors++;
					Console.Error.WriteLine(co.owner.GetType().Name + " coroutine: " + ex);
					co.done = true;
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waiting = y;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) co.until = Time.time + w.seconds;
				break;
			}
			if (co.done) co.owner.coroutines.Remove(co);
		}
		private static void ResumeCoroutines(Predicate<object> kind)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!Live(mb)) continue;
				foreach (Coroutine co in mb.coroutines.ToArray())
				{
					if (co.done || !kind(co.waiting)) continue;
					if (co.waiting is WaitForSeconds) { if (Time.time < co.until) continue; }
					else if (co.waiting is Coroutine) { if (!((Coroutine)co.waiting).done) continue; }
					else if (co.startFrame == Time.frameCount && !(co.waiting is WaitForEndOfFrame) && !(co.waiting is WaitForFixedUpdate)) continue;
					Advance(co);
				}
				mb.coroutines.RemoveAll(c => c.done);
			}
		}
		private static void RunInvokes()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				foreach (Invocation i in mb.invokes.ToArray())
				{
					if (i.done || i.at > Time.time || mb.destroyed) continue;
					if (i.repeat < 0) i.done = true;
					else i.at += Math.Max(i.repeat, 1e-4f);
					Call(mb, i.method, null);
				}
				mb.invokes.RemoveAll(i => i.done);
			}
		}

		// Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				Object copy = original.Copy();
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			else root.transform.position = src.transform.position;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			else root.transform.rotation = src.transform.rotation;
			root.transform.localScale = src.transform.localScale;
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				MonoBehaviour mb = p.Value as MonoBehaviour;
				if (mb == null) continue;
				behaviours.Add(mb);
				if (mb.gameObject.activeInHierarchy) Wake(mb);
			}
			return original is Component ? map[original] : root;
		}
		private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_Active = src.m_Active;
			map[src] = dst;
			map[src.transform] = dst.transform;
			if (parent != null)
			{
				dst.transform.m_Parent = parent;
				parent.children.Add(dst.transform);
				dst.transform.localPosition = src.transform.localPosition;
				dst.transform.localRotation = src.transform.localRotation;
				dst.transform.localScale = src.transform.localScale;
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst;
				dst.components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform t in src.transform.children) CopyTree(t.gameObject, dst.transform, map, pairs);
			return dst;
		}
		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool script = from is MonoBehaviour;
			if (from is Behaviour) ((Behaviour)to).m_Enabled = ((Behaviour)from).m_Enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (script && !Serialized(f)) continue;
					object v = CopyValue(f.GetValue(from), map, script);
					if (v != Skip) f.SetValue(to, v);
				}
		}
		private static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}
		private static readonly object Skip = new object();
		private static object CopyValue(object v, Dictionary<Object, Object> map, bool script)
		{
			// A null reference is copied as null; Unity's serializer does not keep null for fields
			// of plain serializable classes and gives the clone a new instance instead.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array arr = v as Array;
			if (arr != null)
			{
				Array n = (Array)arr.Clone();
				for (int i = 0; i < n.Length; i++) { object e = CopyValue(arr.GetValue(i), map, script); n.SetValue(e == Skip ? null : e, i); }
				return n;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) { object c = CopyValue(e, map, script); n.Add(c == Skip ? null : c); }
				return n;
			}
			Type type = v.GetType();
			if (type.IsValueType) return v;
			// Any [Serializable] class, dictionaries included, is deep-copied field by field,
			// private fields too; Unity's serializer copies only the public or [SerializeField]
			// fields of such classes and does not serialize dictionaries.
			if (script && !type.IsSerializable) return Skip;
			object copy = RuntimeHelpers.GetUninitializedObject(type);
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object c = CopyValue(f.GetValue(v), map, script);
					if (c != Skip) f.SetValue(copy, c);
				}
			return copy;
		}
	}
}
