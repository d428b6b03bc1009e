/*
 * Graph node contract that is XML-serializable and exposes a Vector3 position.
 */
using System.Xml.Serialization;

namespace WbGraph 
{
	public interface INode : IXmlSerializable {
		UnityEngine.Vector3 getPosition();
	}
}
