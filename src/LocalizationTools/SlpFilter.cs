/*
 * Adds a "pixels" attribute of 400 to every row of every source whose class is not
 * TNetResourceSource in an slp XML document. The document is loaded from a file or taken as given,
 * then returned after it has been changed in place.
 */
using System.Xml;

namespace LocalizationTools
{
	public class SlpFilter
	{
		ConstraintsHandler constraintsHandler;
		XmlDocument document
			= new XmlDocument();

		public SlpFilter(string file)
		{
			this.constraintsHandler = new ConstraintsHandler();

			document.Load(file);

		}

		public SlpFilter(XmlDocument doc)
		{
			document = doc;
		}

		public XmlDocument AddPixelConstraint()
		{

			XmlNodeList nl = document.SelectNodes("/document/lang");

			XmlNode language = nl[nl.Count - 1];

			XmlNodeList nodes =
				document.SelectNodes("/document/source[not(@class='TNetResourceSource')]/row");
			foreach (XmlNode node in nodes)
			{
				// Every row gets the same limit of 400, whatever its text.
				int value = 400;
				AddMaxPixel(node, document, value);
			}

			return document;
		}

		void AddMaxPixel(XmlNode singleString, XmlDocument nodeGenerator, int nbPixel)
		{
			XmlAttribute attr = nodeGenerator.CreateAttribute("pixels");
			attr.Value = nbPixel.ToString();
			// XmlAttributeCollection.Append replaces an existing attribute of the same name, so
			// running the filter again leaves one pixels attribute per row.
			singleString.Attributes.Append(attr);
		}
	}
}
