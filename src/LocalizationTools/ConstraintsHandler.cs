/*
 * Loads data\constraints.xml from the folder that holds the running executable and keeps the
 * parsed document in a field.
 */
namespace LocalizationTools
{
	/* Constraints List */
	public class ConstraintsHandler
	{
		/* xml <Constraints><Constrain>Sting containing the relevant attribute</Constrain></Constraints> */
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		public ConstraintsHandler()
		{	
			doc.XmlResolver = null;
			// The constructor throws if that file is missing or is not well-formed XML.
			doc.Load(new System.IO.DirectoryInfo(System.Windows.Forms.Application.ExecutablePath).Parent.FullName + "\\data\\constraints.xml");	
		}
		public bool isConstrained(string context)
		{
		
			return true;
		}
	}
}
