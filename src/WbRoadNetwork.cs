/*
 * Holds a road network as a Graph of positioned nodes and edges shaped by two control points each,
 * loads it from an XML text asset in Awake and writes it back. Loading caches each edge's end
 * positions and nodes and maps each edge to the edges it crosses. Saving recomputes those
 * crossings from sampled curves and stores them on each edge as index lists. Crossing decides,
 * among cars registered at one crossing, which car is closest and which cars must wait. In edit
 * mode, one edit object per node and edge is created and tracked in editScripts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using WbGraph;

[ExecuteInEditMode()]
public class WbRoadNetwork : MonoBehaviour {
	
	public WbRoadNetworkEditNode lastSelectedNode { get; set; }
	public bool editMode {get; set;}
	public TextAsset graphDefinition;
	public bool showBezier {get;set;}
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened network.
	/// </summary>
	public static WbRoadNetwork instance;

	public string Name
	{ 
		// An empty graph name falls back to the default; a null name is returned unchanged.
		get{ if(graph != null){ return graph.Name != string.Empty ? graph.Name : "DefaultRoadNetwork"; }else{ return "DefaultRoadNetwork"; } }
		set { graph.Name = value;}
	}
	
	public class Node : Graph<Node,Edge>.Component, IXmlSerializable, INode
	{
		public Vector3 position;
		
		public void ReadXml (System.Xml.XmlReader reader)
		{
			position.x = float.Parse(reader.GetAttribute("x"));
			position.y = float.Parse(reader.GetAttribute("y")); 
			position.z = float.Parse(reader.GetAttribute("z"));	
		}

		public void WriteXml (System.Xml.XmlWriter writer)
		{
			writer.WriteAttributeString("x", position.x.ToString());
			writer.WriteAttributeString("y", position.y.ToString());
			writer.WriteAttributeString("z", position.z.ToString());
		}		
		
		public Vector3 getPosition()
		{
			return position;
		}
		
		System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
		{
			return this.GetSchema();
		}
		
	}

	public class Edge : Edge<Node, Edge>{
		
		public Vector3 bezierOrigin;
		public Vector3 bezierTarget;
		/// <summary>
		/// Filled from the ID attribute on load and separate from the Component ID that addEdge
		/// assigns; crossing ID lists and checkCrossing compare against this field.
		/// </summary>
		public int id;
		/// <summary>
		/// The positions are copied values that keep what loadGraph or createEditEdge saw; the node
		/// fields are references.
		/// </summary>
		public Vector3 originPos, targetPos;
		public WbRoadNetwork.Node originNode, targetNode;
		public float maxSpeed;
		public float length;
		/// <summary>
		/// loadGraph creates one Crossing per value from 0 up to the largest, and checkCrossing
		/// weighs only cars whose current edge has 0.
		/// </summary>
		public int onCrossing;
		public int carCount;
		public int turn;
		public List<WbCarController> carsOnEdge = new List<WbCarController>();
		private List<int> crossingEdgesIds = new List<int>();

		public List<int> CrossingEdgeIDList{
			// The getter returns a copy, while the setter keeps the given list itself.
			get { return new List<int>(crossingEdgesIds); }
			set { crossingEdgesIds = value; }
		}

		public void refreshLength ()
		{
			// Uses the graph's end node positions, not the cached originPos and targetPos.
			length = BezierTools.calculateLength (this.getOrigin().getPosition(), bezierOrigin, bezierTarget, this.getTarget().getPosition(),3000);
		}

		public void resetBezierPoints()
		{
			Vector3 o = this.getOrigin().getPosition();
			Vector3 t = this.getTarget().getPosition();
			// Places the control points a quarter and three quarters along the straight line: o
			// (0,0,0) and t (8,0,0) give (2,0,0) and (6,0,0).
			bezierOrigin = o + ( t - o ) / 4;
			bezierTarget = t + ( o - t ) / 4;
		}
		
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			base.ReadXml(reader);
			string idX = reader.GetAttribute("ID");
			// Each missing attribute leaves its field at zero.
			id = idX != null ? int.Parse(idX) : 0;
			string lengthX = reader.GetAttribute("length");
			length = lengthX != null ? float.Parse(lengthX) : 0;
			string maxSpeedX = reader.GetAttribute("maxSpeed");
			maxSpeed = maxSpeedX != null ? float.Parse(maxSpeedX) : 0;
			string crossingX = reader.GetAttribute("onCrossing");
			onCrossing = crossingX != null ? int.Parse(crossingX) : 0;
			string turnX = reader.GetAttribute("turn");
			turn = turnX != null ? int.Parse(turnX) : 0;
			string crossingsX = reader.GetAttribute("crossings");
			if(crossingsX != null)
			{
				// WriteXml leaves a trailing space, so "3 7 " splits into "3", "7" and "", and
				// TryParse drops the empty piece to give 3 and 7.
				string[] crossingsSplit = crossingsX.Split(' ');
				foreach(string s in crossingsSplit)
				{
					int i;
					if(int.TryParse(s, out i))
						crossingEdgesIds.Add(i);
				}
			}

			// Each Read advances one node; a control point is set only if the reader lands on an
			// element of that name, otherwise it keeps its value.
			reader.Read();
			if(reader.Name == "BezierOrigin")
			{
				bezierOrigin.x = float.Parse(reader.GetAttribute("x"));
				bezierOrigin.y = float.Parse(reader.GetAttribute("y")); 
				bezierOrigin.z = float.Parse(reader.GetAttribute("z"));
			}
			reader.Read();
			if(reader.Name == "BezierTarget")
			{
				bezierTarget.x = float.Parse(reader.GetAttribute("x"));
				bezierTarget.y = float.Parse(reader.GetAttribute("y")); 
				bezierTarget.z = float.Parse(reader.GetAttribute("z"));
			}
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			base.WriteXml(writer);
			// The length is recomputed from the current geometry before it is written.
			refreshLength();
			writer.WriteAttributeString("length", length.ToString());
			writer.WriteAttributeString("maxSpeed", maxSpeed.ToString());
			writer.WriteAttributeString("onCrossing", onCrossing.ToString());
			writer.WriteAttributeString("turn", turn.ToString());
			string crossingEdgesString = String.Empty;
			foreach (int i in crossingEdgesIds)
				crossingEdgesString += i.ToString() + " ";
			writer.WriteAttributeString("crossings", crossingEdgesString);
			writer.WriteStartElement("BezierOrigin");
			writer.WriteAttributeString("x", bezierOrigin.x.ToString());
			writer.WriteAttributeString("y", bezierOrigin.y.ToString());
			writer.WriteAttributeString("z", bezierOrigin.z.ToString());
			writer.WriteEndElement();
			writer.WriteStartElement("BezierTarget");
			writer.WriteAttributeString("x", bezierTarget.x.ToString());
			writer.WriteAttributeString("y", bezierTarget.y.ToString());
			writer.WriteAttributeString("z", bezierTarget.z.ToString());
			writer.WriteEndElement();		
		}		
	}
	
	private Graph<Node,Edge> graph = new Graph<Node,Edge>();
	/// <summary>
	/// Maps each edge to the edges it overlaps; filled by loadGraph from stored IDs and by
	/// calculateCrossingEdges from geometry.
	/// </summary>
	private Dictionary<WbRoadNetwork.Edge, List<WbRoadNetwork.Edge>> crossingEdges = new Dictionary<WbRoadNetwork.Edge, List<WbRoadNetwork.Edge>>();
	public List<Crossing> crossings = new List<Crossing>();
	public Color color = Color.red;
	public List<BoxCollider> blockedAreas = new List<BoxCollider>();
	public float minSpawningPlayerDistance = 100.0f;
	public float maxProximityObservationDistance = 45.0f;
	public float carPufferDistance = 25.0f;
	public float carStoppingDistance = 7.0f;
	public float positiveCarSpeedAdjustment = 0.1f;
	public float negativeCarSpeedAdjustment = -0.3f;
	/// <summary>
	/// Per-device candidates; Awake copies one of them into movementApproximationRadiusDefault.
	/// </summary>
	public int movApprRadIPAD2 = 30;
	public int movApprRadIPAD3 = 50;
	public int movApprRadIPAD4 = 100;
	public int movApprRadIPHONE4 = 20;
	public int movApprRadIPHONE4S = 50;
	public int movApprRadIPHONE5 = 60;
	public int movApprRadOthers = 100;
	public float movementApproximationRadiusDefault = 100.0f;

	public class Crossing{
		public int id;
		public List<WbCarController> carsNextToCrossing = new List<WbCarController>();

		/// <summary>
		/// Registering a known car again changes the list not at all, but still re-runs the check.
		/// </summary>
		public void registerCar(WbCarController c)
		{
			if(!carsNextToCrossing.Contains(c))
				carsNextToCrossing.Add(c);
			checkCrossing();
		}

		public void unregisterCar(WbCarController c)
		{
			if(carsNextToCrossing.Contains(c))
				carsNextToCrossing.Remove(c);
			// A leaving car has its flags cleared even if it was not listed.
			c.proximityObserver.iamTheClosestCarToCrossing = false;
			c.proximityObserver.crossingEdgesOnCrossing = false;
			c.proximityObserver.doINeedToWait = false;
			checkCrossing();
		}

		public void checkCrossing()
		{
			float smallestDistance = float.PositiveInfinity;
			WbCarController theChosenOne = null;
			// A lone car never waits and is not marked closest; an empty list sets nothing.
			if(carsNextToCrossing.Count == 1)
			{
				carsNextToCrossing[0].proximityObserver.iamTheClosestCarToCrossing = false;
				carsNextToCrossing[0].proximityObserver.crossingEdgesOnCrossing = false;
				carsNextToCrossing[0].proximityObserver.doINeedToWait = false;
			}
			else
				foreach(WbCarController w in carsNextToCrossing)
				{
					w.proximityObserver.iamTheClosestCarToCrossing = false;
					w.proximityObserver.doINeedToWait = false;
					w.proximityObserver.crossingEdgesOnCrossing = false;
					// A car whose current edge has a nonzero onCrossing keeps all three flags
					// cleared and is never chosen.
					if(w.currentEdge.onCrossing == 0)
					{
						if(w.currentEdgeRestLength < smallestDistance)
						{
							smallestDistance = w.currentEdgeRestLength;
							theChosenOne = w;
						}
						foreach(WbCarController wc in carsNextToCrossing)
							if(wc != w)
							{
								// Wait if another car's current edge is in this car's next-edge
								// crossing list, or is a different edge that ends at the same node
								// as this car's next edge; the && binds before the ||.
								if(w.nextEdge.CrossingEdgeIDList.Contains(wc.currentEdge.id) || 
								   (w.nextEdge.targetNode == wc.currentEdge.targetNode) && (w.nextEdge != wc.currentEdge))
								{
									w.proximityObserver.doINeedToWait = true;
								}

								//higher probability of waiting
								if(   w.nextEdge.CrossingEdgeIDList.Contains(wc.nextEdge.id) || 
								   	  w.nextEdge.CrossingEdgeIDList.Contains(wc.currentEdge.id) || 
								      w.nextEdge.targetNode == wc.nextEdge.targetNode || 
								      (w.nextEdge.targetNode == wc.currentEdge.targetNode && w.nextEdge != wc.currentEdge)
								     )
								{
									// This wider test also checks the other car's next edge, so it
									// holds whenever doINeedToWait does, and in more cases.
									w.proximityObserver.crossingEdgesOnCrossing = true;
								}
								

							}

					}
				}

			// The smallest currentEdgeRestLength wins and a tie keeps the earlier car: rest
			// lengths 12 and 5 pick the car at 5.
			if(theChosenOne != null)
			{
				theChosenOne.proximityObserver.iamTheClosestCarToCrossing = true;
			}
		}
	}

	public void Awake()
	{
		// A mobile device matching none of the listed details keeps the inspector value; Unknown
		// shares the movApprRadIPAD4 value.
		if(WbSystemSettings.wbPlatform.isMobile)
		{
			if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPad2)
				movementApproximationRadiusDefault = movApprRadIPAD2;
			else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPad3 || WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPadMini)
				movementApproximationRadiusDefault = movApprRadIPAD3;
			else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPad4 || WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.Unknown)
				movementApproximationRadiusDefault = movApprRadIPAD4;
			else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4)
				movementApproximationRadiusDefault = movApprRadIPHONE4;
			else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4S)
				movementApproximationRadiusDefault = movApprRadIPHONE4S;
			else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone5)
				movementApproximationRadiusDefault = movApprRadIPHONE5;
		}
		else
			movementApproximationRadiusDefault = movApprRadOthers;

		instance = this;
		editMode = false;			
		// The graph and the crossings are built in Awake, before any Start runs.
		loadGraph();
	}
	public void Start()
	{
	}
	
	public void loadGraph()
	{
		if(this.graphDefinition != null)
		{
			graph = Serialization.DeserializeObject<Graph<Node,Edge>>(this.graphDefinition.text);
			int maxCrossingNumber = 0;
			// Cleared so that a reload does not hit an existing key in the Add below.
			crossingEdges.Clear();
			// One copy taken here, so edges[i] indexes by stored position, which is what the
			// crossing ID lists hold.
			List<Edge> edges = graph.Edges;
			foreach(Edge e in edges)
			{
				e.originPos = e.getOrigin().getPosition();
				e.targetPos = e.getTarget().getPosition();
				e.originNode = e.getOrigin();
				e.targetNode = e.getTarget();
				if(e.onCrossing > maxCrossingNumber)
					maxCrossingNumber = e.onCrossing;

				crossingEdges.Add(e, new List<WbRoadNetwork.Edge>());
				foreach(int i in e.CrossingEdgeIDList)
					crossingEdges[e].Add(edges[i]);
			}
			// One Crossing per number from 0 up to the highest onCrossing, each inserted at its
			// number: values 0, 2 and 1 give crossings 0, 1 and 2.
			for (int i=0; i<=maxCrossingNumber; i++)
			{
				crossings.Insert(i, new Crossing());
				crossings[i].id = i;
			}
		}
		else
		{
			Debug.Log("No text asset set to load graph from");
		}
	}
	
	public void saveGraph()
	{
		if(this.graphDefinition != null)
		{
			// Crossings are recomputed from geometry and stored on each edge as ID lists before
			// serializing, from the lengths and IDs the file gets: WriteXml refreshes each length,
			// renumbers the edges by their list position and writes them origin by origin, target
			// by target, the order ReadXml numbers them in; so the edges are listed in that order
			// first.
			foreach(Node o in graph.Nodes)
				foreach(Node t in graph.Nodes)
					foreach(WbRoadNetwork.Edge e in graph.Edges.FindAll(x => x.getOrigin() == o && x.getTarget() == t))
					{
						WbRoadNetwork.Edge listed = e;
						graph.removeEdge(listed);
						graph.addEdge(o, t, ref listed);
					}
			// Lengths are refreshed first because calculateCrossingEdges sets each curve's sample
			// count from its length.
			foreach(WbRoadNetwork.Edge e in graph.Edges)
				e.refreshLength();
			calculateCrossingEdges();
			foreach(WbRoadNetwork.Edge e in graph.Edges)
			{
				List<int> ids = new List<int>();
				foreach(WbRoadNetwork.Edge c in getCrossingEdges(e))
				{
					// IndexOf on the reordered list gives the position that WriteXml will write as
					// this edge's ID.
					ids.Add(graph.Edges.IndexOf(c));
				}
				e.CrossingEdgeIDList = ids;
			}
			string xml = Serialization.SerializeObject<Graph<Node,Edge>>(graph);
			// The file the text asset was read from: Resources/<name>.xml under the data folder.
			FileIO.writeToFile(xml, System.IO.Path.Combine(Application.dataPath, "Resources", this.graphDefinition.name + ".xml"));
		}
		else
		{
			Debug.Log("Error: No target file for saving: set \"graphDefinition\" TextAsset");
		}
	}

	public Color getColor()
	{
		return color;
	}
	
	public void createConnectedNodeAtPosition(Vector3 position)
	{
		Node newNode = graph.addNode();
		newNode.position = position;
		WbRoadNetworkEditNode editNode = createEditNode(newNode);
		editScripts.Add(editNode);
		WbRoadNetworkEditNode from = lastSelectedNode;

		// An edge is added only if the previously selected node is still in the graph; clicking A,
		// B, then C gives edges A to B and B to C.
		if( from != null && graph.Nodes.Contains(from.targetNode))
		{
			WbRoadNetwork.Edge e = null;
			graph.addEdge(from.targetNode, newNode, ref e);
			// The origin was just found in the graph, so addEdge has created e.
			e.resetBezierPoints();
			editScripts.Add(createEditEdge(e));
		}
		lastSelectedNode = editNode;
	}
	
	private WbRoadNetworkEditNode createEditNode(WbRoadNetwork.Node targetNode)
	{
		GameObject editNode = new GameObject ("EditNode");
		WbRoadNetworkEditNode edit = editNode.AddComponent<WbRoadNetworkEditNode>();
		edit.targetNode = targetNode;
		edit.transform.position = targetNode.position;
		editNode.transform.parent = this.transform;
		editScripts.Add (edit);
		return edit;
	}
	
	private WbRoadNetworkEditEdge createEditEdge(WbRoadNetwork.Edge targetEdge)
	{
		GameObject editEdge = new GameObject ("EditEdge");
		WbRoadNetworkEditEdge edit = editEdge.AddComponent<WbRoadNetworkEditEdge>();
		edit.network = this;
		edit.targetEdge = targetEdge;
		// The edit object starts with copies of the edge's values.
		edit.maxSpeed = edit.targetEdge.maxSpeed;
		edit.onCrossing = edit.targetEdge.onCrossing;
		edit.turn = edit.targetEdge.turn;
		edit.transform.parent = this.transform;
		// A new edge gets its end nodes and positions as loadGraph gives them.
		targetEdge.originPos = targetEdge.getOrigin().getPosition();
		targetEdge.targetPos = targetEdge.getTarget().getPosition();
		targetEdge.originNode = targetEdge.getOrigin();
		targetEdge.targetNode = targetEdge.getTarget();
		// Placed at the midpoint of the straight line between the end nodes.
		editEdge.transform.position = (targetEdge.getOrigin().getPosition() + targetEdge.getTarget().getPosition())/2;
		return edit;
	}

	public void createEditNodes()
	{
		if(graph != null)
		{
			foreach(Node node in graph.Nodes)
			{
				editScripts.Add(createEditNode(node));
			}
			foreach(Edge edge in graph.Edges)
			{
				editScripts.Add(createEditEdge(edge));
			}
		}
	}
	public void deleteEditScripts()
	{
		foreach(WbRoadNetworkComponent mono in editScripts)
		{
			if(mono != null && mono.gameObject != null)
			{
				// Clearing the flag stops OnDestroy from calling removeGraphComponent, so only the
				// edit objects are destroyed.
				mono.removeOnDestroy = false;
				MonoBehaviour.DestroyImmediate(mono.gameObject);
			}
		}
	}

	private List<WbRoadNetworkComponent> editScripts = new List<WbRoadNetworkComponent>();

	public void createNewEdgeForClosestNode(Vector3 _vector)
	{
		float closest = Mathf.Infinity;
		WbRoadNetworkEditNode closestScript = null;
		foreach(WbRoadNetworkComponent mono in editScripts)
		{
			// An exact type match, so edit edges and any subclass of WbRoadNetworkEditNode are
			// skipped.
			if(mono != null && mono.transform != null && mono.GetType() == typeof(WbRoadNetworkEditNode))
			{
				float dist = (_vector -  mono.transform.position).magnitude;
				if( dist < closest)
				{
					closest = dist;
					closestScript = (WbRoadNetworkEditNode)mono;
				}
			}
		}
		if(closestScript != null)
		{
			WbRoadNetwork.Edge e = null;
			// Joins the last selected node to the edit node nearest the point; addEdge returns
			// false if that origin is not in the graph.
			if(graph.addEdge(lastSelectedNode.targetNode, closestScript.targetNode, ref e))
			{
				e.resetBezierPoints();
				editScripts.Add(createEditEdge(e));
			}
		}
	}

	public int getNodeCount ()
	{
		return graph.Nodes.Count;
	}

	public int getEdgeCount ()
	{
		return graph.Edges.Count;
	}

	public List<Node> getNodes ()
	{
		return graph.Nodes;
	}
	
	public List<Edge> getEdges()
	{
		return graph.Edges;
	}

	public List<Edge> getAdjacentEdges(Node _node)
	{
		return graph.getAdjacentEdges(_node);
	}

	public List<Edge> getCrossingEdges(Edge edge)
	{
		List<Edge> result;
		// An unknown edge gets a new empty list, which is not stored.
		if(!crossingEdges.TryGetValue(edge, out result))
		{
			result = new List<Edge>();
		}
		return result;
	}

	public bool myBoundCalc(Vector3 from1, Vector3 to1, Vector3 from2, Vector3 to2)
	{
		// Builds the x and z bounding box of each segment, ignoring y, and reports whether the two
		// boxes overlap.
		float a1 = from1.x < to1.x ? from1.x : to1.x;
		float b1 = from1.x > to1.x ? from1.x : to1.x;
		float c1 = from1.z < to1.z ? from1.z : to1.z;
		float d1 = from1.z > to1.z ? from1.z : to1.z;
		float a2 = from2.x < to2.x ? from2.x : to2.x;
		float b2 = from2.x > to2.x ? from2.x : to2.x;
		float c2 = from2.z < to2.z ? from2.z : to2.z;
		float d2 = from2.z > to2.z ? from2.z : to2.z;

		float center1x = (b1-a1)/2 + a1;
		float center1z = (d1-c1)/2 + c1;
		float center2x = (b2-a2)/2 + a2;
		float center2z = (d2-c2)/2 + c2;

		// The boxes overlap when their centers are closer than the sum of their half sizes on both
		// axes. For x 0..4 against 3..5, the distance 2 is below 3; for z 0..2 against 1..3, the
		// distance 1 is below 2; so the result is true. Boxes that only touch give false.
		if( Mathf.Abs((center1x - center2x)) < Mathf.Abs( (b1 - a1 + (b2-a2))/2 ))
			if( Mathf.Abs((center1z - center2z)) < Mathf.Abs( (d1 - c1 + (d2-c2))/2 ))
				return true;

		return false;
	}

	private void calculateCrossingEdges()
	{
		crossingEdges.Clear();
		foreach(Edge e1 in graph.Edges)
		{
			// Every edge gets a list first, so both directions of any pair can be appended.
			crossingEdges.Add(e1 , new List<WbRoadNetwork.Edge>());
		}
		bool crossings = false;
		// Each unordered pair is tested once, with i before j, and recorded in both lists.
		for(int i=0; i<graph.Edges.Count-1; i++)
		{
			crossings = false;
			// The sample count is length times five, truncated, so a curve of length 10 asks for
			// 50.
			Vector3[] e1steps = BezierTools.calculateOTHERSteps(graph.Edges[i].getOrigin().getPosition(), 
			                                               graph.Edges[i].bezierOrigin, 
			                                               graph.Edges[i].bezierTarget, 
			                                               graph.Edges[i].getTarget().getPosition(), 
			                                               (int)(graph.Edges[i].length*5));
			for(int j=i+1; j<graph.Edges.Count; j++)
			{
				crossings = false;
				Vector3[] e2steps = BezierTools.calculateOTHERSteps(graph.Edges[j].getOrigin().getPosition(), 
				                                               graph.Edges[j].bezierOrigin, 
				                                               graph.Edges[j].bezierTarget, 
				                                               graph.Edges[j].getTarget().getPosition(), 
				                                               (int)(graph.Edges[j].length*5));
				// Indices below 2 and the last two are left out, with k+1 at most Length-2, so an
				// array of four or fewer points is never tested.
				for(int k = 2; k < e1steps.Length - 2; k++)
				{
					if(crossings)
						break;
					for(int l = 2; l < e2steps.Length - 2; l++)
					{
						if (crossings)
							break;
						// The first overlapping pair of segment boxes marks the two edges as
						// crossing and ends the search for this pair.
						if( myBoundCalc(e1steps[k], e1steps[k+1], e2steps[l], e2steps[l+1]) )
						{
							crossingEdges[graph.Edges[i]].Add(graph.Edges[j]);
							crossingEdges[graph.Edges[j]].Add(graph.Edges[i]);
							crossings = true;
						}
					}
				}
			}
		}
	}
}
