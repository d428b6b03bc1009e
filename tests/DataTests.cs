using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The data under Assets/ that the game reads: the road network.</summary>
public class DataTests
{
	[Fact]
	public void roadGraphLoadsAsTwoOneWayRoadsThatEndWithoutCrossings()
	{
		Frames.fresh();
		GameObject go = new GameObject("RoadNetwork");
		go.SetActive(false);
		WbRoadNetwork network = go.AddComponent<WbRoadNetwork>();
		network.graphDefinition = Resources.Load("DefaultRoadNetwork") as TextAsset;
		go.SetActive(true);

		// Each road runs on from node to node and ends where cars leave.
		Assert.Equal(14, network.getNodeCount());
		Assert.Equal(12, network.getEdges().Count);
		Assert.Equal(2, network.getNodes().FindAll(n => network.getAdjacentEdges(n).Count == 0).Count);
		Assert.All(network.getEdges(), e => Assert.Equal(0, e.onCrossing));
	}
}
