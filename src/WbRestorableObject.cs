using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every object whose state is kept in the current profile. Values are stored as strings
/// through WbUtility.getString and read back with WbUtility.getValue.
/// </summary>
public class WbRestorableObject : MonoBehaviour
{
	/// <summary>
	/// Key of this object in the profile.
	/// </summary>
	public string restorableObjectId = string.Empty;

	private List<WbRestorableXmlParameter> parameters = new List<WbRestorableXmlParameter>();

	/// <summary>
	/// Registers at the current profile. Returns true when saved parameters came back, after
	/// onRestore has read them; false when there is nothing to restore.
	/// </summary>
	public bool registerObject()
	{
		List<WbRestorableXmlParameter> savedParameters = WbProfileManager.registerRestorableObject(this);

		if (savedParameters == null)
			return false;

		parameters = savedParameters;
		onRestore();
		return true;
	}

	public void unregisterObject()
	{
		WbProfileManager.removeRestorableObject(restorableObjectId);
	}

	/// <summary>
	/// Called by the profile when it saves: onStore fills a fresh list, so keys it leaves out are
	/// gone from the save.
	/// </summary>
	public List<WbRestorableXmlParameter> storeObject()
	{
		parameters = new List<WbRestorableXmlParameter>();
		onStore();
		return parameters;
	}

	public void addParameter(string name, object value)
	{
		parameters.Add(new WbRestorableXmlParameter(name, WbUtility.getString(value)));
	}

	/// <summary>
	/// Returns default(T) when no parameter of that name is stored.
	/// </summary>
	public T getParameter<T>(string name)
	{
		foreach (WbRestorableXmlParameter parameter in parameters)
		{
			if (parameter.name == name)
				return (T)WbUtility.getValue(parameter.value, typeof(T));
		}

		return default(T);
	}

	public bool hasParameter(string name)
	{
		foreach (WbRestorableXmlParameter parameter in parameters)
		{
			if (parameter.name == name)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Adds the values to save with addParameter.
	/// </summary>
	public virtual void onStore()
	{
	}

	/// <summary>
	/// Reads the saved values back with getParameter.
	/// </summary>
	public virtual void onRestore()
	{
	}
}
