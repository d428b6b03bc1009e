// Stand-in for the engine's GameObject: a named holder of components with an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal bool asset;
		Transform transformComponent;

		/// <summary>
		/// Any int is kept here, while Unity rejects layers outside 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag not defined in the project is
		/// set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transformComponent = new Transform();
			transformComponent.owner = this;
			components.Add(transformComponent);
			StandIn.objects.Add(this);
			StandIn.version++;
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && transformComponent.active; }
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		/// <summary>Activates or deactivates the object, sending OnEnable/OnDisable (and Awake on first activation) down the hierarchy.</summary>
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			transformComponent.changed();
			StandIn.version++;
			if (before != activeInHierarchy) StandIn.activationChanged(this, !before);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			StandIn.initSerialized(c);
			components.Add(c);
			if (activeInHierarchy) StandIn.wake(c);
			return c;
		}

		/// <summary>Adds a script by its class name.</summary>
		public Component AddComponent(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default(T); }

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			collect(this, l, includeInactive);
			return l.ToArray();
		}

		static void collect<T>(GameObject go, List<T> into, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T t) into.Add(t);
			foreach (Transform child in go.transform.children) collect(child.gameObject, into, includeInactive);
		}

		/// <summary>Calls every method of that name on this object's components.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray()) if (c is Behaviour) StandIn.call(c, methodName, value);
		}
	}
}
