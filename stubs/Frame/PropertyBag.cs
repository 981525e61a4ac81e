// Stand-in for the frame's property bag: the named values a frame stores for a DTM in its project, kept in an XML file.
using System.Collections.Generic;
using System.Xml.Linq;
using Jigfdt.COMInterop;

namespace Frame
{
    public class PropertyBag : UCOMIPropertyBag
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public int Count
        {
            get { return values.Count; }
        }

        public void Read(string pszPropName, out object pVar, UCOMIErrorLog pErrorLog)
        {
            // An unknown name just leaves pVar null and pErrorLog unused, while COM's IPropertyBag
            // Read fails for a missing property.
            values.TryGetValue(pszPropName, out pVar);
        }

        public void Write(string pszPropName, ref object pVar)
        {
            values[pszPropName] = pVar;
        }

        public void SaveFile(string path)
        {
            XElement root = new XElement("PropertyBag");
            foreach (KeyValuePair<string, object> value in values)
            {
                root.Add(new XElement("Property", new XAttribute("name", value.Key), value.Value));
            }
            root.Save(path);
        }

        public static PropertyBag LoadFile(string path)
        {
            PropertyBag bag = new PropertyBag();
            foreach (XElement property in XElement.Load(path).Elements("Property"))
            {
                bag.values[(string)property.Attribute("name")] = property.Value;
            }
            return bag;
        }
    }
}
