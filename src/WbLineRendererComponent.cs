/*
 * Draws a line through the positions of the objects in linePos. Awake creates the LineRenderer.
 * initComponent and resetComponent only raise a flag, so LateUpdate copies the positions once,
 * while updateComponent redraws on every call when showLines is set. WbParentComponent fills
 * linePos and empties it through clearLineRenderer.
 */
using UnityEngine;

public class WbLineRendererComponent : WbVehicleComponent
{
    public Material material;
    public GameObject[] linePos;
    public bool showLines;
    public LineRenderer lineRenderer;

    private bool resetPositions;

    public void Awake()
    {
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.SetWidth(0.03f, 0.03f);
        if (linePos != null)
        {
            lineRenderer.SetVertexCount(linePos.Length);
        }
        lineRenderer.material = material;
    }

    public void LateUpdate()
    {
        // One-shot refresh: the flag is cleared after the copy, so positions are not tracked
        // afterwards unless showLines drives updateComponent.
        if (resetPositions)
        {
            if (linePos != null)
            {
                lineRenderer.SetVertexCount(linePos.Length);
                for (int i = 0; i < linePos.Length; i++)
                {
                    lineRenderer.SetPosition(i, linePos[i].transform.position);
                }
            }
            resetPositions = false;
        }
    }

    public override void initComponent()
    {
        resetPositions = true;
    }

    public override void updateComponent()
    {
        if (showLines && linePos != null)
        {
            lineRenderer.SetVertexCount(linePos.Length);
            for (int i = 0; i < linePos.Length; i++)
            {
                lineRenderer.SetPosition(i, linePos[i].transform.position);
            }
        }
    }

    public override void resetComponent()
    {
        resetPositions = true;
    }

    public void clearLineRenderer()
    {
        // With an empty array both update paths loop zero times, so the line stays empty until
        // linePos is replaced.
        lineRenderer.SetVertexCount(0);
        linePos = new GameObject[0];
    }
}
