using UnityEngine;

/// <summary>
/// Marker component with no behaviour; endAction removes it from the button when registerButton is
/// set.
/// </summary>
public class WbActionButtonExplanationHelper : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
