/*
 * Builds an absolute XPath with a position on each step, for an element or attribute, by walking
 * up from the node to its document. BuildXPath adds one step for each ancestor and asks
 * FindElementIndex for each element's 1-based position among its same-named siblings. It can also
 * put a prefix on element names, using a map from namespace URI to prefix. When a map is given,
 * any XPath query that uses the string must bind the same prefixes.
 */
namespace TerminologyChecker
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// The XML utils.
    /// </summary>
    public static class XmlUtils
    {
        /// <summary>
        /// Builds the xpath.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="namespaces">The namespaces.</param>
        public static string BuildXPath(XmlNode node, IDictionary<string, string> namespaces = null)
        {
            // Steps are inserted at position 0 because the walk goes upward, so the innermost step
            // is added first and ends up last.
            StringBuilder builder = new StringBuilder();
            while (node != null)
            {
                switch (node.NodeType)
                {
                    case XmlNodeType.Attribute:
                        // Attributes get no prefix and no index, and the walk goes on from the
                        // owning element. For example, a code attribute on the second entry under
                        // the root gives /ClinicalDocument[1]/entry[2]/@code.
                        builder.Insert(0, "/@" + node.LocalName);
                        node = ((XmlAttribute)node).OwnerElement;
                        break;
                    case XmlNodeType.Element:
                        int index = FindElementIndex((XmlElement)node);
                        string nameSpaceString = string.Empty;
                        if (namespaces != null)
                        {
                            // Elements whose namespace URI is not in the map are written without a
                            // prefix. With the map {urn:hl7-org:v3 → x}, the root becomes
                            // /x:ClinicalDocument[1].
                            if (namespaces.ContainsKey(node.NamespaceURI))
                            {
                                nameSpaceString = namespaces[node.NamespaceURI] + ":";
                            }
                        }

                        builder.Insert(0, "/" + nameSpaceString + node.LocalName + "[" + index.ToString() + "]");
                        node = node.ParentNode;
                        break;
                    // Reaching the document node ends the walk. A detached node runs out of
                    // parents instead and reaches the exception after the loop.
                    case XmlNodeType.Document:
                        return builder.ToString();
                    // Text, comment and all other node types are rejected.
                    default:
                        throw new ArgumentException("Only elements and attributes are supported");
                }
            }

            throw new ArgumentException("Node was not in a document");
        }

        /// <summary>
        /// Finds the index of the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The index.</returns>
        /// <exception cref="System.ArgumentException">Couldn't find element within parent</exception>
        private static int FindElementIndex(XmlElement element)
        {
            XmlNode parentNode = element.ParentNode;
            // A well-formed document has exactly one root element, so its position is 1. An element
            // with no parent stands alone too, and BuildXPath then runs out of parents.
            if (parentNode is XmlDocument || parentNode == null)
            {
                return 1;
            }

            XmlElement parent = (XmlElement)parentNode;
            int index = 1;
            foreach (XmlNode candidate in parent.ChildNodes)
            {
                // Only element children with the same local name and namespace are counted, which
                // gives XPath's 1-based position. For example, the third 'entry' sibling returns 3.
                if (candidate is XmlElement && candidate.LocalName == element.LocalName && candidate.NamespaceURI == element.NamespaceURI)
                {
                    if (candidate == element)
                    {
                        return index;
                    }

                    index++;
                }
            }

            throw new ArgumentException("Couldn't find element within parent");
        }
    }
}
