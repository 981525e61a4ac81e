/*
 * Exposes an XmlDocument to COM clients, which can load, save and read markup through it. .NET
 * callers such as ComponentInstaller take the underlying document through GetXmlDocument.
 */
using System.Xml;
using System.Runtime.InteropServices;

namespace Consistency
{
    /// <summary>
    /// Wrapper for XML DOCUMENT
    /// </summary>
    /// 
    [ComVisible(true)]
    public class XmlDocumentCom
    {
        private readonly XmlDocument DocXml;
        // ===========================================================
        public XmlDocumentCom() 
        {
            DocXml = new XmlDocument();
            // With no resolver set, external resources such as DTDs referenced by loaded markup
            // are not fetched.
            DocXml.XmlResolver = null;
        }

        // ===========================================================
        public void Load(string fileToLoad)
        {
            DocXml.Load(fileToLoad);
        }

        // ===========================================================
        public void LoadXml(string xmlToLoad)
        {
            DocXml.LoadXml(xmlToLoad);
        }

        // ===========================================================
        public void Save(string fileToSave)
        {
            DocXml.Save(fileToSave);
        }

        // ===========================================================
        public XmlDocument GetXmlDocument ()
        {
            // Returns the wrapped instance itself, so changes made to it show in this wrapper.
            return DocXml;
        }

        // ===========================================================
        public string InnerXml()
        {
            return DocXml.InnerXml;
        }
    }
}
