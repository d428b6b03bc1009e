/*
 * Holds an LODGroup reference for other code to read. It has no behaviour of its own.
 */
using UnityEngine;

public class WbUpright : MonoBehaviour
{
	public LODGroup lodGroup;
}
