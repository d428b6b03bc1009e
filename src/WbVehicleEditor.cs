using UnityEngine;

/// <summary>
/// Holds the global selection that the gizmo and handles work on.
/// </summary>
public class WbVehicleEditor : MonoBehaviour {

    /// <summary>
    /// Null means no selection. The gizmo hides itself and the handles ignore clicks.
    /// </summary>
    public static GameObject selectedObject = null;

    /// <summary>
    /// A click on a part that carries this script selects it.
    /// </summary>
    public void OnMouseDown() {
        selectedObject = this.gameObject;
    }

}
