// Stand-in for the engine's Transform: a position, rotation and scale relative to a parent, and the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a transform's local position, rotation and scale along with its parent and children.
	/// World values come from the parent chain and stay cached until changed() marks this transform
	/// and those below it stale. The same cache also tells whether the object and every object
	/// above it are active.
	/// </summary>
	public enum Space { World, Self }

	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform parentTransform;

		Vector3 localPositionValue = Vector3.zero, localScaleValue = Vector3.one;
		Quaternion localRotationValue = Quaternion.identity;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; changed(); } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; changed(); } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; changed(); } }

		/// <summary>What follows from the parents, kept until this transform or one above it changes: the world
		/// matrix (axes and origin), rotation and scale, and whether the object and all above it are active.</summary>
		bool stale = true;
		Vector3 axisX, axisY, axisZ, origin, worldScale;
		Quaternion worldRotation;
		bool activeChain;

		/// <summary>Marks this transform and those below it to be worked out again; below a stale one all are stale already.</summary>
		internal void changed()
		{
			if (stale) return;
			stale = true;
			foreach (Transform child in children) child.changed();
		}

		void refresh()
		{
			if (!stale) return;
			Vector3 x = localRotationValue * new Vector3(localScaleValue.x, 0f, 0f), y = localRotationValue * new Vector3(0f, localScaleValue.y, 0f), z = localRotationValue * new Vector3(0f, 0f, localScaleValue.z);
			GameObject go = gameObject;
			if (parentTransform == null)
			{
				axisX = x; axisY = y; axisZ = z; origin = localPositionValue;
				worldRotation = localRotationValue; worldScale = localScaleValue;
				activeChain = go.activeSelfFlag && !go.asset;
			}
			else
			{
				parentTransform.refresh();
				axisX = parentTransform.vector(x); axisY = parentTransform.vector(y); axisZ = parentTransform.vector(z);
				origin = parentTransform.vector(localPositionValue) + parentTransform.origin;
				worldRotation = parentTransform.worldRotation * localRotationValue;
				worldScale = Vector3.Scale(parentTransform.worldScale, localScaleValue);
				activeChain = go.activeSelfFlag && !go.asset && parentTransform.activeChain;
			}
			stale = false;
		}

		Vector3 vector(Vector3 v) { return axisX * v.x + axisY * v.y + axisZ * v.z; }

		internal bool active { get { refresh(); return activeChain; } }

		/// <summary>Reparenting keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (ReferenceEquals(value, parentTransform)) return;
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				bool wasActive = gameObject.activeInHierarchy;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				changed();
				StandIn.version++;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(div(s.x, ps.x), div(s.y, ps.y), div(s.z, ps.z));
				if (wasActive != gameObject.activeInHierarchy) StandIn.activationChanged(gameObject, !wasActive);
			}
		}

		static float div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException here, while Unity throws a
		/// UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Enumerates a copy of the children taken at the call, so children added or removed during
		/// the loop do not show. Unity's enumerator reads the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 position
		{
			get { refresh(); return origin; }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { refresh(); return worldRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { refresh(); return worldScale; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			refresh();
			return vector(p) + origin;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = (parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPosition;
			v = Quaternion.Inverse(localRotation) * v;
			return new Vector3(div(v.x, localScale.x), div(v.y, localScale.y), div(v.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		/// <summary>The old form that takes radians and a local axis.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle) { Rotate(axis, angle * Mathf.Rad2Deg, Space.Self); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
