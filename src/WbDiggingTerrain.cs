/*
 * One mesh tile of a diggable terrain belonging to a WbDiggingTerrainParent. It caches the mesh's
 * vertices, normals, colors and per-vertex flags, and keeps a list of neighbor tiles. initialize
 * fills these arrays and registers the tile for saving. recalcNormals rebuilds normals and
 * averages them across vertices duplicated between tiles. When the parent enables saving, onStore
 * and onRestore keep vertex heights, progress flags and the parent's start target under keys built
 * from restorableObjectId, and setVerticesToLoadedPosition applies the loaded heights back.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode] 
public class WbDiggingTerrain : WbRestorableObject {

	public Mesh mesh;
	
	/// <summary>
	/// Cached mesh data, sized to the vertex count by initialize().
	/// </summary>
	[HideInInspector][SerializeField] public Vector3[] vertices;
	[HideInInspector][SerializeField] public Vector3[] normals;
	[HideInInspector][SerializeField] public Color[] colors;
	
	/// <summary>
	/// Per-vertex values; targets count as set only when there is one per vertex.
	/// </summary>
	[SerializeField] private float[] targetPosition;
	[SerializeField] public float[] currentPosition;
	
	[HideInInspector][SerializeField] public bool[] isVertexOnBorder;
	
	[SerializeField] public Color[] startColors;
	[SerializeField] public bool[] blockedVertices;
	
	[HideInInspector]
	public WbDiggingTerrainParent parent;
	public List<WbDiggingTerrain> neighbors = new List<WbDiggingTerrain>();
	
	/// <summary>
	/// Local vertex heights read by onRestore and applied by setVerticesToLoadedPosition.
	/// </summary>
	[HideInInspector]
	public float[] loadedPosition;
	
	[HideInInspector]
	public bool[] storedProgress;
	
	public Mesh defaultMesh;
	public int nbInChildren;
	
	public float[] getTargetPosition()
	{
		if(targetPosition != null)
		{
			return targetPosition;
		}
		return null;
		
	}
	
	public bool isTargetPositionSet()
	{
		if(targetPosition.Length == vertices.Length)
		{
			return true;
		}
		return false;
	}
	
	public void setTargetPosition(float[] pos)
	{
		targetPosition = pos;
	}
	
	public void setSpecificTargetPosition(int index, float value)
	{
		targetPosition[index] = value;
	}
	
	public float[] getCurrentPosition()
	{
		return currentPosition;
	}
	
	public void setCurrentPosition(float[] pos)
	{
		currentPosition  = pos;
	}
	
	public void setSpecificCurrentPosition(int index, float value)
	{
		currentPosition[index] = value;
	}
	
	public Vector3[] getNormals()
	{
		return GetComponent<MeshFilter>().mesh.normals;
	}
	
	public Vector3 toWorldPoint(Vector3 point)
	{
		return transform.TransformPoint(point);
	}
	
	public Vector3 toLocalPoint(Vector3 point)
	{
		return transform.InverseTransformPoint(point);
	}
	
	public void setMesh(Mesh mesh)
	{
		this.mesh = mesh;
		GetComponent<MeshFilter>().mesh = mesh;
	}
	
	public void setSharedMesh(Mesh mesh)
	{
		GetComponent<MeshFilter>().sharedMesh = null;
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
	
	public void setVertices(Vector3[] vertices)
	{
		mesh.vertices = vertices;	
	}
	
	/// <summary>
	/// Clearing sharedMesh first makes the collider rebuild from the mesh's current vertices, even
	/// when the same Mesh is assigned again.
	/// </summary>
	public void updateCollider()
	{
		MeshCollider collider = gameObject.GetComponent<MeshCollider>();
		
		if(collider != null)
		{
			collider.sharedMesh = null;
			collider.sharedMesh = mesh;
		}
	}
	
	public void setColliderMesh(Mesh _mesh)
	{
		MeshCollider collider = gameObject.GetComponent<MeshCollider>();
		
		if(collider != null)
		{
			collider.sharedMesh = null;
			collider.sharedMesh = _mesh;
		}
	}
	
	public void setNormals(Vector3[] normals)
	{
		GetComponent<MeshFilter>().mesh.normals = normals;
	}
	
	public void updateNormals()
	{
		GetComponent<MeshFilter>().mesh.normals = normals;
	}
	
	/// <summary>
	/// Caches the mesh arrays, sized to its vertex count, and registers the tile for storing and
	/// restoring.
	/// </summary>
	public void initialize()
	{
		neighbors.Clear();
			
		mesh = GetComponent<MeshFilter>().mesh;
		
		vertices = mesh.vertices;
		normals = mesh.normals;
		colors = new Color[vertices.Length];
		isVertexOnBorder = new bool[vertices.Length];
		
		// Gives the tile a unique id when it has none, since its saved data is keyed by it.
		if (restorableObjectId.Equals(string.Empty))
		{
			restorableObjectId = "diggingTerrain-" + System.Guid.NewGuid().ToString();
		}
			
		registerObject();
	}
	
	/// <summary>
	/// Recomputes bounds and normals, then sets every copy of each vertex shared across tiles to
	/// the average of that vertex's neighbor normals, so shared edges shade alike.
	/// </summary>
	public void recalcNormals()
	{
		GetComponent<MeshFilter>().mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh.RecalculateNormals();
		normals = GetComponent<MeshFilter>().mesh.normals;
		
		List<WbDiggingVertex> smoothedVertices = new List<WbDiggingVertex>();
		
		foreach(WbDiggingVertex parentVertex in parent.vertices)
		{
			// Only this tile's interior shared vertices; copies already written are in
			// smoothedVertices and are skipped.
			if(parentVertex.isOnBorder == false && parentVertex.correspondent.Count != 0 && !smoothedVertices.Contains(parentVertex) && parentVertex.diggingTerrain == this)
			{
				
				Vector3 normal = Vector3.zero;
				int count = 0;
				
				foreach(WbDiggingVertex neighbor in parentVertex.neighbors)
				{
					normal += neighbor.getNormal();
					count++;
				}
				
				normal /= count;
				
				foreach(WbDiggingVertex correspMesh in parentVertex.correspondent)
				{
					correspMesh.diggingTerrain.normals[correspMesh.indexInTerrain] = normal;
					
					smoothedVertices.Add(correspMesh);
				}
				
				if(parentVertex.isOnBorder)
				{
					normals[parentVertex.indexInTerrain] = Vector3.up;
				}
				else
				{
					normals[parentVertex.indexInTerrain] = normal;
				}
				
			}
			
		}
		
		//neighbor
		
		setNormals(normals);
		
		// Neighbor tiles may have had normals written above, so their arrays are pushed to their
		// meshes as well.
		foreach(WbDiggingTerrain neighbor in neighbors)
		{
			neighbor.setNormals(neighbor.normals);
		}
		
		smoothedVertices.Clear();
		
		
	}
	
	/// <summary>
	/// Reads heights, progress flags and the parent's start target only when parent.saveTerrain is
	/// set; the keys match those in onStore.
	/// </summary>
	public override void onRestore()
	{
		if(parent.saveTerrain)
		{
		//load our current saved vertex position
		loadedPosition = this.getParameter<float[]>(restorableObjectId);
		
		storedProgress = this.getParameter<bool[]>("storedProgress-"+restorableObjectId);
			
		parent.startTargetPosition = this.getParameter<float>("startTargetPosition-"+restorableObjectId);
		}
	}
			
	/// <summary>
	/// Stores local vertex heights under the tile id, and progress flags only for concrete or
	/// plattmaker terrain.
	/// </summary>
	public override void onStore()
	{
		if(parent.saveTerrain)
		{
		//store the progress 
		//invoked by calling the store function of the parent
		addParameter(restorableObjectId, getVerticesPosition());
		
		if(parent.concreteTerrain || parent.plattmakerTerrain)
		{
			addParameter("storedProgress-"+restorableObjectId, getProgressColors());
		}
		
		addParameter("startTargetPosition-"+restorableObjectId, parent.startTargetPosition);
		}
	}
	
	/// <summary>
	/// Local y of each vertex, in vertex order.
	/// </summary>
	public float[] getVerticesPosition()
	{
		float[] vertexPositions = new float[vertices.Length];
		
		for(int i = 0; i < vertexPositions.Length; i++)
		{
			vertexPositions[i] = vertices[i].y;
		}
		
		return vertexPositions;
	}
	
	/// <summary>
	/// Needs loadedPosition from onRestore. Converts each stored local height to world y through
	/// this tile's transform, sets it on the parent vertex, and on non-plattmaker terrain colors
	/// vertices at full depth as stone. It then refreshes the mesh, collider, colors and the
	/// parent's current positions.
	/// </summary>
	public void setVerticesToLoadedPosition()
	{
		foreach(WbDiggingVertex vertex in parent.vertices)
		{
			if(vertex.diggingTerrain == this)
			{
				Vector3 worldPos = toWorldPoint(new Vector3(0.0f, loadedPosition[vertex.indexInTerrain], 0.0f));
			
				vertex.setHeight(worldPos.y);
				
				if(!parent.plattmakerTerrain)
				{
					if(vertex.isDepthReached())
					{
						vertex.color = DiggingColors.stone;
					}
				}
			}
		}
		
		setVertices(vertices);
		
		setMesh(mesh);
		updateCollider();
		
		parent.updateColors();
		parent.updateCurrentPositions();
	}
	
	/// <summary>
	/// Concrete terrain: true only where the color is exactly (0,1,0,0); plattmaker terrain: true
	/// where green is above 0; any other terrain leaves every flag false.
	/// </summary>
	public bool[] getProgressColors()
	{
		bool[] progress = new bool [vertices.Length];
		
		for(int i = 0; i < progress.Length; i++)
		{
			//For concrete terrain all not green colored parts has to be smoothen! 
			if(parent.concreteTerrain)
			{
				if(colors[i].r == 0 && colors[i].g == 1 && colors[i].b == 0 && colors[i].a == 0)
				{
					progress[i] = true;
				
				}
				else
				{
					progress[i] = false;
				}
			}
			else if(parent.plattmakerTerrain)
			{
				if(colors[i].g > 0.0f)
				{
					progress[i] = true;
				}
				else
				{
					progress[i] = false;
				}
			}
		}
		
		return progress;
	}
	
	
}
