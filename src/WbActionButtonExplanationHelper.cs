using UnityEngine;

/// <summary>
/// Added to the explained button when registerButton is set: a click on the button ends the
/// explanation through action.buttonPressed. endAction removes it again.
/// </summary>
public class WbActionButtonExplanationHelper : MonoBehaviour
{
	public WbActionButtonExplanation action;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	/// <summary>
	/// NGUI sends OnClick to the clicked button's GameObject.
	/// </summary>
	void OnClick ()
	{
		action.buttonPressed(gameObject);
	}
}
