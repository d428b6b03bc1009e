using UnityEngine;

/// <summary>
/// Marks the vehicle that takes concrete; a fill trigger pointing at it lets a mixer pump into it.
/// </summary>
public class WbConcretePumpComponent : MonoBehaviour
{
}
