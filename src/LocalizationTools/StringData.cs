/*
 * Holds one string's id, original text and comment, and turns it into an slp row element.
 */
using System.Xml;

namespace LocalizationTools
{
	public class StringData
	{
		string id;
		string orgValue;
		string comment;

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public string OrgValue
		{
			get { return orgValue; }
			set { orgValue = value; }
		}

		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		public XmlElement generateSlpRow(XmlDocument generator)
		{
			// For example, id "A.b", value "Hi" and comment "x" produce <row id="A.b"
			// note="x">Hi</row>.
			return XmlUtils.generateElement(generator, "row", orgValue, new string[] { "id", id, "note", comment });
		}

		public override string ToString()
		{
			return string.Format("Id:{0}, value:{1}, comment:{2}", id, orgValue, comment);
		}
	}
}
