using UnityEngine;

/// <summary>
/// Edit handle of one road network edge, showing the edge's speed, crossing and turn; removing the
/// handle removes the edge from the graph.
/// </summary>
[ExecuteInEditMode()]
public class WbRoadNetworkEditEdge : WbRoadNetworkComponent
{
	public WbRoadNetwork network;
	public WbRoadNetwork.Edge targetEdge;
	public float maxSpeed;
	public int onCrossing;
	public int turn;

	public override void removeGraphComponent()
	{
		network.getEdges().Remove(targetEdge);
	}
}
