// The engine stand-in's own entry (not the engine's API): the object registry, the frame loop, scene loading and machine settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class StandIn
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<GameObject> active = new List<GameObject>();
		static int activeVersion = -1;
		/// <summary>Counts the changes to which objects are active: one made, destroyed, switched on or off, or moved to another parent.</summary>
		internal static int version;
		static string pendingLevel;
		public static bool quitRequested;
		static AsyncOperation pendingOperation;

		/// <summary>Machine settings: the platform, the data folder (Assets/), the persistent-data folder; the system language is the machine's (machineLanguage).</summary>
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static string dataPath = findAssets();
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wbgame");

		/// <summary>The iOS player's data folder, laid out in the temporary folder: its Raw folder holds the StreamingAssets (a link to the data folder's).</summary>
		internal static string iPhoneData()
		{
			string data = Path.Combine(Path.GetTempPath(), "wbgame-iphone" + Path.GetFullPath(dataPath).TrimEnd('/').Replace('/', '-')), raw = Path.Combine(data, "Raw");
			if (!Directory.Exists(raw))
			{
				Directory.CreateDirectory(data);
				Directory.CreateSymbolicLink(raw, Path.GetFullPath(Path.Combine(dataPath, "StreamingAssets")));
			}
			return data;
		}

		static string findAssets()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets");
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		/// <summary>The machine's language, from its current culture (on Linux from LANG): the engine's name for the culture's language, English for one it has no name for here.</summary>
		internal static SystemLanguage machineLanguage()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			while (!culture.Parent.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
			SystemLanguage language;
			return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.English;
		}

		/// <summary>Registers the builder that makes a scene's objects when the game loads it by name.</summary>
		public static void registerScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Loads a scene at once: destroys what is not kept and runs its builder.</summary>
		public static void loadScene(string name)
		{
			foreach (GameObject go in liveObjects()) if (go.transform.parent == null && !go.keepOnLoad) destroyNow(go);
			Time.levelLoadTime = Time.total;
			Action builder;
			if (!scenes.TryGetValue(name, out builder)) throw new InvalidOperationException("No scene builder for " + name);
			builder();
		}

		internal static void requestLevel(string name, AsyncOperation op) { pendingLevel = name; pendingOperation = op; }

		/// <summary>Makes a prefab: a GameObject that is never active or updated itself, for Instantiate to clone.</summary>
		public static GameObject prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.asset = true;
			objects.Remove(go);
			version++;
			return go;
		}

		static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

		/// <summary>Makes the prefab that Resources.Load gives for the path (a scene builder stands in for the prefab file).</summary>
		public static GameObject assetPrefab(string path)
		{
			GameObject go = prefab(Path.GetFileName(path));
			assets[path] = go;
			return go;
		}

		internal static GameObject builtAsset(string path) { GameObject go; return assets.TryGetValue(path, out go) ? go : null; }

		/// <summary>Forgets every object, registration and pending work, as at a fresh start of the player.</summary>
		public static void reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); version++; pendingDestroy.Clear(); awoken.Clear(); started.Clear();
			pendingLevel = null; pendingOperation = null;
			Time.reset(); Input.reset(); PlayerPrefs.reload();
		}

		internal static List<GameObject> liveObjects() { return objects.FindAll(o => !o.destroyed); }

		/// <summary>The active objects, worked out again only after a change to which are active; the list is never changed, a change makes a new one.</summary>
		internal static List<GameObject> activeObjects()
		{
			if (activeVersion != version) { active = objects.FindAll(o => o.activeInHierarchy); activeVersion = version; }
			return active;
		}

		static IEnumerable<Behaviour> behaviours()
		{
			foreach (GameObject go in activeObjects())
			{
				foreach (Component c in go.components)
					if (c is Behaviour b && b.enabled && !b.destroyed && awoken.Contains(b)) yield return b;
			}
		}

		/// <summary>Runs one frame of dt seconds: Start, FixedUpdate with triggers, Update, coroutines, OnGUI, LateUpdate, OnPreCull on cameras, then destruction and level loading.</summary>
		public static void step(float dt)
		{
			Time.advance(dt);
			foreach (Behaviour b in new List<Behaviour>(behaviours()))
				if (started.Add(b)) { object r = call(b, "Start", null); if (r is IEnumerator e && b is MonoBehaviour m) m.StartCoroutine(e); }
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.total)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				each("FixedUpdate");
				Physics.fixedStep();
				Time.inFixedStep = false;
			}
			each("Update");
			foreach (Behaviour b in new List<Behaviour>(behaviours()))
				if (b is MonoBehaviour m) foreach (IEnumerator r in m.routines.ToArray()) if (m.routines.Contains(r) && !advance(r)) m.routines.Remove(r);
			each("OnGUI");
			Event.current = new Event();
			each("LateUpdate");
			// Each enabled camera's behaviours hear OnPreCull before it would draw.
			foreach (Behaviour b in new List<Behaviour>(behaviours()))
				if (b.enabled && !b.destroyed && b.GetComponent<Camera>() is Camera cam && cam.enabled) call(b, "OnPreCull", null);
			endFrame();
		}

		static void each(string method) { foreach (Behaviour b in new List<Behaviour>(behaviours())) if (b.enabled && !b.destroyed) call(b, method, null); }

		static void endFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				destroyNow(o);
			}
			Input.endFrame();
			if (pendingLevel != null)
			{
				string level = pendingLevel; AsyncOperation op = pendingOperation;
				pendingLevel = null; pendingOperation = null;
				loadScene(level);
				if (op != null) op.isDone = true;
			}
		}

		/// <summary>Sends every root object OnApplicationQuit, as the player does when it closes.</summary>
		public static void quit() { foreach (GameObject go in activeObjects()) go.SendMessage("OnApplicationQuit"); }

		/// <summary>Sends every active object OnApplicationFocus and OnApplicationPause, as the player does when the player leaves the game (true) or comes back (false).</summary>
		public static void pause(bool paused)
		{
			List<GameObject> active = activeObjects();
			foreach (GameObject go in active) go.SendMessage("OnApplicationFocus", !paused);
			foreach (GameObject go in active) go.SendMessage("OnApplicationPause", paused);
		}

		/// <summary>Runs a coroutine up to its next yield once what it waits for is over; false when it has ended.</summary>
		internal static bool advance(IEnumerator routine)
		{
			object wait = routine.Current;
			if (wait is WaitForSeconds w && Time.time < w.until) return true;
			if (wait is AsyncOperation op && !op.isDone) return true;
			return routine.MoveNext();
		}

		/// <summary>Runs Awake once and OnEnable when the component is enabled.</summary>
		internal static void wake(Component c)
		{
			if (awoken.Add(c)) call(c, "Awake", null);
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) call(c, "OnEnable", null);
		}

		internal static void activationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (nowActive) wake(c);
				else if (c is Behaviour b && b.enabled && awoken.Contains(c)) call(c, "OnDisable", null);
			}
			foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) activationChanged(child.gameObject, nowActive);
		}

		internal static void destroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) destroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) destroyComponent(c, active);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
				version++;
			}
			else if (obj is Transform t) destroyNow(t.gameObject);
			else if (obj is Component comp)
			{
				destroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void destroyComponent(Component c, bool active)
		{
			if (active && c is Behaviour b && b.enabled && awoken.Contains(c)) call(c, "OnDisable", null);
			if (awoken.Contains(c)) call(c, "OnDestroy", null);
			c.destroyed = true;
			awoken.Remove(c); started.Remove(c);
		}

		/// <summary>Calls a message method by name (any visibility, with or without its one argument); returns what it returns.</summary>
		internal static object call(Component c, string name, object arg)
		{
			Type type = c.GetType();
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m))
			{
				for (Type t = type; t != null && m == null && t != typeof(Component); t = t.BaseType)
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (candidate.Name == name && candidate.GetParameters().Length <= 1 && (m == null || candidate.GetParameters().Length == (arg == null ? 0 : 1))) m = candidate;
				methods[(type, name)] = m;
			}
			if (m == null) return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return null;
			}
		}

		/// <summary>Clones a GameObject (or a component's GameObject) with its children, copying the components' serialised fields and pointing references inside the clone at the clone's parts.</summary>
		internal static Object clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = cloneShape(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform)) copyFields(from, (Component)pair.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy) activationChanged(copy, true);
			return original is Component ? map[original] : copy;
		}

		static GameObject cloneShape(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.layer = source.layer; copy.tag = source.tag;
			map[source] = copy; map[source.transform] = copy.transform;
			Transform t = copy.transform;
			if (parent != null) { parent.children.Add(t); t.parentTransform = parent; }
			t.localPosition = source.transform.localPosition; t.localRotation = source.transform.localRotation; t.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) cloneShape(child.gameObject, t, map);
			return copy;
		}

		static void copyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!serialized(f) || t.Assembly == typeof(StandIn).Assembly && t.Namespace == "UnityEngine" && f.IsAssembly) continue;
					f.SetValue(to, remap(f.GetValue(from), map));
				}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static bool serialized(FieldInfo f) { return f.IsPublic ? !f.IsNotSerialized && !f.IsInitOnly : f.IsDefined(typeof(SerializeField), true); }

		/// <summary>Fills empty serialised fields as the engine's serialiser does: "" for strings, empty arrays and lists, new serialisable objects.</summary>
		internal static void initSerialized(object target, int depth = 0)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				if (t.Namespace == "UnityEngine") continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!serialized(f) || f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(target, string.Empty);
					else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (depth < 5 && ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object value = Activator.CreateInstance(ft);
						initSerialized(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}

		static object remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) { Object n; return map.TryGetValue(o, out n) ? n : o; }
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(remap(item, map));
				return copy;
			}
			Type vt = value == null ? null : value.GetType();
			if (vt != null && vt.IsClass && vt.IsSerializable && vt != typeof(string) && !(value is Delegate) && vt.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(vt);
				copyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
