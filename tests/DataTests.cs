using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The data under Assets/ that the game reads: the road network.</summary>
public class DataTests
{
	[Fact]
	public void roadGraphLoadsAsThreeOneWayRoadsThatEndAndCrossOnce()
	{
		Frames.fresh();
		GameObject go = new GameObject("RoadNetwork");
		go.SetActive(false);
		WbRoadNetwork network = go.AddComponent<WbRoadNetwork>();
		network.graphDefinition = Resources.Load("DefaultRoadNetwork") as TextAsset;
		go.SetActive(true);

		// Each road runs on from node to node and ends where cars leave.
		Assert.Equal(22, network.getNodeCount());
		Assert.Equal(19, network.getEdges().Count);
		Assert.Equal(3, network.getNodes().FindAll(n => network.getAdjacentEdges(n).Count == 0).Count);
		// The road southwards crosses the other two on short edges of crossing 1, each knowing the edges it crosses.
		List<WbRoadNetwork.Edge> crossing = network.getEdges().FindAll(e => e.onCrossing == 1);
		WbRoadNetwork.Edge south = Assert.Single(crossing, e => e.originPos.x == e.targetPos.x);
		crossing.Remove(south);
		Assert.Equal(crossing, network.getCrossingEdges(south));
		Assert.All(crossing, e => Assert.Equal(new[] { south }, network.getCrossingEdges(e)));
	}
}
