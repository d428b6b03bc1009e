using System.IO;
using UnityEngine;
using Xunit;
using static Frames;

/// <summary>The editor's scenes as the start builds them: the vehicle editor's move gizmo and the road editor.</summary>
public class EditorTests : ErrorsFail
{
	static GameObject find(string name, int index = 0)
	{
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject))) if (go.name == name && index-- == 0) return go;
		return null;
	}

	[Fact]
	public void dragOnXHandleMovesSelectedPartAlongX()
	{
		fresh();
		StandIn.registerScene("VehicleEditor", EditorScenes.buildVehicleEditor);
		StandIn.loadScene("VehicleEditor");
		run(2);
		GameObject arm = find("Arm"), handle = find("xHandle");
		Vector3 start = arm.transform.localPosition;
		arm.SendMessage("OnMouseDown");
		Input.mousePosition = new Vector3(640f, 300f, 0f);
		handle.SendMessage("OnMouseDown");
		Input.mousePosition = new Vector3(740f, 300f, 0f);
		run(2);
		handle.SendMessage("OnMouseUp");
		Vector3 moved = arm.transform.localPosition;
		Input.mousePosition = new Vector3(900f, 300f, 0f);
		run(2);

		Assert.True(moved.x > start.x + 1f);
		Assert.Equal(new Vector3(moved.x, start.y, start.z), arm.transform.localPosition);
		Assert.Equal(moved, find("Gizmo").transform.position);
	}

	/// <summary>The road editor on a copy of the road network file: edited and saved, then started again from the saved file.</summary>
	static WbRoadNetwork savedAndLoaded(System.Action<WbRoadNetwork> edit)
	{
		fresh();
		string data = StandIn.dataPath;
		StandIn.dataPath = Path.Combine(StandIn.persistentDataPath, "Assets");
		try
		{
			Directory.CreateDirectory(Path.Combine(StandIn.dataPath, "Resources"));
			File.Copy(Path.Combine(data, "Resources", "DefaultRoadNetwork.xml"), Path.Combine(StandIn.dataPath, "Resources", "DefaultRoadNetwork.xml"));
			StandIn.registerScene("RoadEditor", EditorScenes.buildRoadEditor);
			StandIn.loadScene("RoadEditor");
			run(2);
			edit(WbRoadNetwork.instance);
			WbRoadNetwork.instance.saveGraph();
			restart();
			StandIn.loadScene("RoadEditor");
			return WbRoadNetwork.instance;
		}
		finally { StandIn.dataPath = data; }
	}

	[Fact]
	public void editedRoadNetworkIsSavedToItsFileAndLoadsAgain()
	{
		WbRoadNetwork network = savedAndLoaded(edited =>
		{
			// From node 0 a detour of two new nodes to node 1, the direct edge 0 -> 1 deleted, the
			// detour's second node moved.
			find("EditNode").SendMessage("OnMouseDown");
			edited.createConnectedNodeAtPosition(new Vector3(-150f, 0f, -250f));
			edited.createConnectedNodeAtPosition(new Vector3(-100f, 0f, -250f));
			edited.createNewEdgeForClosestNode(new Vector3(-101f, 0f, -299f));
			Object.DestroyImmediate(find("EditEdge"));
			run(1);
			find("EditNode", 23).transform.position = new Vector3(-105f, 0f, -250f);
			run(1);
			// The new edge knows its end nodes before any reload, as cars read them.
			Assert.Equal(edited.getNodes()[1], edited.getEdges()[20].targetNode);
		});
		Assert.Equal(24, network.getNodeCount());
		Assert.Equal(21, network.getEdgeCount());
		Assert.Equal(new Vector3(-105f, 0f, -250f), network.getNodes()[23].position);
		// Cars drive from 0 over the detour to 1 and on.
		WbRoadNetwork.Node at = network.getNodes()[0];
		foreach (int next in new int[] { 22, 23, 1, 2 }) Assert.Equal(network.getNodes()[next], at = Assert.Single(network.getAdjacentEdges(at)).targetNode);
	}

	[Fact]
	public void roadDrawnOnFromANodeAndSavedOnceLoadsWithItsCrossingAndTheShippedOne()
	{
		WbRoadNetwork network = savedAndLoaded(edited =>
		{
			// The first edge deleted; from the node at -100/-300 a road across the westbound lane.
			Object.DestroyImmediate(find("EditEdge"));
			find("EditNode", 1).SendMessage("OnMouseDown");
			edited.createConnectedNodeAtPosition(new Vector3(-75f, 0f, -340f));
		});
		// Each edge lists the IDs of the edges it crosses, as cars compare them.
		Assert.All(network.getEdges(), e => Assert.Equal(network.getCrossingEdges(e).ConvertAll(c => c.id), e.CrossingEdgeIDList));
		WbRoadNetwork.Edge road = network.getEdges().Find(e => e.targetPos == new Vector3(-75f, 0f, -340f));
		Assert.Equal(new Vector3(-50f, 0f, -320f), Assert.Single(network.getCrossingEdges(road)).originPos);
		// The road southwards still crosses both lanes.
		System.Collections.Generic.List<WbRoadNetwork.Edge> crossing = network.getEdges().FindAll(e => e.onCrossing == 1);
		WbRoadNetwork.Edge south = Assert.Single(crossing, e => e.originPos.x == e.targetPos.x);
		crossing.Remove(south);
		Assert.Equal(crossing, network.getCrossingEdges(south));
	}
}
