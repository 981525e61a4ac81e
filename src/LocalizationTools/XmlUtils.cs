/*
 * Helpers for building and editing slp XML. They create elements with name/value attribute pairs,
 * delete or flag nodes selected by an XPath, and build the definition block for a text source.
 * Each selection helper returns how many nodes the XPath matched.
 */
using System;
using System.Xml;

namespace LocalizationTools
{
	internal class XmlUtils
	{

		public static XmlElement generateElement(XmlDocument generator, string name, string text = null, params string[] attrs)
		{
			if (generator == null)
			{
				throw new ArgumentNullException("Generator can not be null");
			}

			if (name == null || name.Trim().Length == 0)
			{
				throw new ArgumentNullException("Element name can not be null or empty");
			}

			// Attributes come as name, value pairs, so an odd count is rejected before any element
			// is created.
			if (attrs != null && (attrs.Length % 2) != 0)
			{
				throw new ArgumentNullException("attrs param length must be odd");
			}

			XmlElement element = generator.CreateElement(name);
			System.Collections.IEnumerator it = attrs.GetEnumerator();
			while (it.MoveNext())
			{
				string attrName = (string)it.Current;
				// The second MoveNext moves to the value that pairs with the name just read.
				it.MoveNext();
				string attrValue = (string)it.Current;
				element.SetAttribute(attrName, attrValue);
			}

			if (text != null)
			{
				element.AppendChild(generator.CreateTextNode(text));
			}
			return element;
		}

		public static XmlAttribute generateAttribute(XmlDocument generator, string name, string value)
		{
			XmlAttribute attr = generator.CreateAttribute(name);
			attr.Value = value;
			return attr;
		}

		public static int removeNodes(XmlDocument doc, string criteria)
		{
			XmlNodeList nodes = doc.SelectNodes(criteria);
			// The count is read before any removal, so it is the number of nodes matched.
			int nbRemovedNodes = nodes.Count;
			foreach (XmlNode node in nodes)
			{
				node.SelectNodes("ancestor::source/@name");

				XmlAttribute attribute = node.Attributes["name"];
				if (attribute == null)
				{
					attribute = node.Attributes["id"];
				}

				(node.ParentNode).RemoveChild(node);
			}
			return nbRemovedNodes;
		}

		public static int excludeNodes(XmlDocument doc, string criteria)
		{
			XmlNodeList nodes = doc.SelectNodes(criteria);
			int nbNodes = nodes.Count;
			foreach (XmlNode node in nodes)
			{
				XmlAttribute excludeAttr = doc.CreateAttribute("excluded");
				excludeAttr.Value = "1";
				// Append replaces an existing excluded attribute, so a node excluded twice still
				// has a single attribute with value 1.
				node.Attributes.Append(excludeAttr);
			}
			return nbNodes;
		}

		public static int includeExcludeNodes(XmlDocument doc, string criteria)
		{
			XmlNodeList nodes = doc.SelectNodes(criteria);
			int nbNodes = nodes.Count;
			foreach (XmlNode node in nodes)
			{
				// Only nodes that already carry an excluded attribute are reset to "0", but the
				// returned count covers every matched node.
				if (node.Attributes["excluded"] != null)
				{
					node.Attributes["excluded"].Value = "0";
				}
			}
			return nbNodes;
		}

		public static XmlNode textSourceDefinition(XmlDocument doc)
		{
			XmlElement definition = XmlUtils.generateElement(doc, "definition", null);

			definition.AppendChild(XmlUtils.generateElement(doc, "item", null, "type", "ctContext"));

			// The verbatim "\\t" gives the attribute a backslash followed by t, two characters,
			// not a tab; the same holds for the sequences in the comment item.
			definition.AppendChild(XmlUtils.generateElement(doc, "item", null, "type", "ctText", "before", "\\t"));

			definition.AppendChild(XmlUtils.generateElement(doc, "item", null, "type", "ctComment", "before", "\\t", "after", "\\n|\\n\\r|\\z", "stringitem", "1"));

			return definition;
		}
	}
}
