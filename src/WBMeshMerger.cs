/*
 * Combines, once in Awake, all child meshes that share a material into one skinned mesh. Each
 * source object becomes a bone with weight 1 and an identity bind pose, so every part still
 * follows its own transform. Renderers are grouped by shared material. Each group's vertex data is
 * appended, with triangle indices offset, onto one new mesh. The source MeshRenderers are
 * disabled, and the first object's renderer is replaced by a SkinnedMeshRenderer that draws the
 * combined mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbMeshMerger : MonoBehaviour
{

	private Dictionary<Material, List<MeshFilter>> materialToMeshFilterDict = new Dictionary<Material, List<MeshFilter>>();
	
	private MeshFilter[] meshFilters;
	
	public Material material;

	public void Awake()
	{
		
		Renderer[] componentsInChildren = this.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in componentsInChildren)
		{
			MeshFilter component = renderer.GetComponent<MeshFilter>();
			// The first renderer seen with a material starts that material's list, and later ones
			// are appended in child order.
			if (!this.materialToMeshFilterDict.ContainsKey(renderer.sharedMaterial))
			{
				this.materialToMeshFilterDict.Add(renderer.sharedMaterial, new List<MeshFilter>()
				{
					component
				});
			}
			else
			{
				this.materialToMeshFilterDict[renderer.sharedMaterial].Add(component);
			}
		}
		
		if (base.GetComponent<MeshFilter>() != null)
		{
			// MeshFilter.mesh gives this object its own mesh instance, so setting its vertex
			// colors to white leaves the shared asset alone.
			Mesh mesh = base.GetComponent<MeshFilter>().mesh;
			
			
			
			Color[] colors = new Color[mesh.vertexCount];
			for (int i = 0; i < colors.Length; i++)
				colors[i] = Color.white;
			mesh.colors = colors;
		}
		
		foreach (KeyValuePair<Material, List<MeshFilter>> keyValuePair in this.materialToMeshFilterDict)
		{
			// Totals are counted first so that every array can be sized once.
			int vertexCount = 0;
			int triangleCount = 0;
			
			foreach (MeshFilter meshFilter in keyValuePair.Value)
			{
				vertexCount += meshFilter.mesh.vertices.Length;
				triangleCount += meshFilter.mesh.triangles.Length;
				
				if (this.material == null)
					this.material = meshFilter.gameObject.renderer.material;
			}
			
			Vector3[] vertices = new Vector3[vertexCount];
			Vector3[] normals = new Vector3[vertexCount];
			Vector4[] tangents = new Vector4[vertexCount];
			Color[] colors = new Color[vertexCount];
			Transform[] bones = new Transform[keyValuePair.Value.Count];
			Matrix4x4[] bindPoses = new Matrix4x4[keyValuePair.Value.Count];

			
			BoneWeight[] boneWeightArray = new BoneWeight[vertexCount];
			int[] triangles = new int[triangleCount];
			
			Vector2[] uvs = new Vector2[vertexCount];
			Vector2[] uvs2 = new Vector2[vertexCount];

			
			int vertexIndex = 0;
			int normalIndex = 0;
			int colorIndex = 0;
			int triangleIndex = 0;
			int uvIndex = 0;
			int uv2Index = 0;
			int boneIndex = 0;
			int tangentIndex = 0;

			
			Mesh mesh = new Mesh();
			foreach (MeshFilter meshFilter in keyValuePair.Value)
			{
				
				// Triangles are copied before this source's vertices are appended, so vertexIndex
				// is still the first index of this source. For example, with 24 vertices already
				// added, index 0 becomes 24.
				foreach (int triangle in meshFilter.mesh.triangles)
					triangles[triangleIndex++] = triangle + vertexIndex;
				
				// One bone per source, in list order, matches the boneIndex used in the weights
				// below.
				bones[boneIndex] = meshFilter.transform;
				bindPoses[boneIndex] = Matrix4x4.identity;
				
				foreach (Vector3 vector3 in meshFilter.mesh.vertices)
				{
					// Because the bind pose is identity, each vertex is skinned by its source
					// transform alone, so local coordinates are copied unchanged.
					boneWeightArray[vertexIndex].weight0 = 1f;
					boneWeightArray[vertexIndex].boneIndex0 = boneIndex;
					vertices[vertexIndex++] = vector3;
				}
				
				// Filling white where a source has no colors keeps the color array aligned with
				// the vertices.
				if (meshFilter.mesh.colors.Length > 0)
				{
					
					foreach (Color color in meshFilter.mesh.colors)
						colors[colorIndex++] = color;
				}
				else
				{
					
					for (int i = 0; i < meshFilter.mesh.vertices.Length; i++)
						colors[colorIndex++] = Color.white;
				}
				
				// Normals, tangents and UVs are copied only if present. A source that lacks them
				// leaves default values for its own vertices.
				foreach (Vector3 normal in meshFilter.mesh.normals)
					normals[normalIndex++] = normal;
				
				foreach (Vector4 tangent in meshFilter.mesh.tangents)
					tangents[tangentIndex++] = tangent;
				
				foreach (Vector2 uv in meshFilter.mesh.uv)
					uvs[uvIndex++] = uv;
				
				foreach (Vector2 uv2 in meshFilter.mesh.uv2)
					uvs2[uv2Index++] = uv2;

				// Moving the other indices to the vertex count makes the next source start at its
				// own first vertex, even if this source lacked some data.
				normalIndex = tangentIndex = uvIndex = uv2Index = vertexIndex;
				boneIndex++;
				
				MeshRenderer component = meshFilter.gameObject.GetComponent<MeshRenderer>();
				if (component)
					component.enabled = false;

			}
			
			mesh.name = keyValuePair.Value[0].gameObject.name;
			mesh.vertices = vertices;
			mesh.normals = normals;
			mesh.tangents = tangents;
			mesh.boneWeights = boneWeightArray;
			mesh.uv = uvs;
			mesh.uv2 = uvs2;
			mesh.colors = colors;
			mesh.triangles = triangles;
			mesh.bindposes = bindPoses;
			
			// Unity allows only one renderer per GameObject. DestroyImmediate removes the old one
			// at once so the SkinnedMeshRenderer can be added in the same call.
			MeshRenderer firstRenderer = keyValuePair.Value[0].gameObject.GetComponent<MeshRenderer>();
			if (firstRenderer != null)
				UnityEngine.Object.DestroyImmediate(firstRenderer);
			SkinnedMeshRenderer meshRenderer = keyValuePair.Value[0].gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
			
			meshRenderer.sharedMesh = mesh;
			meshRenderer.bones = bones;
			meshRenderer.material = keyValuePair.Key;
		}
	}
}
