// Stand-in for the DebugDraw helper script: debug drawing in the scene view; there is nothing to draw on.
using UnityEngine;

public static class DebugDraw
{
	public static void DrawSphere(Vector3 position, float radius, Color color) { }
}
