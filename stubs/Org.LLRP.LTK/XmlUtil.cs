// Stand-in for the LLRP toolkit's XmlUtil: child lookups for the XML form of LLRP messages and parameters.
// Written from the callers in this project. Elements are matched by local name, since the extension writes its
// elements under several namespace URIs for the same prefix.
using System.Collections;
using System.Linq;
using System.Xml;

namespace Org.LLRP.LTK.LLRPV1.DataType
{
    public static class XmlUtil
    {
        /// <summary>Inner text of the first child element named <paramref name="name"/>; null when there is none.</summary>
        public static string GetNodeValue(XmlNode node, string name)
        {
            XmlNode child = Children(node).FirstOrDefault(c => c.LocalName == name);
            return child?.InnerText;
        }

        /// <summary>Value of the attribute <paramref name="name"/>; null when there is none.</summary>
        public static string GetNodeAttrValue(XmlNode node, string name)
        {
            return node.Attributes?[name]?.Value;
        }

        /// <summary>Child elements named <paramref name="name"/>.</summary>
        public static XmlNodeList GetXmlNodes(XmlNode node, string name, XmlNamespaceManager nm)
        {
            return node.SelectNodes("*[local-name()='" + name + "']");
        }

        /// <summary>Child elements whose name is not one of <paramref name="excluded"/>; null when there are none.</summary>
        public static ArrayList GetXmlNodeCustomChildren(XmlNode node, string[] excluded, XmlNamespaceManager nm)
        {
            ArrayList children = new ArrayList(Children(node).Where(c => !excluded.Contains(c.LocalName)).ToList());
            return children.Count == 0 ? null : children;
        }

        private static System.Collections.Generic.IEnumerable<XmlNode> Children(XmlNode node)
        {
            return node.ChildNodes.Cast<XmlNode>().Where(c => c.NodeType == XmlNodeType.Element);
        }
    }
}
