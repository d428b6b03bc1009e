using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The data under Assets/ that the game reads: the texts and the road network.</summary>
public class DataTests
{
	[Fact]
	public void textsLoadAndAKeyResolves()
	{
		Frames.fresh();
		// The administration's Awake sets the data folder and language; texts name the player.
		GameObject go = new GameObject("Administration");
		go.SetActive(false);
		go.AddComponent<WbAdministration>().enabled = false;
		go.AddComponent<WbPlayerManager>();
		go.SetActive(true);
		WbTextManager.loadTexts();

		Assert.Equal("District unlocked", WbTextManager.getText("mapDistrictUnlocked"));
	}

	[Fact]
	public void roadGraphLoadsAsALoopWithOneCrossing()
	{
		Frames.fresh();
		GameObject go = new GameObject("RoadNetwork");
		go.SetActive(false);
		WbRoadNetwork network = go.AddComponent<WbRoadNetwork>();
		network.graphDefinition = Resources.Load("DefaultRoadNetwork") as TextAsset;
		go.SetActive(true);

		List<WbRoadNetwork.Edge> edges = network.getEdges();
		Assert.Equal(4, network.getNodeCount());
		Assert.Equal(4, edges.Count);
		// Every edge leads on to the next one, so cars can drive round.
		foreach (WbRoadNetwork.Edge e in edges) Assert.Single(network.getAdjacentEdges(e.targetNode));
		Assert.Equal(new[] { edges[3] }, network.getCrossingEdges(edges[1]));
		Assert.Equal(new[] { edges[1] }, network.getCrossingEdges(edges[3]));
		Assert.Equal(2, network.crossings.Count);
	}
}
