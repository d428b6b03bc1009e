using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Saved state of one restorable object in the profile XML.
/// </summary>
public class WbRestorableXmlObject
{
	[XmlAttribute("id")]
	public string id;

	[XmlElement("parameter")]
	public List<WbRestorableXmlParameter> parameter = new List<WbRestorableXmlParameter>();

	public WbRestorableXmlObject()
	{
	}

	public WbRestorableXmlObject(string id, List<WbRestorableXmlParameter> parameter)
	{
		this.id = id;
		this.parameter = parameter;
	}
}
