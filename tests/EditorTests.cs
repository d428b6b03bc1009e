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
	public void roadCrossingSavedAfterAnEdgeIsDeletedLoadsWithItsEdgesIDs()
	{
		WbRoadNetwork network = savedAndLoaded(edited =>
		{
			// Four new nodes in a row: two diagonals crossing at (-150, -150); then the first edge deleted.
			foreach (float[] at in new[] { new[] { -200f, -200f }, new[] { -100f, -100f }, new[] { -200f, -100f }, new[] { -100f, -200f } }) edited.createConnectedNodeAtPosition(new Vector3(at[0], 0f, at[1]));
			Object.DestroyImmediate(find("EditEdge"));
		});
		// The diagonals are edges 18 and 20 of 21.
		WbRoadNetwork.Edge first = network.getEdges()[18], second = network.getEdges()[20];
		Assert.Equal(new[] { 20 }, first.CrossingEdgeIDList);
		Assert.Equal(new[] { 18 }, second.CrossingEdgeIDList);
		Assert.Same(second, Assert.Single(network.getCrossingEdges(first)));
	}
}
