// Stand-in of the Unity engine: the player loop, messages, scene building and Instantiate, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Engine
	{
		// Simulated seconds per frame.
		public const float FrameTime = 0.05f;

		// Raised at the end of every frame (the plugins' tween runner hooks here).
		public static event Action OnFrame;
		// Raised by Reset, for stand-ins that keep their own timers (tweens).
		public static event Action OnReset;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static List<Behaviour> built;
		static int silent;
		internal static string loadingScene;
		internal const string KeptScene = "DontDestroyOnLoad";

		class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time, Repeat;
		}

		// ---- the frame loop ----

		public static void Step()
		{
			// Each frame moves the clock by the same 0.05 seconds here, where Unity's frame time
			// varies with the real frame rate.
			Time.Advance(FrameTime);
			RunStarts();
			// FixedUpdate and the 2D physics step run exactly once per frame here, where Unity
			// runs them zero or more times per frame on their own fixed timestep.
			SendAll("FixedUpdate");
			Physics2D.Simulate();
			RunStarts();
			SendAll("Update");
			RunStarts();
			RunInvokes();
			RunCoroutines(false);
			SendAll("LateUpdate");
			RunCoroutines(true);
			OnFrame?.Invoke();
			foreach (KeyValuePair<Object, float> p in pendingDestroy.ToArray())
			{
				if (p.Value > Time.time) continue;
				pendingDestroy.Remove(p);
				DestroyNow(p.Key);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		// Start runs before a behaviour's first Update, also for behaviours made during this frame's Start phase.
		static void RunStarts()
		{
			for (bool again = true; again; )
			{
				again = false;
				foreach (Behaviour b in behaviours.ToArray())
				{
					if (b.destroyed || !b.enabledCalled || b.started || !(b is MonoBehaviour)) continue;
					b.started = again = true;
					if (Send(b, "Start") is IEnumerator routine) StartCoroutine((MonoBehaviour)b, routine, null);
				}
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Step();
		}

		// Runs frames until the condition holds (checked before each frame); false if maxFrames passed first.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		// Destroys every object without messages, drops timers and coroutines, and sets the clock back to 0.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			built = null;
			silent = 0;
			loadingScene = null;
			HasQuit = false;
			Time.Reset();
			Input.Reset();
			EventSystem.SetHits();
			Physics2D.Reset();
			OnReset?.Invoke();
		}

		// ---- scenes ----

		// While build runs no message is called; then unset serialized fields get what a scene gives them,
		// and Awake/OnEnable run on the active components in the order they were made.
		public static void BuildScene(Action build)
		{
			List<Behaviour> outer = built;
			built = new List<Behaviour>();
			List<Behaviour> made;
			try
			{
				build();
				for (int i = 0; i < built.Count; i++) FillFields(built[i], new Stack<Type>());
			}
			finally
			{
				made = built;
				built = outer;
			}
			if (built != null) { built.AddRange(made); return; }
			foreach (Behaviour b in made) Refresh(b);
			// older objects that the build activated or deactivated
			foreach (Behaviour b in behaviours.ToArray()) Refresh(b);
		}

		internal static void LoadScene(string name, Action loader, bool additive)
		{
			if (!additive)
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parentTransform == null && go.scene != KeptScene) DestroyNow(go);
			string outer = loadingScene;
			loadingScene = name;
			try { BuildScene(loader); }
			finally { loadingScene = outer; }
		}

		internal static void UnloadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentTransform == null && go.scene == name) DestroyNow(go);
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.scene = KeptScene;
		}

		// ---- objects and messages ----

		internal static IEnumerable<GameObject> Objects() { return objects.ToArray(); }

		internal static void Register(GameObject go)
		{
			go.scene = loadingScene;
			objects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!(c is Behaviour b)) return;
			behaviours.Add(b);
			if (built != null) built.Add(b);
			else if (silent == 0) Refresh(b);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (built == null && silent == 0) Refresh(b);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (built != null || silent > 0) return;
			List<Behaviour> list = new List<Behaviour>();
			CollectBehaviours(go, list);
			foreach (Behaviour b in list)
			{
				Refresh(b);
				if (!b.owner.activeInHierarchy) StopCoroutines(b, c => true);
			}
		}

		static void CollectBehaviours(GameObject go, List<Behaviour> list)
		{
			list.AddRange(go.components.OfType<Behaviour>());
			foreach (Transform child in go.transform.children.ToArray()) CollectBehaviours(child.gameObject, list);
		}

		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity.
		static void Refresh(Behaviour b)
		{
			if (b.destroyed) return;
			bool active = b.owner.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
				if (b.destroyed) return;
				active = b.owner.activeInHierarchy;
			}
			bool want = active && b.enabled;
			if (want && !b.enabledCalled)
			{
				b.enabledCalled = true;
				Send(b, "OnEnable");
			}
			else if (!want && b.enabledCalled)
			{
				b.enabledCalled = false;
				Send(b, "OnDisable");
			}
		}

		static void SendAll(string message)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.destroyed && b.enabledCalled && b.started) Send(b, message);
		}

		// Sends a message to every script on the object (the trigger messages).
		internal static void SendToObject(GameObject go, string message, params object[] args)
		{
			foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
				if (!b.destroyed) Send(b, message, args);
		}

		public static void SendApplicationPause(bool pause)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.destroyed && b.enabledCalled) Send(b, "OnApplicationPause", pause);
		}

		// Set by Quit: the host stops running frames.
		public static bool HasQuit { get; private set; }

		// Application.Quit: OnApplicationQuit on every active script.
		public static void Quit()
		{
			HasQuit = true;
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.destroyed && b.enabledCalled) Send(b, "OnApplicationQuit");
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			if (!methods.TryGetValue(type, out Dictionary<string, MethodInfo> cache)) methods[type] = cache = new Dictionary<string, MethodInfo>();
			if (cache.TryGetValue(name, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			return cache[name] = found;
		}

		// Calls a message by name if the script has it; an exception is logged and the frame goes on, as in Unity.
		static object Send(Behaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null) return null;
			try
			{
				return m.Invoke(b, args.Take(m.GetParameters().Length).ToArray());
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static object CallMethod(MonoBehaviour b, string name, object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) throw new MissingMethodException(b.GetType().Name, name);
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<Behaviour> list = new List<Behaviour>();
				CollectBehaviours(go, list);
				foreach (Behaviour b in list)
					if (b.enabledCalled && !b.destroyed) { b.enabledCalled = false; Send(b, "OnDisable"); }
				foreach (Behaviour b in list)
					if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
				go.transform.SetParentSilently(null);
				MarkDestroyed(go);
			}
			else if (obj is Behaviour b)
			{
				if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
				if (b.awoken) Send(b, "OnDestroy");
				b.owner.components.Remove(b);
				b.destroyed = true;
			}
			else if (obj is Component c)
			{
				// Destroying a Transform does nothing here and logs nothing, where Unity refuses
				// it with an error message.
				if (c is Transform) return;
				c.owner.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(e => e.Owner == owner && (method == null || e.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(e => e.Owner == owner && e.Method == method);
		}

		// Invokes go on while the object is inactive, as in Unity; they end with the object.
		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				while (invokes.Contains(e) && e.Time <= Time.time)
				{
					if (e.Owner.destroyed) { invokes.Remove(e); break; }
					if (e.Repeat > 0f) e.Time += e.Repeat;
					else invokes.Remove(e);
					Send(e.Owner, e.Method);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
			co.Stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(Behaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.Owner == owner && which(co)) { co.Done = true; coroutines.Remove(co); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.Done) continue;
				if (co.Owner.destroyed) { co.Done = true; coroutines.Remove(co); continue; }
				object w = co.Waiting;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds s) ready = Time.frameCount > co.Frame && Time.time >= co.YieldTime + s.seconds - 1e-4f;
				else if (w is Coroutine other) ready = other.Done;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = Time.frameCount > co.Frame;
				if (ready) Advance(co);
			}
		}

		// Runs the coroutine up to its next yield.
		static void Advance(Coroutine co)
		{
			while (co.Stack.Count > 0)
			{
				IEnumerator top = co.Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					co.Stack.Clear();
				}
				if (co.Done) return;
				if (!more)
				{
					if (co.Stack.Count > 0) co.Stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested) { co.Stack.Push(nested); continue; }
				co.Waiting = top.Current;
				co.Frame = Time.frameCount;
				co.YieldTime = Time.time;
				return;
			}
			co.Done = true;
			coroutines.Remove(co);
		}

		// ---- scene field filling ----

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Assembly == typeof(Engine).Assembly;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null && t.Namespace != "System";
		}

		// Game scripts (and the scene's camera, canvas, event system) are one per scene: a reference gets the scene's one.
		static bool SharedInScene(Type t)
		{
			return t.Assembly != typeof(Engine).Assembly || t == typeof(Camera) || t == typeof(Canvas) || t == typeof(EventSystem);
		}

		// Only the game's (and plugins') fields: the engine's own components keep their defaults.
		static void FillFields(object target, Stack<Type> path)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.DeclaringType.Assembly == typeof(Engine).Assembly || !ReferenceEquals(f.GetValue(target), null)) continue;
				object value = Placeholder(f.FieldType, f.Name, path);
				if (value != null) f.SetValue(target, value);
			}
		}

		static object Placeholder(Type t, string name, Stack<Type> path)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			// An unset serialized GameObject field gets a new inactive object named after the
			// field. The branches below likewise give new transforms, components or assets, so
			// only abstract types stay null here, unlike Unity, where an unassigned reference
			// stays null.
			if (t == typeof(GameObject))
			{
				GameObject go = new GameObject(name);
				go.SetActive(false);
				return go;
			}
			if (typeof(Transform).IsAssignableFrom(t)) return new GameObject(name).transform;
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				// A field of a game script type, or of the camera, canvas or event system, is
				// given the first such component already in the scene instead of staying null as
				// it would in Unity.
				if (SharedInScene(t))
					foreach (GameObject go in objects)
					{
						Component c = go.GetComponent(t);
						if (c != null) return c;
					}
				return new GameObject(name).AddComponent(t);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				Object asset = (Object)Activator.CreateInstance(t, true);
				asset.name = name;
				return asset;
			}
			if (IsSerializableClass(t) && !path.Contains(t))
			{
				object instance = Activator.CreateInstance(t);
				path.Push(t);
				FillFields(instance, path);
				path.Pop();
				return instance;
			}
			return null;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			silent++;
			try
			{
				copy = CopyTree(source, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
					if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
				copy.name = source.name + "(Clone)";
				copy.active = true;
				if (parent != null) copy.transform.SetParent(parent, worldSpace);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			}
			finally { silent--; }
			if (built == null && silent == 0 && copy.activeInHierarchy) ActivationChanged(copy, true);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = copy.AddComponentRaw(c.GetType());
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParentSilently(copy.transform);
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object v = f.GetValue(from);
				if (Copyable(v)) f.SetValue(to, CopyValue(v, map, depth));
			}
		}

		// What Unity serializes: values, strings, objects, arrays and lists of them, [Serializable] classes.
		static bool Copyable(object v)
		{
			if (v == null || v is string || v is Object || v.GetType().IsValueType || v is Array) return true;
			Type t = v.GetType();
			return (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(t);
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return copy;
			}
			if (v is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (v is UnityEvent e) return e.CopyFor(map);
			// Serializable class values nested past this depth come out null in the copy, while
			// Unity's own serialization allows nesting up to ten levels.
			if (depth > 7) return null;
			object instance = Activator.CreateInstance(v.GetType());
			CopyFields(v, instance, map, depth + 1);
			return instance;
		}
	}
}
