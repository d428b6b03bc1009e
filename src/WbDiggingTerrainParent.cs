/*
 * Manages a group of child WbDiggingTerrain meshes as one diggable surface. It keeps a flat list
 * of WbDiggingVertex objects built from every child's vertices, and links vertices that share an
 * XZ position across child seams so height, colour and normal edits spread to all copies. Edits
 * through changeHeight, setHeight and changeColor only record the touched terrains in
 * changedChildren. Callers then push the results with updateChangedChildrenVertices,
 * updateChangedChildrenCollider and updateChangedChildrenNormals, and empty the set with
 * clearChangedChildren. On start it rebuilds the meshes, restores saved heights and progress
 * colours, and reports progress in one of three modes: plain digging, concrete or plattmaker. In
 * the editor it can also spawn helper objects whose positions edit the target heights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Update also runs in the editor, which is why the helper spawning and debug drawing in Update are
/// limited to edit mode.
/// </summary>
[ExecuteInEditMode]
public class WbDiggingTerrainParent : MonoBehaviour
{
    /// <summary>
    /// Switches getProgress, vertex colouring, the height cap in changeHeight and the normal
    /// recalculation to their concrete variants.
    /// </summary>
    [SerializeField]
    public bool concreteTerrain;
    /// <summary>
    /// Switches getProgress to counting finished vertices by their green colour channel.
    /// </summary>
    [SerializeField]
    public bool plattmakerTerrain;
    /// <summary>
    /// In concrete mode, starts vertices green instead of red when findChildren assigns colours.
    /// </summary>
    [SerializeField]
    public bool isWall;
    /// <summary>
    /// Used as the per-vertex maximum in concrete progress and as the forced maxHeight in
    /// changeHeight and changeWallHeight.
    /// </summary>
    [SerializeField]
    public float concreteMaxHeight;
    /// <summary>
    /// When set, coincident seam vertices are linked only if their heights are also within 0.05.
    /// </summary>
    [SerializeField]
    public bool checkCorrespondedHeight;
    [SerializeField]
    public float concreteImpact = 1;
    [SerializeField]
    public bool saveTerrain=true;
   

    /// <summary>
    /// In edit mode, Update calls enableHelper every frame while this is set and disableHelper
    /// every frame while it is not.
    /// </summary>
    public bool enable;
    public bool resetVertices;
    public bool setVerticesToTargetPosition;
    public bool resetTargetPosition;
    public bool setCurrentTargetpositionToCurrentposition;
    public bool resetMeshesToDefault;
    /// <summary>
    /// Suppresses border detection in findChildren and the earth/stone recolouring in updateColors.
    /// </summary>
    public bool dontCheckBorders;
    public bool useCustomMeshes;
    public bool debug;
    public bool showCorrespondent;
    public bool showBorder;
    public bool showNormals;
    public bool showBorderVertices;
    /// <summary>
    /// Green value given to vertices marked as done when plattmaker progress is restored in load.
    /// </summary>
    public float maxPlattmakerStrength=0.8f;

    [HideInInspector]
    public float maxDepthFrontloader;
    public bool setFrontloaderMaxDepth;

    /// <summary>
    /// Call counter for updateChangedChildrenCollider's throttling.
    /// </summary>
    int frameCollider;
    /// <summary>
    /// Rebuilt from the direct child transforms by findChildren and resetMeshes; a terrain's
    /// position in this list is its nbInChildren and its index into the distance table.
    /// </summary>
    public List<WbDiggingTerrain> children = new List<WbDiggingTerrain>();
    public Mesh defaultPlane;
    [HideInInspector]
    public List<WbDiggingVertex> vertices = new List<WbDiggingVertex>();

    /// <summary>
    /// XZ radius within which findChildren counts neighbours for border detection and links
    /// terrains as neighbours.
    /// </summary>
    public float distanceBetweenVertices = 1.5f;
    public float maxDepth = -3f;
    /// <summary>
    /// Terrains touched by edits since the last clearChangedChildren; filter replaces it with all
    /// children.
    /// </summary>
    private List<WbDiggingTerrain> changedChildren = new List<WbDiggingTerrain>();
    /// <summary>
    /// Fraction of the gap to the neighbour average removed per filter pass, e.g. height 1 with
    /// average 0 becomes 1 - 0.15 * 1 = 0.85.
    /// </summary>
    float filterStrength = 0.15f;
    /// <summary>
    /// XZ distance below which a vertex enters another's neighbors list, which both filter methods
    /// average over.
    /// </summary>
    public float filterDistanceBetweenVertices = 1;

    /// <summary>
    /// Baseline for getProgress when the summed target is negative; it is captured on the first
    /// call that finds it still 0.
    /// </summary>
    public float startTargetPosition;
    /// <summary>
    /// Setting this makes Update rerun Start once and clear it again.
    /// </summary>
    public bool start;
    public bool resetOnMissionStart;
    float starttime;

   

    /// <summary>
    /// Subscribes before loading so that a later mission reset restores current positions.
    /// </summary>
    void Start(){
        if (resetOnMissionStart)
        {
            WbEventManager.subscribeEvent ("resetDiggingTerrain", resetDiggingTerrainMissionStart);
        }
        StartCoroutine (load ());
    }

    /// <summary>
    /// The order matters: default meshes are restored first, then findChildren builds vertices from
    /// them, then saved current heights are applied. After that, per-terrain loaded positions and
    /// stored progress override them. All of the work runs before the single yield.
    /// </summary>
    IEnumerator load()
    {
        resetMeshes ();
        findChildren ();
        setVerticesToCurrentPositions ();
        foreach (WbDiggingTerrain terrain in children) {
            // A saved array is used only when its length matches the mesh vertex count, so saves
            // taken against a different mesh are ignored.
            if (terrain.loadedPosition != null && terrain.loadedPosition.Length == terrain.vertices.Length)
            {
                terrain.setVerticesToLoadedPosition();
            }
            if (terrain.storedProgress != null && terrain.storedProgress.Length == terrain.vertices.Length) {
                // Scans the whole vertex list for each terrain to find that terrain's vertices.
                foreach (WbDiggingVertex vertex in vertices) {
                    if (vertex.diggingTerrain == terrain)
                    {
                        if (terrain.parent.concreteTerrain)
                        {            
                            // In concrete mode a stored true marks a finished vertex with full
                            // green; a stored false resets it to grass.
                            if (terrain.storedProgress[vertex.indexInTerrain])
                            {
                                vertex.color = new Color(0, 1, 0, 0);
                            }
                            else
                            {
                                vertex.color = DiggingColors.grass;
                            }
                        }
                        else if (terrain.parent.plattmakerTerrain && terrain.storedProgress[vertex.indexInTerrain])
                        {
                            // In plattmaker mode only finished vertices are changed, by raising
                            // green to maxPlattmakerStrength; the others keep the colour
                            // findChildren gave them.
                            vertex.color = new Color(vertex.color.r, terrain.parent.maxPlattmakerStrength, vertex.color.b, vertex.color.a);
                        }
                    }
                }
            }
            terrain.recalcNormals();
        }
        updateColors ();
        yield return null;
    }
    void OnEnable()
    {

        // Rebuilds the vertex list on enable as well, including in edit mode.
        findChildren ();
    }

    void OnDestroy()
    {
        // Unsubscribes even when resetOnMissionStart was off and nothing was subscribed.
        WbEventManager.unsubscribeEvent("resetDiggingTerrain", resetDiggingTerrainMissionStart);
    }

    void Update()
    {
        if (start) {
            Start ();
            start = false;
        }
        if (showNormals) {
            foreach (WbDiggingVertex vertex in vertices) {
                Color col = Color.white;
                // The first four children get distinct colours; any other child, or a vertex whose
                // terrain is not in the list, draws white.
                switch (children.IndexOf (vertex.diggingTerrain)) {
                
                case 0:
                    col = Color.red;
                    break;
                case 1:
                    col = Color.blue;
                    break;
                case 2:
                    col = Color.yellow;
                    break;
                case 3:
                    col = Color.cyan;
                    break;

                }
                Debug.DrawLine (vertex.worldPosition, vertex.worldPosition+vertex.getNormal (),col);
            }
        }
     
       
        // Debug spheres and helper handling apply only while editing, not in play mode in the
        // editor.
        if ((Application.isEditor && !Application.isPlaying))
        {
            
            if (debug) {
                foreach(WbDiggingVertex vertex in vertices){
                    if (showCorrespondent && vertex.correspondent.Count > 0) {
                        DebugDraw.DrawSphere (vertex.worldPosition, 0.3f, Color.red);
                    }
                    if (showBorder && vertex.isOnBorder) {
                        DebugDraw.DrawSphere (vertex.worldPosition, 0.3f, Color.gray);
                    }
                }   
            }
            if (enable) {
                enableHelper ();
            } else {
                disableHelper();
            }
        }

    }



    public void setTargetPositionToCurrentPosition(){
        foreach (WbDiggingTerrain terrain in children) {
            // Skips terrains whose current array does not match the vertex count.
            if (terrain.getCurrentPosition ().Length == terrain.vertices.Length) {
                terrain.setTargetPosition (terrain.currentPosition);
            }
        }
    }


    /// <summary>
    /// Returns a 0–1 value through InverseLerp. Plain mode compares the summed current heights with
    /// the summed target heights. Concrete mode compares the summed rise from the start with vertex
    /// count × concreteMaxHeight. Plattmaker mode compares the number of green vertices with the
    /// number of eligible vertices. With nothing counted, max is 0, and InverseLerp(0, 0, x)
    /// returns 0.
    /// </summary>
    public float getProgress(){
        float maxAmountOfVertices = 0;
        float amountOfVertices = 0;
        if (!concreteTerrain && !plattmakerTerrain) {
            foreach (WbDiggingVertex vertex in vertices) {
                // Vertices excluded from progress (those already at target when findChildren ran)
                // and terrains with mismatched arrays are skipped.
                if (!vertex.includedInProgress || vertex.diggingTerrain.getTargetPosition().Length != vertex.diggingTerrain.vertices.Length || vertex.diggingTerrain.getCurrentPosition().Length != vertex.diggingTerrain.vertices.Length) {
                    continue;
                }
                maxAmountOfVertices += vertex.diggingTerrain.getTargetPosition () [vertex.indexInTerrain];
                amountOfVertices += vertex.diggingTerrain.getCurrentPosition () [vertex.indexInTerrain];
            }
        } else if(concreteTerrain)
        {
            foreach (WbDiggingVertex vertex in vertices) {
                maxAmountOfVertices += concreteMaxHeight;
                amountOfVertices += vertex.getHeightDifferenceFromStart ();
            }
        }else if( plattmakerTerrain)
        {
            foreach (WbDiggingVertex vertex in vertices) {
                // Eligible means a matching target array, a non-zero target, inclusion in progress
                // and not being on a border.
                if (vertex.diggingTerrain.getTargetPosition ().Length == vertex.diggingTerrain.vertices.Length && vertex.diggingTerrain.getTargetPosition () [vertex.indexInTerrain] != 0 && vertex.includedInProgress && !vertex.isOnBorder) {
                    maxAmountOfVertices ++;
                    if (vertex.color.g > 0) {
                            amountOfVertices ++;
                    }
                }
            }
        }
        // A negative total means digging below 0, so progress is measured from the first observed
        // amount. For example, a target sum of -30 with a first current sum of -10 sets the
        // baseline to -10; a later sum of -20 gives InverseLerp(-10, -30, -20) = 0.5. If the first
        // amount is 0, the baseline stays 0 and is captured again on the next call.
        if (maxAmountOfVertices < 0)
        {
            if (startTargetPosition == 0)
            {
                startTargetPosition = amountOfVertices;
            }
            return Mathf.InverseLerp(startTargetPosition, maxAmountOfVertices, amountOfVertices);
        }
        return Mathf.InverseLerp(0.0f, maxAmountOfVertices, amountOfVertices);
    }

    /// <summary>
    /// Copies each target height into the local mesh y and refreshes the mesh, collider and
    /// normals. findChildren then rebuilds the world positions and correspondences from the new
    /// shape.
    /// </summary>
    public void setVerticesToTargetPositions(){
        foreach (WbDiggingTerrain terrain in children) {
            float[] targetPositions = terrain.getTargetPosition ();
            for (int i = 0; i < targetPositions.Length; i++) {
                terrain.vertices [i].y = targetPositions [i];
            }
            terrain.setVertices (terrain.vertices);
            terrain.updateCollider ();
            terrain.recalcNormals ();
        }
        findChildren ();

    }

    public void setVerticesToCurrentPositions(){
        foreach (WbDiggingTerrain terrain in children) {
            float[] currentPositions = terrain.getCurrentPosition ();
            // A missing current array is treated as all zeros, which flattens that terrain.
            if (currentPositions == null) {
                currentPositions = new float[terrain.vertices.Length];
            }
            for (int i = 0; i < currentPositions.Length; i++) {
                terrain.vertices [i].y = currentPositions [i];
            }
            terrain.setVertices (terrain.vertices);
            terrain.setMesh (terrain.mesh);
            terrain.updateCollider ();
        }
        // Refreshes only the world positions; correspondences and borders from the last
        // findChildren are kept.
        updateVerticesPositionWithMeshData ();
    }

    /// <summary>
    /// pos must not be longer than the terrain's vertex array; a shorter array leaves the remaining
    /// vertices unchanged.
    /// </summary>
    public void loadVerticesPositions(WbDiggingTerrain diggingTerain,float[] pos){
        for (int i = 0; i < pos.Length; i++) {
            diggingTerain.vertices [i].y = pos [i];
        }
        diggingTerain.setVertices (diggingTerain.vertices);
        diggingTerain.setMesh (diggingTerain.mesh);
        diggingTerain.updateCollider ();
        findChildren ();
    }

    /// <summary>
    /// Mesh to vertex list: recomputes each vertex's world position from its terrain's local
    /// vertex.
    /// </summary>
    private void updateVerticesPositionWithMeshData(){
        foreach (WbDiggingVertex vertex in vertices) {
            vertex.worldPosition = vertex.diggingTerrain.toWorldPoint (vertex.diggingTerrain.vertices [vertex.indexInTerrain]);
        }
    }

    /// <summary>
    /// Vertex list to mesh: writes world positions back into the local vertex arrays, the reverse
    /// of the method above.
    /// </summary>
    private void updateVerticesPositionWithVertexHandlerhData(){
        foreach (WbDiggingVertex vertex in vertices) {
            vertex.diggingTerrain.vertices[vertex.indexInTerrain]= vertex.diggingTerrain.toLocalPoint (vertex.worldPosition);
        }
    }
	
    public void setCurrentPosition(){
        foreach (WbDiggingTerrain terrain in children) {
            float[] targetPositions = new float[terrain.getTargetPosition().Length];
            // The copy gives the current positions their own array, so later writes to one do not
            // change the other.
            terrain.getTargetPosition().CopyTo(targetPositions, 0);
            terrain.setCurrentPosition (targetPositions);
        }
    }

    public void resetCurrentPosition(){
        foreach (WbDiggingTerrain terrain in children) {
            terrain.setCurrentPosition( new float[terrain.vertices.Length]);
        }
    }


    /// <summary>
    /// Flattens the meshes to y = 0 without changing the stored current or target arrays.
    /// </summary>
    public void reset(){
        foreach (WbDiggingTerrain terrain in children) {
            for (int i = 0; i < terrain.vertices.Length; i++) {
                terrain.vertices [i].y = 0;
            }
            terrain.setVertices (terrain.vertices);
            terrain.updateCollider ();
            terrain.recalcNormals ();
        }
    }

    public void resetTargetPositions(){
        foreach (WbDiggingTerrain terrain in children) {
            terrain.initialize ();
            float[] targetPositions = terrain.getTargetPosition ();
            for (int i = 0; i < targetPositions.Length; i++) {
                terrain.setSpecificTargetPosition (i, 0);
            }
            // After zeroing the existing entries, the target array is replaced with a zeroed one
            // sized to the mesh, which also corrects a wrong length.
            terrain.setTargetPosition (new float[terrain.vertices.Length]);

        }
    }
    /// <summary>
    /// Adds a random world-space offset to every non-border target and copies it to the
    /// correspondents. When two non-border vertices A and B correspond, visiting A gives both t +
    /// r1, and visiting B then gives both t + r1 + r2. The world targets are converted back into
    /// each terrain's local target array at the end.
    /// </summary>
    public void randomizeTargetPositions(float min,float max){
        foreach (WbDiggingVertex vertex in vertices) {
            if (!vertex.isOnBorder) {
                vertex.targetheight = vertex.targetheight+Random.Range (min,max);
                foreach (WbDiggingVertex correspondentVertex in vertex.correspondent) {
                    correspondentVertex.targetheight = vertex.targetheight;
                }
            }
        }
        updateTargetPositionsWithVerticesTargetPositions ();
    }

    /// <summary>
    /// Event handler: restores current positions from the targets, applies them to the meshes, and
    /// recalculates normals only for the terrains in changedChildren.
    /// </summary>
    public void resetDiggingTerrainMissionStart(WbEventParameter p){
        setCurrentPosition ();
        setVerticesToCurrentPositions ();
        updateChangedChildrenNormals ();
    }

    public void findChildren(){
        // Vertex objects are recreated on every call, so correspondents, neighbour lists and
        // border flags from an earlier build are discarded.
        children.Clear ();
        vertices.Clear ();
        if (!setFrontloaderMaxDepth) {
            maxDepthFrontloader = 0;
        }
        foreach (Transform child in transform) {
            WbDiggingTerrain diggingChild = child.gameObject.GetComponent<WbDiggingTerrain> ();
            if (diggingChild == null) {
                // Every direct child becomes a terrain, and the component is added where it is
                // missing.
                diggingChild = child.gameObject.AddComponent<WbDiggingTerrain> ();
            }
            diggingChild.parent = this;
            diggingChild.initialize ();
            children.Add ( diggingChild);
            diggingChild.nbInChildren = children.IndexOf (diggingChild);

            for (int i = 0; i < diggingChild.vertices.Length; i++) {
                
                WbDiggingVertex vertex = new WbDiggingVertex (diggingChild, i, diggingChild.toWorldPoint(diggingChild.vertices[i]));
                // blockedVertices is optional; indices beyond its length keep the vertex's
                // default.
                if (diggingChild.blockedVertices != null && diggingChild.blockedVertices.Length > i) {
                    
                    vertex.isBlocked = diggingChild.blockedVertices [i];
                }
                if (diggingChild.getCurrentPosition ().Length == diggingChild.vertices.Length && diggingChild.getTargetPosition ().Length == diggingChild.vertices.Length) {
					// Converts the local target y into world space through the terrain's
					// transform; only the y of the result is used.
					vertex.targetheight = diggingChild.toWorldPoint (new Vector3 (0, diggingChild.getTargetPosition () [i], 0)).y;
                    
                    // A vertex already at its target when the list is built does not count toward
                    // plain progress.
                    if (Mathf.Approximately (diggingChild.getCurrentPosition () [i], diggingChild.getTargetPosition () [i])) {
                        vertex.includedInProgress = false;
                    }
                }
                vertices.Add (vertex);
                    
            }
		}
        // Symmetric table of distances between child pivots, used to skip vertex pairs from
        // terrains more than 15 units apart.
        float[,,] distances = new float[children.Count, children.Count, 1];

        foreach(WbDiggingTerrain terrain in children){
            foreach (WbDiggingTerrain corTerrain in children) {
                float distance = Vector3.Distance (terrain.transform.position, corTerrain.transform.position);
                distances [terrain.nbInChildren, corTerrain.nbInChildren, 0] = distance;
                distances [corTerrain.nbInChildren, terrain.nbInChildren, 0] = distance;
            }
        }
        int amountComparisons = 0;


        // Compares every vertex pair, cut down cheaply by the pivot distance and a 2-unit XZ box
        // before the exact XZ distance is computed.
        for(int i = 0; i < vertices.Count; i++){
            if (!setFrontloaderMaxDepth && vertices[i].diggingTerrain.getTargetPosition() != null && vertices[i].diggingTerrain.getTargetPosition().Length == vertices[i].diggingTerrain.vertices.Length)
            {
                float depthToSet = vertices[i].diggingTerrain.getTargetPosition()[vertices[i].indexInTerrain];
                maxDepthFrontloader = depthToSet < maxDepthFrontloader ? depthToSet : maxDepthFrontloader;
            }
            for(int k = 0; k < vertices.Count; k++){
                if(i == k){
                    continue;
                }
                if (distances [vertices [i].diggingTerrain.nbInChildren, vertices [k].diggingTerrain.nbInChildren,0] > 15) {
                    continue;
                }

                float diffX = abs(vertices [k].worldPosition.x - vertices [i].worldPosition.x);
                if (diffX > 2) {
                    continue;
                }
                float diffZ = abs( vertices [k].worldPosition.z - vertices [i].worldPosition.z);
                if (diffZ > 2) {
                    continue;
                }

                    
                amountComparisons++;

                float dist = Vector2.Distance (new Vector2(vertices [i].worldPosition.x, vertices [i].worldPosition.z), new Vector2(vertices [k].worldPosition.x, vertices [k].worldPosition.z));

                    if(dist <= distanceBetweenVertices ){
                        // Closer than 0.05 in XZ counts as the same point on a seam between
                        // terrains.
                        if(dist < 0.05f){
                            bool addCorrespondent = false;
                            if (checkCorrespondedHeight) {
                                if (abs (vertices [i].worldPosition.y - vertices [k].worldPosition.y) < 0.05f) {
                                    addCorrespondent = true;
                                }
                            } else {
                                addCorrespondent = true;
                            }
                            if (addCorrespondent) {
                                // Each pair is visited in both orders, so the vertex with the
                                // lower list index sets the height of the other: k gets i's height
                                // first, and the reverse visit then copies that same value back.
                                vertices [k].setHeight (vertices [i].worldPosition.y);
                                if (!vertices [i].correspondent.Contains (vertices [k])) {
                                    vertices [i].correspondent.Add (vertices [k]);
                                }
                                if (!vertices [k].correspondent.Contains (vertices [i])) {
                                    vertices [k].correspondent.Add (vertices [i]);
                                }
                            }
                        }
                        if (vertices [k].diggingTerrain != vertices [i].diggingTerrain) {
                            if (!(vertices [i].diggingTerrain.neighbors.Contains (vertices [k].diggingTerrain))) {
                                vertices [i].diggingTerrain.neighbors.Add (vertices [k].diggingTerrain);
                                if (!(vertices [k].diggingTerrain.neighbors.Contains (vertices [i].diggingTerrain))) {
                                    vertices [k].diggingTerrain.neighbors.Add (vertices [i].diggingTerrain);
                                }
                            }
                        }
                        // The count includes coincident seam vertices as well as true neighbours
                        // within distanceBetweenVertices.
                        vertices [i].nbOfNeigbors++;
                       
                    }
                // This list uses its own threshold and is independent of the neighbour count
                // above.
                if (dist < filterDistanceBetweenVertices) {
                    vertices [i].neighbors.Add (vertices [k]);
                }
            }
            if (!concreteTerrain) {
                Color color = DiggingColors.earth;

                // Counts of 1–7, 9 and 10, or exactly two correspondents, mark a vertex as border;
                // counts of 0, 8 and 11 or more do not.
                if ((vertices [i].nbOfNeigbors != 0 && vertices [i].nbOfNeigbors != 8 && vertices [i].nbOfNeigbors < 12 && vertices [i].nbOfNeigbors != 11) || vertices [i].correspondent.Count==2) {
                    if (!dontCheckBorders) {
                        vertices [i].diggingTerrain.isVertexOnBorder [vertices [i].indexInTerrain] = true;
                        vertices [i].isOnBorder = true;
                        color = DiggingColors.grass;
                    }
                }else if(vertices[i].diggingTerrain.startColors.Length == vertices[i].diggingTerrain.vertices.Length){
                    Color startColor = vertices[i].diggingTerrain.startColors[vertices[i].indexInTerrain];
                    if (startColor.r != 0 || startColor.b != 0 || startColor.a != 0) {
                        color = vertices [i].diggingTerrain.startColors [vertices [i].indexInTerrain];
                    }
                }
                vertices [i].color = color;
            } else {
                // Concrete vertices start red, or green when isWall is set.
                Color color = new Color (1, 0, 0, 0);
                if (isWall) {
                    color = new Color (0, 1, 0, 0);
                }
                vertices [i].color = color;
            }
        }

        // Writes the heights snapped at the seams back into the local meshes before the vertices
        // and colours are pushed.
        updateVerticesPositionWithVertexHandlerhData ();
        foreach (WbDiggingTerrain terrain in children) {
            terrain.setVertices (terrain.vertices);
        }
        updateColors ();
    }

	/// <summary>
	/// Only records the vertex's terrain as changed; the mesh colours change when updateColors
	/// runs.
	/// </summary>
	public void changeColor(int index,Color color){
		WbDiggingVertex vertex = vertices [index];
        vertex.changeColor(color, true);
		if (!changedChildren.Contains (vertex.diggingTerrain)) {
			changedChildren.Add (vertex.diggingTerrain);
		}
	}

    public void setHeight(int index,float height){
        WbDiggingVertex vertex = vertices[index];
        // Border vertices are fixed except on concrete terrain.
        if (!concreteTerrain && vertex.isOnBorder)
        {
            return;
        }
        vertex.setHeight(height);
        if (!changedChildren.Contains(vertex.diggingTerrain))
        {
            changedChildren.Add(vertex.diggingTerrain);
        }
        for (int i = 0; i < vertex.correspondent.Count; i++)
        {
            vertex.correspondent[i].setHeight(height);
            // Copies the edited vertex's normal to each copy, so seams shade alike until normals
            // are recalculated.
            vertex.correspondent[i].diggingTerrain.normals[vertex.correspondent[i].indexInTerrain] = vertex.diggingTerrain.normals[vertex.indexInTerrain];
            if (!changedChildren.Contains(vertex.correspondent[i].diggingTerrain))
            {
                changedChildren.Add(vertex.correspondent[i].diggingTerrain);
            }
        }

        // Updates normals for every terrain still in changedChildren, including those from earlier
        // edits that were not cleared.
        foreach (WbDiggingTerrain child in changedChildren)
        {
            child.updateNormals();
        }
    }

	/// <summary>
	/// Returns false without changing anything for a border vertex (non-concrete, with checkBorder)
	/// or a blocked vertex. Otherwise it returns the edited vertex's own result and ignores the
	/// results of its correspondents. On concrete terrain maxHeight is always concreteMaxHeight.
	/// </summary>
	public bool changeHeight(int index,float height,float maxDepth=-10,float maxHeight=2, bool checkBorder=true){
		WbDiggingVertex vertex = vertices [index];
        if (!concreteTerrain && checkBorder && vertex.isOnBorder)
        {
            return false;
        }
        if (vertex.isBlocked)
        {
            return false;
        }
        if (concreteTerrain)
        {
            maxHeight = concreteMaxHeight;
        }
		bool changeFinished= vertex.changeHeight (height,maxDepth,maxHeight);
		if (!changedChildren.Contains (vertex.diggingTerrain)) {
			changedChildren.Add (vertex.diggingTerrain);
		}
        for (int i = 0; i < vertex.correspondent.Count; i++)
        {
            vertex.correspondent[i].changeHeight(height, maxDepth, maxHeight);
			// The copies take the edited vertex's colour, so the seams stay consistent in colour.
			vertex.correspondent [i].changeColor (vertex.color,true);
			vertex.correspondent [i].diggingTerrain.normals [vertex.correspondent [i].indexInTerrain] = 
                vertex.diggingTerrain.normals [vertex.indexInTerrain];
            if (!changedChildren.Contains(vertex.correspondent[i].diggingTerrain))
            {
                changedChildren.Add(vertex.correspondent[i].diggingTerrain);
            }
        }
			

        foreach (WbDiggingTerrain child in changedChildren)
        {
            child.updateNormals();
        }
        // Recolours and pushes colours for every vertex on each call, not only the changed ones.
        updateColors ();
		return changeFinished;
    }

	public void changeWallHeight(float change){
		float maxHeight = concreteMaxHeight;
		foreach (WbDiggingVertex vertex in vertices) {
			// Applied to each vertex in the list directly, so correspondents are not propagated
			// separately; they are list members and get the same change. Colours are not updated
			// here.
			vertex.changeHeight (change, -10, maxHeight);

			if (!changedChildren.Contains (vertex.diggingTerrain)) {
				changedChildren.Add (vertex.diggingTerrain);
			}
		}

		foreach (WbDiggingTerrain child in changedChildren) {
			child.updateNormals ();
		}
	}

    public void updateChangedChildrenCollider(int frames)
    {
        // frames must be at least 1. With frames = 3, calls 1 and 4 update the colliders while
        // calls 2 and 3 only advance the counter; frames = 1 updates on every call.
        if (frameCollider % frames == 0)
        {
            foreach (WbDiggingTerrain child in changedChildren)
            {
                child.updateCollider();
            }
            frameCollider = 0;
        }
        frameCollider++;
    }

    public void updateChangedChildrenVertices()
    {
        foreach (WbDiggingTerrain child in changedChildren)
        {
            child.setVertices(child.vertices);
        }
        // Stores the current positions of all children, not only the changed ones.
        updateCurrentPositions();
    }

    public void updateChangedChildrenNormals()

    {
        // Concrete meshes use Unity's own RecalculateNormals; other meshes use the terrain's
        // recalcNormals.
        if (concreteTerrain)
        {
            foreach (WbDiggingTerrain child in changedChildren)
            {
                child.GetComponent<MeshFilter>().mesh.RecalculateNormals();
            }
        }
        else
        {
            foreach (WbDiggingTerrain child in changedChildren)
            {
                child.recalcNormals();
            }
        }

    }

    /// <summary>
    /// Until this runs, edited terrains stay listed and are reprocessed by every later update call.
    /// </summary>
    public void clearChangedChildren()
    {
        changedChildren.Clear();
    }

    /// <summary>
    /// Copies each vertex colour into its terrain's colour array and assigns the arrays to the
    /// meshes. In plain mode, unless dontCheckBorders is set, changed vertices turn earth and
    /// vertices that reached depth turn stone. The green channel is always rewritten there.
    /// </summary>
    public void updateColors()
    {
        
        for (int i = 0; i < vertices.Count; i++)
        {
            if (!concreteTerrain && !plattmakerTerrain)
            {
                if (!dontCheckBorders) {
                    if (vertices [i].getHeightDifferenceFromStart () != 0) {
                        vertices [i].color = DiggingColors.earth;
                    }
                    if (vertices [i].isDepthReached ()) {
                        vertices [i].color = DiggingColors.stone;
                    }
                }
                // Green is InverseLerp(-3, 0, -diffToDepth(-3)) * 0.4, which ranges from 0 to 0.4;
                // a value of -1.5 from the negated call gives 0.5 * 0.4 = 0.2.
                vertices [i].color = new Color (vertices [i].color.r, Mathf.InverseLerp (-3, 0, -vertices [i].diffToDepth (-3)) * 0.4f, vertices [i].color.b, vertices [i].color.a);
            }
            vertices[i].diggingTerrain.colors[vertices[i].indexInTerrain] = vertices[i].color;
        }
        foreach (WbDiggingTerrain child in children)
        {
            // Uses MeshFilter.mesh, which is the per-instance mesh, not the shared asset.
            child.GetComponent<MeshFilter>().mesh.colors = child.colors;
        }
       
    }


    /// <summary>
    /// Linear scan on XZ distance only; it returns null for an empty list, and on a tie the first
    /// vertex wins.
    /// </summary>
    public WbDiggingVertex NearestVertexTo(Vector3 point)
    {
        float minDistanceSqr = Mathf.Infinity;
        WbDiggingVertex nearestVertex = null;

        point.y = 0;
        for (int i = 0; i < vertices.Count; i++)
        {
            Vector3 diff = point - new Vector3 (vertices [i].worldPosition.x, 0, vertices [i].worldPosition.z);
            float sqrDistanceToVertex = diff.sqrMagnitude;
            if (sqrDistanceToVertex < minDistanceSqr)
            {
                minDistanceSqr = sqrDistanceToVertex;
                nearestVertex = vertices [i];
            }
        }

        return nearestVertex;
    }


    public void resetMeshes(){

        // Without defaultPlane nothing is reset, even when useCustomMeshes would not use it.
        if (defaultPlane == null) {
            Debug.Log ("No defaultplane added!");
            return;
        }

        children.Clear ();
        foreach (Transform child in transform) {
            WbDiggingTerrain diggingChild = child.gameObject.GetComponent<WbDiggingTerrain> ();
            if (diggingChild == null) {
                diggingChild = child.gameObject.AddComponent<WbDiggingTerrain> ();
            }
            diggingChild.initialize ();
            diggingChild.parent = this;
            children.Add (diggingChild);
        }
        for (int i = 0; i < children.Count; i++) {
            // Each child's own defaultMesh is used for both rendering and collision; a child
            // without one keeps its current mesh.
            if (useCustomMeshes) {
                if (children [i].defaultMesh != null) {
                    children [i].setSharedMesh (children [i].defaultMesh);
                        
                    children [i].setColliderMesh (children [i].defaultMesh);
                } else {
                    Debug.Log ("No Custom Default Plane added");
                }

            } else {
                children [i].setSharedMesh (defaultPlane);
                children [i].setColliderMesh (defaultPlane);
            }

            children [i].recalcNormals ();
        }
    }

    /// <summary>
    /// On the first call for a terrain it creates one helper object per vertex at the world target
    /// height, named by vertex index. On later calls it reads each helper's local y back into the
    /// target array. Helper j is assumed to belong to vertex j, matching the creation order.
    /// </summary>
    public void enableHelper(){
        if (children.Count == 0) {
            findChildren ();
        }
        foreach (WbDiggingTerrain terrain in children) {
            if (terrain.transform.childCount == 0) {
                if (terrain.getTargetPosition().Length == 0) {
                    terrain.setTargetPosition (new float[terrain.vertices.Length]);
                }

                for (int i = 0; i < terrain.getTargetPosition().Length; i++) {
                    Vector3 vertex = terrain.toWorldPoint (new Vector3 (terrain.vertices [i].x, terrain.getTargetPosition () [i], terrain.vertices [i].z));

                    GameObject go = new GameObject();
                    go.name = i.ToString ();
                    go.transform.localScale = new Vector3 (0.2f,0.2f,0.2f);
                    // Border helpers are drawn smaller and stay hidden unless showBorderVertices
                    // is set.
                    if (terrain.isVertexOnBorder [i]) {

                        go.gameObject.SetActive (showBorderVertices);
                        go.transform.localScale = new Vector3 (0.1f,0.1f,0.1f);
                    }
                        
                    go.transform.position = vertex;
                    // Parenting after positioning keeps the world position, so localPosition.y
                    // equals the local target height read back in the branch below.
                    go.transform.parent = terrain.transform;
                }
            } else {
                if (terrain.getTargetPosition ().Length == 0) {
                    terrain.setTargetPosition (new float[terrain.vertices.Length]);
                }
                for (int j = 0; j < terrain.transform.childCount; j++) {
                    Transform helpTransform = terrain.transform.GetChild (j).transform;
                    // Border helpers are snapped back onto the mesh vertex, so border targets
                    // follow the mesh and cannot be dragged.
                    if (terrain.isVertexOnBorder [j]) {
                        helpTransform.localPosition = terrain.vertices [j];

                    }
                    terrain.setSpecificTargetPosition (j, helpTransform.localPosition.y);
                }
            }
            terrain.recalcNormals ();
        }
    }

    /// <summary>
    /// Destroys every grandchild of this object, which is where enableHelper places helpers.
    /// DestroyImmediate is needed because this runs in edit mode.
    /// </summary>
    public void disableHelper(){
        foreach (Transform child in transform) {
            while (child.transform.childCount > 0) {
                foreach (Transform subChild in child.transform) {
                    subChild.name = subChild.name;
                    DestroyImmediate (child.transform.GetChild (0).gameObject);
                }
            }
        }
        // Emptying children makes the next enableHelper call rebuild through findChildren.
        children.Clear ();
    }

    /// <summary>
    /// Takes the live local mesh heights as the new current positions.
    /// </summary>
    public void updateCurrentPositions(){
        foreach (WbDiggingTerrain terrain in children) {
            float[] currentPositions = new float[terrain.vertices.Length];
            for (int i = 0; i < terrain.vertices.Length; i++) {
                currentPositions [i] = terrain.vertices [i].y;
            }
            terrain.setCurrentPosition (currentPositions);
        }
    }
    /// <summary>
    /// Takes the live local mesh heights as the new target positions.
    /// </summary>
    public void updateTargetPositions(){
        foreach (WbDiggingTerrain terrain in children) {
            float[] targetpositions = new float[terrain.vertices.Length];
            for (int i = 0; i < terrain.vertices.Length; i++) {
                targetpositions [i] = terrain.vertices [i].y;
            }
            terrain.setTargetPosition (targetpositions);
        }
    }
    public void updateTargetPositionsWithVerticesTargetPositions(){
        foreach (WbDiggingVertex vertex in vertices) {
            // Converts each world targetheight back into the terrain's local target y, the reverse
            // of the conversion in findChildren.
            vertex.diggingTerrain.setSpecificTargetPosition (vertex.indexInTerrain, vertex.diggingTerrain.toLocalPoint (new Vector3 (0, vertex.targetheight, 0)).y);
        }

    }

    /// <summary>
    /// Moves each vertex part of the way toward its neighbours' average height, in list order, so
    /// later vertices already see the smoothed heights. setHeight skips border vertices on
    /// non-concrete terrain and carries each change to the correspondents. Afterwards all children
    /// are pushed as changed and the set is cleared.
    /// </summary>
    public void filter(){

        float sameTerrainpartsHeigth = 0;

        for(int i = 0; i < vertices.Count; i++){
            List<WbDiggingVertex> sameTerrainparts = vertices [i].neighbors;
            if (sameTerrainparts.Count == 0) {
                continue;
            }

            sameTerrainpartsHeigth = 0;
            for (int k = 0; k < sameTerrainparts.Count; k++) {
                sameTerrainpartsHeigth += sameTerrainparts [k].worldPosition.y;
            }
            float avg = sameTerrainpartsHeigth / sameTerrainparts.Count;
            float lastHeightDiff = vertices [i].worldPosition.y - avg;
            setHeight (i, vertices[i].worldPosition.y - filterStrength * lastHeightDiff);

        }
        changedChildren = new List<WbDiggingTerrain> (children);
        updateChangedChildrenVertices ();
        updateChangedChildrenCollider (1);
        updateChangedChildrenNormals ();

        clearChangedChildren ();
    }

    /// <summary>
    /// Same smoothing applied to targetheight with the given strength. Only the vertex objects
    /// change; the terrains' target arrays change when
    /// updateTargetPositionsWithVerticesTargetPositions runs.
    /// </summary>
    public void filterTargetPositions(float filterStrength){

        float sameTerrainpartsHeigth = 0;

        for (int i = 0; i < vertices.Count; i++) {
            List<WbDiggingVertex> sameTerrainparts = vertices [i].neighbors;
            if (sameTerrainparts.Count == 0) {
                continue;
            }

            sameTerrainpartsHeigth = 0;
            for (int k = 0; k < sameTerrainparts.Count; k++) {
                sameTerrainpartsHeigth += sameTerrainparts [k].targetheight;
            }
            float avg = sameTerrainpartsHeigth / sameTerrainparts.Count;
            float lastHeightDiff = vertices [i].targetheight - avg;
            vertices [i].targetheight = vertices [i].targetheight- filterStrength * lastHeightDiff;
        }
    }

    /// <summary>
    /// Resets colours to earth, or grass on borders, and records them as the start colours. A start
    /// colour array of the wrong length is replaced first.
    /// </summary>
    public void resetColors(){
        foreach (WbDiggingVertex vertex in vertices) 
        {
            vertex.color = DiggingColors.earth;
            if (vertex.isOnBorder) {
                vertex.color = DiggingColors.grass;
            }
            if (vertex.diggingTerrain.startColors.Length != vertex.diggingTerrain.vertices.Length)
            {
                vertex.diggingTerrain.startColors = new Color[vertex.diggingTerrain.vertices.Length];
            }
            vertex.diggingTerrain.startColors[vertex.indexInTerrain] = vertex.color;
        }
        updateColors ();
    }

    public float abs(float value){
        if (value > 0) {
            return value;
        }
        return -value;
    }
}
