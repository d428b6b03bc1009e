using UnityEngine;

/// <summary>
/// Edit handle of one road network node; removing the handle removes the node and its edges from
/// the graph.
/// </summary>
[ExecuteInEditMode()]
public class WbRoadNetworkEditNode : WbRoadNetworkComponent
{
	public WbRoadNetwork.Node targetNode;

	public override void removeGraphComponent()
	{
		foreach (WbRoadNetwork.Edge edge in WbRoadNetwork.instance.getAdjacentEdges(targetNode))
		{
			WbRoadNetwork.instance.getEdges().Remove(edge);
		}
		WbRoadNetwork.instance.getNodes().Remove(targetNode);
	}
}
