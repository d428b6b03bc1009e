/*
 * Draws editor gizmos: a black polyline through sampled Bezier points, and a straight graph edge
 * with chevron arrowheads at its midpoint and at its target.
 */
using UnityEngine;

public class GraphDrawer {
  public static void drawBezier(Vector3 start, Vector3 end, Vector3 controlA, Vector3 controlB, int stepCount) {
    Gizmos.color = new Color();
    Gizmos.color = Color.black;
    
    // The parameter order differs here: BezierTools takes controlA and controlB before end.
    Vector3[] steps = BezierTools.calculateSteps(start, controlA, controlB, end, stepCount);
    
    for(int i=1;i<=stepCount;i++) {
      Gizmos.DrawLine(steps[i-1], steps[i]);
    }
  }

  public static void drawEdge<TNode>(WbGraph.IEdge<TNode> edge, float size, Color edgeColor, int crossNumber, bool drawCube = false, float arrowSize = 1f) where TNode:WbGraph.INode {
    Vector3 a = edge.getOrigin().getPosition();
    Vector3 b = edge.getTarget().getPosition();

    Gizmos.color = edgeColor;
    Gizmos.DrawLine(a, b);

    Vector3 dir = b - a;
    Vector3 m = a + dir / 2;

    if(drawCube) {
      if(crossNumber != 0) {
        Gizmos.color = Color.cyan;
      } else {
        Gizmos.color = edgeColor;
      }
      Gizmos.DrawCube(m, new Vector3(size, size, size));
    }

    // Horizontal perpendicular to the edge; each arrow line runs back along the edge and out to
    // one side, forming a chevron that points toward the target.
    Vector3 normal = Vector3.Cross(dir.normalized, Vector3.up);

    Gizmos.DrawLine(m, m + (normal.normalized - dir.normalized)*arrowSize);
    Gizmos.DrawLine(m, m + (-normal.normalized - dir.normalized)*arrowSize);
    Gizmos.DrawLine(b, b + (normal.normalized - dir.normalized)*arrowSize);
    Gizmos.DrawLine(b, b + (-normal.normalized - dir.normalized)*arrowSize);
  }
}
