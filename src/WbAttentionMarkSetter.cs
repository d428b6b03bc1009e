/*
 * Snaps this object onto the surface below it at Start. It casts a ray starting height units back
 * along raycastDirection and moves to the hit point. Its own collider is off during the cast, so
 * the ray cannot hit this object.
 */
using UnityEngine;

public class WbAttentionMarkSetter : MonoBehaviour
{
    public LayerMask layerMask;

    public float height = 5f;

    public Vector3 raycastDirection = Vector3.down;

    public float distance = 10f;

    private void Start()
    {
        base.collider.enabled = false;
        RaycastHit raycastHit;
        if (Physics.Raycast(base.transform.position - this.raycastDirection * this.height, this.raycastDirection, out raycastHit, this.distance, this.layerMask))
        {
            base.transform.position = raycastHit.point;
        }
        base.collider.enabled = true;
    }
}
