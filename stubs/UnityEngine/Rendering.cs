// Stand-in for the engine's rendering: meshes, materials, shaders, renderers, cameras, terrain, textures and editor drawing (plain: they hold their data; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct BoneWeight { public float weight0; public int boneIndex0; }

	/// <summary>Mesh arrays are copied in and out, as the engine does; bone weights and bind poses, which nothing reads, are not kept.</summary>
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
		Vector4[] tangentArray = new Vector4[0];
		Vector2[] uvArray = new Vector2[0], uv2Array = new Vector2[0];
		Color[] colorArray = new Color[0];
		int[] triangleArray = new int[0];

		static T[] copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return copy(vertexArray); } set { vertexArray = copy(value); } }
		public Vector3[] normals { get { return copy(normalArray); } set { normalArray = copy(value); } }
		public Vector4[] tangents { get { return copy(tangentArray); } set { tangentArray = copy(value); } }
		public Vector2[] uv { get { return copy(uvArray); } set { uvArray = copy(value); } }
		public Vector2[] uv2 { get { return copy(uv2Array); } set { uv2Array = copy(value); } }
		public Color[] colors { get { return copy(colorArray); } set { colorArray = copy(value); } }
		public int[] triangles { get { return copy(triangleArray); } set { triangleArray = copy(value); } }
		public BoneWeight[] boneWeights { set { } }
		public Matrix4x4[] bindposes { set { } }
		public int vertexCount { get { return vertexArray.Length; } }

		/// <summary>The box round the vertices.</summary>
		public Bounds bounds
		{
			get
			{
				if (vertexArray.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertexArray[0], Vector3.zero);
				foreach (Vector3 v in vertexArray) b.Encapsulate(v);
				return b;
			}
		}

		public void Clear()
		{
			vertexArray = new Vector3[0]; normalArray = new Vector3[0]; tangentArray = new Vector4[0]; uvArray = new Vector2[0]; uv2Array = new Vector2[0];
			colorArray = new Color[0]; triangleArray = new int[0];
		}

		public void RecalculateBounds() { }

		/// <summary>Each vertex normal is the normalised sum of its triangles' face normals.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertexArray.Length];
			for (int i = 0; i + 2 < triangleArray.Length; i += 3)
			{
				int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
				Vector3 face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normalArray = n;
		}

		internal Mesh duplicate()
		{
			Mesh m = (Mesh)MemberwiseClone();
			m.destroyed = false;
			return m;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh instance;

		/// <summary>The filter's own mesh: a copy of the shared one made at first use (a new one when there is none).</summary>
		public Mesh mesh
		{
			get { if (sharedMesh == null || !ReferenceEquals(sharedMesh, instance)) sharedMesh = instance = sharedMesh != null ? sharedMesh.duplicate() : new Mesh(); return sharedMesh; }
			set { sharedMesh = instance = value; }
		}
	}

	public class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;

		public int maximumLOD = int.MaxValue;

		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name; shader = source.shader; color = source.color; mainTextureScale = source.mainTextureScale;
			offsets = new Dictionary<string, Vector2>(source.offsets); vectors = new Dictionary<string, Vector4>(source.vectors);
		}

		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		Material instance;

		/// <summary>The renderer's own material: a copy of the shared one made at first use.</summary>
		public Material material
		{
			get { if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, instance)) sharedMaterial = instance = new Material(sharedMaterial); return sharedMaterial; }
			set { sharedMaterial = instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { }
	}

	/// <summary>A perspective camera looking along its forward axis over the whole screen.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, farClipPlane = 1000f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) if (c.enabled && c.tag == "MainCamera") return c; return null; }
		}

		/// <summary>The camera rendering now: none, as nothing renders.</summary>
		public static Camera current { get { return null; } }

		float tanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = p.x / (p.z * tanHalf * aspect), y = p.y / (p.z * tanHalf);
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = position.x / Screen.width * 2f - 1f, y = position.y / Screen.height * 2f - 1f;
			Vector3 d = transform.rotation * new Vector3(x * tanHalf * aspect, y * tanHalf, 1f);
			return new Ray(transform.position, d);
		}
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;

		/// <summary>The first enabled terrain in the scene.</summary>
		public static Terrain activeTerrain
		{
			get { foreach (Terrain t in Object.FindObjectsOfType(typeof(Terrain))) if (t.enabled) return t; return null; }
		}

		public Vector3 GetPosition() { return transform.position; }
	}

	public class TerrainData : Object { public Vector3 size; }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	/// <summary>Plays while the code has it play; children follow unless told not to.</summary>
	public class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying { get { return playing; } }

		void set(bool withChildren, bool value)
		{
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = value;
			else playing = value;
		}

		public void Play() { set(true, true); }
		public void Stop() { set(true, false); }
		public void Clear(bool withChildren = true) { }
		/// <summary>Runs the particles ahead and pauses the system.</summary>
		public void Simulate(float t, bool withChildren = true) { set(withChildren, false); }
	}

	public class Animation : Behaviour { }

	public class LODGroup : Component { }

	public class GUIStyle { }

	/// <summary>Editor drawing: nothing to draw.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>Nothing to batch.</summary>
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}
}
