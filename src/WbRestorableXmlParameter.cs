using System.Xml.Serialization;

/// <summary>
/// One saved value, written as text by WbUtility.getString.
/// </summary>
public class WbRestorableXmlParameter
{
	[XmlAttribute("name")]
	public string name;

	[XmlAttribute("value")]
	public string value;

	public WbRestorableXmlParameter()
	{
	}

	public WbRestorableXmlParameter(string name, string value)
	{
		this.name = name;
		this.value = value;
	}
}
