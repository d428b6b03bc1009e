using UnityEngine;

public class WbFinalStageColorComponent : MonoBehaviour
{
  public WbMeshType meshType;

  /// <summary>
  /// Writes one color to every vertex of the mesh instance; only Wall or Roof types change it, any
  /// other type gets white.
  /// </summary>
  public void SetMeshColor(Color wallColor, Color roofColor)
  {
    // The .mesh accessor gives this renderer its own mesh copy, so shared meshes elsewhere keep
    // their colors.
    Mesh mesh = renderer.GetComponent<MeshFilter>().mesh;
    if (mesh != null)
    {
      Color meshColor = new Color(1, 1, 1);
      if (meshType == WbMeshType.Wall)
      {
        meshColor = wallColor;
      }
      if (meshType == WbMeshType.Roof)
      {
        meshColor = roofColor;
      }
      var colors = new Color[mesh.vertices.Length];
      for (int i = 0, vertexCount = mesh.vertices.Length; i < vertexCount; i++)
      {
        colors[i] = meshColor;
      }
      mesh.colors = colors;
    }
  }
}
