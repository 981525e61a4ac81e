using System.Xml;
using System.Xml.Schema;

namespace ArchitectureLayer.Architecture.Shared
{
	/// <summary>
	/// Utility methods Xml gester from.
	/// </summary>
	internal class XmlUtils
	{
		/// <summary>
		/// Exception message to use when an attribute is not set in an element that requires it.
		/// </summary>
		private const string _EXCEPTION_ELEMENT_ATTRIBUTE_NOT_SET = "%1 : attribute %2 not set";

        /// <summary>
        /// Returns the attribute or throws a XmlSchemaValidationException is it is empty.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
		public static string GetSafeAttribute(XmlElement element, string attributeName)
		{
			string safeAttribute = element.GetAttribute(attributeName);
			// GetAttribute returns an empty string for a missing attribute, so a missing and an
			// empty attribute both throw.
			if (safeAttribute.Equals(string.Empty))
			{
				throw new XmlSchemaValidationException(_EXCEPTION_ELEMENT_ATTRIBUTE_NOT_SET.Replace("%1", element.OuterXml).Replace("%2", attributeName));
			}
			return safeAttribute;
		}
	}
}
