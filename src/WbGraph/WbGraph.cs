/*
 * Keeps a directed graph whose node and edge types both derive from the nested Component, which
 * stores the owning graph and an integer ID, and reads and writes it as XML. Edges are held twice:
 * in a flat list and in per-origin adjacency lists. Every add or remove sets needsUpdate, and a
 * dense edge matrix indexed by node IDs is rebuilt on the next query, renumbering all IDs to list
 * positions. WriteXml forces that rebuild and emits edges origin by origin, target by target.
 * ReadXml replays Node and Edge elements through addNode and addEdge, taking edge endpoints as
 * node positions.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WbGraph
{
	/// <summary>
	/// Both parameters need a parameterless constructor because addNode, addEdge and ReadXml create
	/// instances through Activator.
	/// </summary>
	public class Graph<TNode, TEdge> : IXmlSerializable
		where TNode : Graph<TNode, TEdge>.Component, INode, new()
		where TEdge : Graph<TNode, TEdge>.Component, IEdge<TNode>, new()
	{
		private bool needsUpdate;
		private List<TNode> nodeList = new List<TNode>();
		private List<TEdge> edgeList = new List<TEdge>();
		private Dictionary<TNode, List<TEdge>> adjacencyLists = new Dictionary<TNode, List<TEdge>>();
		private TEdge[,] adjacencyMatrix = new TEdge[0, 0];

		public Graph()
		{
		}

		public Graph(string name)
		{
			Name = name;
		}

		public string Name { get; set; }

		public List<TNode> Nodes
		{
			// Returns a copy, so adding to or removing from the result leaves the graph unchanged.
			get { return new List<TNode>(nodeList); }
		}

		public List<TEdge> Edges
		{
			get { return new List<TEdge>(edgeList); }
		}

		public TNode addNode()
		{
			needsUpdate = true;
			TNode node = Activator.CreateInstance<TNode>();
			// The ID is the node's position at add time and can repeat until the next rebuild:
			// removing the middle of nodes 0, 1, 2 leaves IDs 0 and 2, and the next node also gets
			// 2.
			node.setID(nodeList.Count);
			node.setGraph(this);
			nodeList.Add(node);
			adjacencyLists.Add(node, new List<TEdge>());
			return node;
		}

		public void removeNode(TNode _node)
		{
			needsUpdate = true;
			List<TEdge> delEdges = null;
			_node.setGraph(null);
			nodeList.Remove(_node);
			if(adjacencyLists.ContainsKey(_node))
			{
				delEdges = adjacencyLists[_node];
				adjacencyLists.Remove(_node);
			}
			// Edges that point into the node are pulled out of other nodes' lists and collected
			// with the node's own outgoing edges.
			foreach(List<TEdge> list in adjacencyLists.Values)
			{
				list.RemoveAll(e =>
				{
					if(e.connectsNode(_node))
					{
						delEdges.Add(e);
						return true;
					}
					return false;
				});
			}
			// These edges are already out of every adjacency list, so removeEdge only detaches
			// them and returns false; the following Remove drops them from edgeList.
			foreach(TEdge edge in delEdges)
			{
				removeEdge(edge);
				edgeList.Remove(edge);
			}
		}

		public bool addEdge(TNode _from, TNode _to, ref TEdge _edge)
		{
			needsUpdate = true;
			if(adjacencyLists.ContainsKey(_from))
			{
				// A caller-supplied edge is reused, which ReadXml relies on to keep the fields it
				// has already read.
				if(_edge == null)
					_edge = Activator.CreateInstance<TEdge>();
				_edge.setGraph(this);
				_edge.setOrigin(_from);
				_edge.setTarget(_to);
				adjacencyLists[_from].Add(_edge);
				_edge.setID(edgeList.Count);
				edgeList.Add(_edge);
				return true;
			}
			_edge = null;
			return false;
		}

		public bool removeEdge(TEdge _edge)
		{
			needsUpdate = true;
			_edge.setGraph(null);
			TNode origin = _edge.getOrigin();
			// Only an edge still listed under its origin is taken out of edgeList; otherwise it
			// stays there, detached from the graph.
			if(origin != null && adjacencyLists.ContainsKey(origin) && adjacencyLists[origin].Contains(_edge))
			{
				adjacencyLists[origin].Remove(_edge);
				edgeList.Remove(_edge);
				return true;
			}
			return false;
		}

		private void checkUpToDate()
		{
			if(needsUpdate)
			{
				updateAdjacency();
				needsUpdate = false;
			}
		}

		private void updateAdjacency()
		{
			// IDs become list positions so that they can index the matrix and so that WriteXml's
			// Origin and Target values match the order in which ReadXml re-adds nodes.
			for(int i = 0; i < nodeList.Count; i++)
				nodeList[i].setID(i);
			for(int i = 0; i < edgeList.Count; i++)
				edgeList[i].setID(i);
			adjacencyMatrix = new TEdge[nodeList.Count, nodeList.Count];
			for(int i = 0; i < nodeList.Count; i++)
				for(int j = 0; j < nodeList.Count; j++)
					adjacencyMatrix[i, j] = null;
			foreach(KeyValuePair<TNode, List<TEdge>> pair in adjacencyLists)
			{
				foreach(TEdge edge in pair.Value)
					adjacencyMatrix[pair.Key.getID(), edge.getTarget().getID()] = edge;
			}
		}

		public List<TEdge> getAdjacentEdges(TNode _node)
		{
			checkUpToDate();
			if(adjacencyLists.ContainsKey(_node))
				return adjacencyLists[_node];
			UnityEngine.Debug.Log("No adjacent edges - should never happen");
			return new List<TEdge>();
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			nodeList.Clear();
			adjacencyLists.Clear();
			adjacencyMatrix = null;
			needsUpdate = true;
			Name = reader.GetAttribute("Name");
			while(reader.Read())
			{
				if(reader.IsStartElement())
				{
					if(reader.Name == "Node")
					{
						TNode node = addNode();
						node.ReadXml(reader);
					}
					if(reader.Name == "Edge")
					{
						TEdge edge = Activator.CreateInstance<TEdge>();
						// Origin and Target are read before the edge's own ReadXml moves the
						// reader on to its child elements.
						int origin = int.Parse(reader.GetAttribute("Origin"));
						int target = int.Parse(reader.GetAttribute("Target"));
						edge.ReadXml(reader);
						addEdge(nodeList[origin], nodeList[target], ref edge);
					}
				}
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			updateAdjacency();
			writer.WriteAttributeString("Name", Name);
			writer.WriteStartElement("Nodes");
			foreach(TNode node in nodeList)
			{
				writer.WriteStartElement("Node");
				node.WriteXml(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteStartElement("Connectivity");
			for(int i = 0; i < nodeList.Count; i++)
			{
				for(int j = 0; j < nodeList.Count; j++)
				{
					if(adjacencyMatrix[i, j] != null)
					{
						TEdge edge = adjacencyMatrix[i, j];
						writer.WriteStartElement("Edge");
						edge.WriteXml(writer);
						writer.WriteEndElement();
					}
				}
			}
			writer.WriteEndElement();
		}

		public class Component
		{
			private Graph<TNode, TEdge> graph;
			private int id;

			public Component()
			{
			}

			public Graph<TNode, TEdge> getGraph()
			{
				return graph;
			}

			public void setGraph(Graph<TNode, TEdge> _graph)
			{
				graph = _graph;
			}

			public int getID()
			{
				return id;
			}

			public void setID(int _id)
			{
				id = _id;
			}

			public XmlSchema GetSchema()
			{
				return null;
			}
		}
	}

	public abstract class Edge<TNode, TEdge> : Graph<TNode, TEdge>.Component, IXmlSerializable, IEdge<TNode>
		where TNode : Graph<TNode, TEdge>.Component, INode, new()
		where TEdge : Graph<TNode, TEdge>.Component, IEdge<TNode>, new()
	{
		protected TNode origin;
		protected TNode target;

		protected Edge()
		{
		}

		public bool connectsNode(TNode _node)
		{
			return origin == _node || target == _node;
		}

		public void setOrigin(TNode _node)
		{
			origin = _node;
		}

		public void setTarget(TNode _node)
		{
			target = _node;
		}

		public TNode getOrigin()
		{
			return origin;
		}

		public TNode getTarget()
		{
			return target;
		}

		public virtual void ReadXml(XmlReader reader)
		{
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			// Graph.WriteXml renumbers before writing, so these IDs are list positions.
			writer.WriteAttributeString("ID", getID().ToString());
			writer.WriteAttributeString("Origin", origin.getID().ToString());
			writer.WriteAttributeString("Target", target.getID().ToString());
		}

		XmlSchema IXmlSerializable.GetSchema()
		{
			return GetSchema();
		}
	}
}
