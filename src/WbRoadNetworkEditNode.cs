using UnityEngine;

/// <summary>
/// Edit handle of one road network node; removing the handle removes the node and its edges from
/// the graph.
/// </summary>
[ExecuteInEditMode()]
public class WbRoadNetworkEditNode : WbRoadNetworkComponent
{
	public WbRoadNetwork.Node targetNode;

	/// <summary>
	/// A click on the handle makes its node the one new nodes and edges start from.
	/// </summary>
	public void OnMouseDown()
	{
		WbRoadNetwork.instance.lastSelectedNode = this;
	}

	/// <summary>
	/// A moved handle carries its position to its node.
	/// </summary>
	public void Update()
	{
		targetNode.position = transform.position;
	}

	public override void removeGraphComponent()
	{
		// Removing the node from its graph also removes the edges into and out of it.
		targetNode.getGraph().removeNode(targetNode);
	}
}
