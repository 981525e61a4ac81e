/*
 * Collects, for a fixed set of attribute names, the values those attributes take on every node
 * that matches an XPath under a parent node.
 */
using System.Collections.Generic;
using System.Xml;

namespace SYSATIX.PrintManager.Architecture
{
  public static class Utilities
  {
    /// <summary>
    /// Each requested name maps to a list with one entry per matched node, in the order SelectNodes
    /// returns them, and null where a node lacks the attribute, so all lists have the same length.
    /// For example, two matches where only the second carries the attribute give [null, "x"]. A
    /// repeated name in attributeNames makes Dictionary.Add throw.
    /// </summary>
    public static IDictionary<string, IList<string>> _GetXmlNodeAttributesValues(XmlNode parentNode, string nodeName, string[] attributeNames)
    {
      Dictionary<string, IList<string>> results = new Dictionary<string, IList<string>>();
      int nbAttributeNames = attributeNames.Length;
      for (int i = 0; i < nbAttributeNames; i++)
      {
        results.Add(attributeNames[i], new List<string>());
      }

      XmlNodeList foundNodes = parentNode.SelectNodes(nodeName);
      int nbFoundNodes = foundNodes.Count;
      for (int i = 0; i < nbFoundNodes; i++)
      {
        XmlNode foundNode = foundNodes[i];
        XmlAttributeCollection attributes = foundNode.Attributes;
        for (int j = 0; j < nbAttributeNames; j++)
        {
          string attributeName = attributeNames[j];

          XmlAttribute foundAttribute = attributes[attributeName];
          if (foundAttribute != null)
          {
            results[attributeName].Add(foundAttribute.Value);
          }
          else
          {
            results[attributeName].Add(null);
          }
        }
      }

      return results;
    }
  }
}
