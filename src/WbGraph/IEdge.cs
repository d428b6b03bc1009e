/*
 * Generic graph edge contract that is XML-serializable, with a settable and readable origin node
 * and target node.
 */
using System.Xml.Serialization;

namespace WbGraph 
{
	public interface IEdge <TNode> : IXmlSerializable {
		bool connectsNode(TNode _node);
		void setOrigin(TNode _node);
		void setTarget(TNode _node);
		TNode getOrigin();
		TNode getTarget();  
	}
}
