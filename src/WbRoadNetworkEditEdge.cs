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

	/// <summary>
	/// The values set on the handle carry to its edge.
	/// </summary>
	public void Update()
	{
		targetEdge.maxSpeed = maxSpeed;
		targetEdge.onCrossing = onCrossing;
		targetEdge.turn = turn;
	}

	public override void removeGraphComponent()
	{
		// An edge removed with its node has no graph left.
		if(targetEdge.getGraph() != null)
			targetEdge.getGraph().removeEdge(targetEdge);
	}
}
