/*
 * Tiles the texture along z by the object's local z scale, on an instanced material.
 */
using UnityEngine;

public class WbWarningTapeMaterial : MonoBehaviour 
{
  public void Start()
  {
    MeshRenderer r = GetComponent<MeshRenderer>();
    r.material.mainTextureScale = new Vector2(1.0f, r.transform.localScale.z);
  }
}
