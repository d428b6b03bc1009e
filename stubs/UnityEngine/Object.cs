// Stand-in for the engine's UnityEngine.Object: names, destruction at frame end, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Unlike Unity's instance IDs, which are unique, these identity hash codes can repeat
		/// between two live objects.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }

		public override int GetHashCode() { return GetInstanceID(); }

		/// <summary>Marks the object for destruction at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (!ReferenceEquals(obj, null)) StandIn.pendingDestroy.Add(obj); }

		public static void DestroyImmediate(Object obj) { StandIn.destroyNow(obj); }

		/// <summary>
		/// The whole root hierarchy is kept even for a child, unlike Unity, which only warns and
		/// keeps nothing when the target is not on a root object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in StandIn.activeObjects())
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return StandIn.clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return StandIn.clone(original, position, rotation); }
	}
}
