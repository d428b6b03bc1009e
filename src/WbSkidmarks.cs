/*
 * Draws every skidmark as one dynamic mesh built from a ring buffer of maxMarks sections, which
 * callers reach through the static instance. addSkidMark fills slot numMarks % maxMarks, links it
 * to the index its caller got from the previous call, and marks the mesh dirty. LateUpdate then
 * rebuilds all quads in one pass. Indices keep growing, so older slots are overwritten and their
 * quads fade out first.
 */
using UnityEngine;

/// <summary>
/// One strip cross-section: lastIndex is the preceding section's index, or -1 when this one starts
/// a strip, and posl/posr are its edge points.
/// </summary>
public class WbMarkSection 
{
	public Vector3 pos = Vector3.zero;
	public Vector3 normal = Vector3.zero;
	public Vector4 tangent = Vector4.zero;
	public Vector3 posl = Vector3.zero;
	public Vector3 posr = Vector3.zero;
	public float intensity;
	public int lastIndex;
}

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

public class WbSkidmarks : MonoBehaviour 
{
	public static WbSkidmarks instance;
	
	public bool skidmarksEnabled = true;
	
	public int maxMarks = 1024;
	public float groundOffset = 0.02f;
	public float minDistance = 0.1f;
	
	private int indexShift;
	/// <summary>
	/// Counts marks added since the last reset and is not capped; only its value modulo maxMarks
	/// picks a slot.
	/// </summary>
	private int numMarks;
	private WbMarkSection[] skidmarks;
	private bool updated;
	private bool updateMarks = true;

	private Vector3[] vertices;
	private Color[] colors;
	private Vector2[] uvs;
	private int[] triangles;
	
	private MeshFilter meshFilter;
	private Mesh mesh;

	public void Awake() 
	{
		instance = this;
		
		skidmarks = new WbMarkSection[ maxMarks ];
		for ( int i = 0; i < maxMarks; i++ )
		{
			skidmarks[i] = new WbMarkSection();
		}
		
		meshFilter = GetComponent<MeshFilter>();
		
		if ( meshFilter.mesh == null )
		{
			meshFilter.mesh = new Mesh();
		}
		
		mesh = meshFilter.mesh;
	}
	
	public void Start() 
	{
		if ( WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4 )
		{
			// On this platform the object is deactivated and skidmarksEnabled is cleared, which
			// users check before taking instance.
			skidmarksEnabled = false;
			updateMarks = false;
			gameObject.SetActive( false );
		}
	}
	
	public void LateUpdate()
	{
		if ( !updated )
		{
			return;
		}

		if ( !updateMarks )
		{
			return;
		}
				
		updated = false;
		mesh.Clear();
		
		int visibleMarks = 0;
		// This first pass only counts quads so the arrays can be sized exactly. A section draws
		// when it continues a strip and its predecessor index is above numMarks - maxMarks, so the
		// slot read for that predecessor has not been reused.
		for ( int i = 0; i < numMarks && i < maxMarks; i++ )
		{
			if ( skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks )
			{
				visibleMarks++;
			}
		}
		
		vertices = new Vector3[ visibleMarks * 4 ];
		colors = new Color[ visibleMarks * 4 ];
		uvs = new Vector2[ visibleMarks * 4 ];
		triangles = new int[ visibleMarks * 6 ];
		
		visibleMarks = 0;
		for ( int i = 0; i < numMarks && i < maxMarks; i++ )
		{
			if ( skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks )
			{
				WbMarkSection currentSection = skidmarks[i];
				WbMarkSection prevSection = skidmarks[currentSection.lastIndex%maxMarks];
				
				vertices[ visibleMarks * 4 + 0 ] = prevSection.posl;
				vertices[ visibleMarks * 4 + 1 ] = prevSection.posr;
				vertices[ visibleMarks * 4 + 2 ] = currentSection.posl;
				vertices[ visibleMarks * 4 + 3 ] = currentSection.posr;

				// Fades the older half of the window. With maxMarks 1024 and numMarks 2000 the
				// range is 976 to 1464, so a predecessor index of 1220 gives factor 0.5, and 1464
				// or later is fully opaque.
				float firstPercent = Mathf.InverseLerp(numMarks - maxMarks, numMarks - maxMarks*0.5f, currentSection.lastIndex );
			
				colors[ visibleMarks * 4 + 0 ] = new Color( 0, 0, 0, prevSection.intensity * firstPercent );
				colors[ visibleMarks * 4 + 1 ] = new Color( 0, 0, 0, prevSection.intensity * firstPercent );
				colors[ visibleMarks * 4 + 2 ] = new Color( 0, 0, 0, currentSection.intensity * firstPercent );
				colors[ visibleMarks * 4 + 3 ] = new Color( 0, 0, 0, currentSection.intensity * firstPercent );
				
				uvs[ visibleMarks * 4 + 0 ] = new Vector2(0, 0);
				uvs[ visibleMarks * 4 + 1 ] = new Vector2(1, 0);
				uvs[ visibleMarks * 4 + 2 ] = new Vector2(0, 1);
				uvs[ visibleMarks * 4 + 3 ] = new Vector2(1, 1);
				
				triangles[ visibleMarks * 6 + 0 ] = visibleMarks*4 + 0;
				triangles[ visibleMarks * 6 + 2 ] = visibleMarks*4 + 1;
				triangles[ visibleMarks * 6 + 1 ] = visibleMarks*4 + 2;
				triangles[ visibleMarks * 6 + 3 ] = visibleMarks*4 + 2;
				triangles[ visibleMarks * 6 + 5 ] = visibleMarks*4 + 1;
				triangles[ visibleMarks * 6 + 4 ] = visibleMarks*4 + 3;

				visibleMarks++;
			}
		}

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.uv = uvs;
	}
	
	public int addSkidMark( Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex )
	{
		// Intensity above 1 is clamped. A negative intensity stores nothing and returns -1, which
		// ends the caller's strip.
		if ( intensity > 1.0f )
		{
			intensity = 1.0f;
		}
		
		if ( intensity < 0.0f )
		{
			return -1;
		}

		WbMarkSection currentSection = skidmarks[ numMarks % maxMarks ];
		
		currentSection.pos = pos + normal * groundOffset;
		currentSection.normal = normal;
		currentSection.intensity = intensity;
		currentSection.lastIndex = lastIndex;
		
		if ( lastIndex != -1 )
		{
			WbMarkSection lastSection = skidmarks[ lastIndex%maxMarks ];
			
			Vector3 directionVector = currentSection.pos - lastSection.pos;
			// The edge direction is perpendicular to both the travel direction and the surface
			// normal, so posl and posr sit half the width either side of the centre line.
			Vector3 wvec = Vector3.Cross( directionVector, normal ).normalized;
			
			currentSection.posl = currentSection.pos + wvec * width * 0.5f;
			currentSection.posr = currentSection.pos - wvec * width * 0.5f;
			
			currentSection.tangent = new Vector4( wvec.x, wvec.y, wvec.z, 1.0f ); 
			
			// A strip's first section had no direction when it was added, so it takes this
			// section's tangent and edge points.
			if ( lastSection.lastIndex == -1 )
			{
				lastSection.tangent = currentSection.tangent;	
				lastSection.posl = currentSection.pos + wvec * width * 0.5f;
				lastSection.posr = currentSection.pos - wvec * width * 0.5f;
			}
		}
		
		numMarks++;
		
		updated = true;
		
		// The returned global index is what the caller passes back as lastIndex next time.
		return numMarks-1;
	}
	
	public static void resetSkidmarks()
	{
		if ( instance != null )
		{
			// Only the counter is rewound. The current mesh stays until the next addSkidMark
			// triggers a rebuild, which then walks slots from zero.
			instance.numMarks = 0;
		}
	}
}
