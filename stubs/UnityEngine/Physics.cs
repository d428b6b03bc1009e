// Stand-in for the engine's physics: colliders, rays and trigger messages from world bounds; joints keep what the code sets; a non-kinematic rigidbody moves plainly in the fixed step from the forces the code adds and from its grounded wheel colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The Rigidbody on this object or its nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}

		/// <summary>The world box round the collider's local box.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = localBounds();
				Vector3 lo = local.min, hi = local.max;
				Bounds b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++) b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
				return b;
			}
		}

		internal virtual Bounds localBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

		internal bool live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Bounds localBounds() { return new Bounds(center, size); }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override Bounds localBounds() { return sharedMesh != null ? sharedMesh.bounds : base.localBounds(); }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		/// <summary>Layer names by number: the engine's Default and Ignore Raycast (2), then the game's layers from 8.</summary>
		static readonly string[] names = { "Default", null, "Ignore Raycast", null, null, null, null, null, "Vehicle", "VehicleTrigger", "VehicleAndComponentTrigger", "CargoTrigger", "StaticSceneObjects", "DiggingTerrain", "FillTrigger", "Cargo", "Hook" };

		public int value;

		public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

		/// <summary>The project's layer collision matrix: layers that never touch, set by the scene builder.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
			else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
		}

		/// <summary>The live colliders of active objects.</summary>
		internal static List<Collider> colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in StandIn.activeObjects())
				foreach (Component c in go.components) if (c is Collider col && col.enabled) all.Add(col);
			return all;
		}

		/// <summary>Every collider in the mask whose world box the ray enters within the distance (not those it starts inside), nearest first.</summary>
		internal static List<RaycastHit> cast(Ray ray, float distance, int layerMask, System.Predicate<Collider> accept)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in colliders())
			{
				float d;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || accept != null && !accept(c)) continue;
				Bounds b = c.bounds;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > distance) continue;
				Vector3 p = ray.GetPoint(d);
				hits.Add(new RaycastHit { point = p, distance = d, collider = c, normal = faceNormal(b, p) });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static Vector3 faceNormal(Bounds b, Vector3 p)
		{
			Vector3 lo = p - b.min, hi = b.max - p;
			float[] gaps = { lo.x, hi.x, lo.y, hi.y, lo.z, hi.z };
			Vector3[] normals = { Vector3.left, Vector3.right, Vector3.down, Vector3.up, Vector3.back, Vector3.forward };
			int best = 0;
			for (int i = 1; i < 6; i++) if (gaps[i] < gaps[best]) best = i;
			return normals[best];
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = cast(new Ray(origin, direction), distance, layerMask, null);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			return cast(new Ray(origin, direction), Mathf.Infinity, DefaultRaycastLayers, null).ToArray();
		}

		/// <summary>One fixed step of trigger messages: Enter for new overlaps of a trigger's world box with another collider, Stay for lasting ones, Exit for ended ones; at least one side needs a Rigidbody.</summary>
		internal static void fixedStep()
		{
			foreach (GameObject go in StandIn.liveObjects())
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) if (c is Rigidbody body) body.move(Time.fixedDeltaTime);
			List<Collider> all = colliders();
			Dictionary<Collider, Rigidbody> bodies = new Dictionary<Collider, Rigidbody>();
			Dictionary<Collider, Bounds> boxes = new Dictionary<Collider, Bounds>();
			foreach (Collider c in all) { bodies[c] = c.attachedRigidbody; boxes[c] = c.bounds; }
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = 0; all[i].isTrigger && j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (j == i || b.isTrigger && j < i || bodies[a] == null && bodies[b] == null || bodies[a] == bodies[b] || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
					if (boxes[a].Intersects(boxes[b])) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			foreach ((Collider a, Collider b) pair in now) send(pair.a, pair.b, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach ((Collider a, Collider b) pair in touching) if (!now.Contains(pair) && bodies.ContainsKey(pair.a) && bodies.ContainsKey(pair.b)) send(pair.a, pair.b, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>Sends the message to the scripts on both objects (and on their rigidbodies' objects), disabled ones too.</summary>
		static void send(Collider a, Collider b, string message)
		{
			foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
			{
				if (!self.live || !other.live) continue;
				GameObject own = self.gameObject;
				Rigidbody body = self.attachedRigidbody;
				foreach (Component c in own.components.ToArray()) if (c is Behaviour) StandIn.call(c, message, other);
				if (body != null && body.gameObject != own) foreach (Component c in body.gameObject.components.ToArray()) if (c is Behaviour) StandIn.call(c, message, other);
			}
		}
	}

	public enum RigidbodyInterpolation { None, Interpolate }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public bool isKinematic, useConeFriction;
		public bool useGravity = true;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public RigidbodyInterpolation interpolation;

		/// <summary>A body at rest counts as asleep; waking changes nothing.</summary>
		public bool IsSleeping() { return velocity == Vector3.zero && angularVelocity == Vector3.zero; }
		public void WakeUp() { }

		/// <summary>Forces (and their turn about the up axis) gathered until the next fixed step moves the body.</summary>
		Vector3 force;
		float torque, steeredYaw;
		public void AddForce(Vector3 force) { this.force += force; }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { this.force += force; torque += Vector3.Cross(position - transform.TransformPoint(centerOfMass), force).y; }

		/// <summary>
		/// One fixed step: the added forces plus, for each wheel on the ground, its motor torque / radius along the
		/// steered wheel and its brake torque / radius against the motion; the ground takes the sideways motion, holds
		/// the body on it and turns the heading by the steered axles (bicycle model) and by the sides' drive difference.
		/// A body on wheels that none of them touches the ground falls, as does a loose body without wheels until it rests. Kinematic bodies stay where the code puts them.
		/// </summary>
		internal void move(float dt)
		{
			Vector3 f = force, centre = transform.TransformPoint(centerOfMass);
			float turn = torque, brake = 0f, inertia = 0f, lift = 0f;
			force = Vector3.zero;
			torque = 0f;
			if (isKinematic) return;
			WheelCollider[] wheels = System.Array.FindAll(GetComponentsInChildren<WheelCollider>(), w => w.attachedRigidbody == this);
			// Steer angle and lengthwise position summed for the axles ahead of and behind the centre.
			Vector2[] axles = { Vector2.zero, Vector2.zero };
			int[] counts = { 0, 0 };
			int grounded = 0;
			foreach (WheelCollider w in wheels)
			{
				Vector3 at = w.transform.position, ahead = Quaternion.AngleAxis(w.steerAngle, w.transform.up) * w.transform.forward;
				float along = Vector3.Dot(velocity, ahead), z = transform.InverseTransformPoint(at).z;
				w.rpm = along / (2f * Mathf.PI * w.radius) * 60f;
				int axle = z >= transform.InverseTransformPoint(centre).z ? 0 : 1;
				axles[axle] += new Vector2(w.steerAngle, z);
				counts[axle]++;
				inertia += mass * (at - centre).sqrMagnitude / wheels.Length;
				WheelHit hit;
				if (!w.GetGroundHit(out hit)) continue;
				grounded++;
				lift += w.radius - Vector3.Distance(at, hit.point);
				Vector3 drive = ahead * (w.motorTorque / w.radius);
				f += drive;
				turn -= transform.InverseTransformPoint(at).x * Vector3.Dot(drive, transform.forward);
				brake += w.brakeTorque / w.radius;
			}
			velocity += f / mass * dt;
			if (grounded == 0)
			{
				if (useGravity && (wheels.Length > 0 || !held())) velocity += new Vector3(0f, -9.81f * dt, 0f);
				if (wheels.Length > 0 || velocity.y >= 0f || !land(-velocity.y * dt)) transform.position += velocity * dt;
				return;
			}
			float speed = Vector3.Dot(velocity, transform.forward);
			speed -= (speed < 0f ? -1f : 1f) * Mathf.Min(Mathf.Abs(speed), brake / mass * dt);
			velocity = transform.forward * speed;
			float steered = 0f;
			if (counts[0] > 0 && counts[1] > 0 && axles[0].y / counts[0] > axles[1].y / counts[1])
				steered = speed * (Mathf.Tan(axles[0].x / counts[0] * Mathf.Deg2Rad) - Mathf.Tan(axles[1].x / counts[1] * Mathf.Deg2Rad)) / (axles[0].y / counts[0] - axles[1].y / counts[1]);
			// The turn from the sides' drive difference fades within a fifth of a second as the ground holds it.
			float skid = (angularVelocity.y - steeredYaw + (inertia > 0f ? turn / inertia * dt : 0f)) * Mathf.Max(0f, 1f - 5f * dt);
			steeredYaw = steered;
			angularVelocity = new Vector3(0f, steered + skid, 0f);
			transform.rotation = Quaternion.AngleAxis(angularVelocity.y * Mathf.Rad2Deg * dt, Vector3.up) * transform.rotation;
			transform.position += velocity * dt + Vector3.up * (lift / grounded);
		}

		/// <summary>A body that a joint holds (a hook's load) does not fall.</summary>
		bool held() { return System.Array.Exists(Object.FindObjectsOfType(typeof(Joint)), j => ((Joint)j).connectedBody == this); }

		/// <summary>A body without wheels falling by this much comes to rest where the bottom of its solid colliders meets the top of the nearest solid collider under it.</summary>
		bool land(float fall)
		{
			Collider[] own = System.Array.FindAll(GetComponentsInChildren<Collider>(), c => c.attachedRigidbody == this && !c.isTrigger && c.live);
			if (own.Length == 0) return false;
			Bounds b = own[0].bounds;
			foreach (Collider c in own) { b.Encapsulate(c.bounds.min); b.Encapsulate(c.bounds.max); }
			List<RaycastHit> hits = Physics.cast(new Ray(b.center, Vector3.down), b.extents.y + fall, ~0, c => !c.isTrigger && c.attachedRigidbody != this);
			if (hits.Count == 0) return false;
			transform.position += Vector3.up * (b.extents.y - hits[0].distance);
			velocity = Vector3.zero;
			return true;
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass)); }
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public struct SoftJointLimit { public float limit; }

	public struct JointSpring { public float spring; }

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;
	}

	public class HingeJoint : Joint { }

	public class ConfigurableJoint : Joint
	{
		public Vector3 secondaryAxis = Vector3.up;
		public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free, angularZMotion = ConfigurableJointMotion.Free;
		public SoftJointLimit linearLimit, lowAngularXLimit, highAngularXLimit, angularYLimit;
		public Quaternion targetRotation = Quaternion.identity;
	}

	public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }

	public struct WheelHit
	{
		public Vector3 point, normal;
		public float force, forwardSlip, sidewaysSlip;
		public Collider collider;
	}

	/// <summary>A wheel keeps its settings; its ground contact comes from a ray down from its centre against other solid colliders; the body's fixed step sets its rpm.</summary>
	public class WheelCollider : Collider
	{
		public float radius = 0.5f, suspensionDistance = 0.1f;
		public float motorTorque, brakeTorque, steerAngle, rpm;
		public JointSpring suspensionSpring = new JointSpring { spring = 1f };
		public WheelFrictionCurve forwardFriction, sidewaysFriction;

		internal override Bounds localBounds() { return new Bounds(Vector3.zero, Vector3.one * (radius * 2f)); }

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if (!live) return false;
			float reach = (suspensionDistance + radius) * transform.lossyScale.y;
			Rigidbody body = attachedRigidbody;
			List<RaycastHit> hits = Physics.cast(new Ray(transform.position, -transform.up), reach, ~0,
				c => c != this && !c.isTrigger && (body == null || c.attachedRigidbody != body));
			if (hits.Count == 0) return false;
			hit = new WheelHit { point = hits[0].point, normal = hits[0].normal, collider = hits[0].collider, force = suspensionSpring.spring * (reach - hits[0].distance) };
			return true;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
	}
}
