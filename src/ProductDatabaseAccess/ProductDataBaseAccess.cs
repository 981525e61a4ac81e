// Stand-in for the product database of the installation: its properties are kept in data/ProductDatabase.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ProductDatabaseAccess
{
    /// <summary>
    /// The product database: properties named by a path whose segments are separated by '\',
    /// kept in data\ProductDatabase.xml beside this assembly as
    /// &lt;ProductDatabase&gt;&lt;Property path="Components\Dtms\..."&gt;value&lt;/Property&gt;...
    /// </summary>
    public class ProductDataBaseAccess
    {
        private readonly string databasePath;
        private readonly XmlDocument database = new XmlDocument();

        public ProductDataBaseAccess()
        {
            databasePath = Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(ProductDataBaseAccess).Assembly.Location), "data"), "ProductDatabase.xml");
            if (File.Exists(databasePath))
            {
                database.Load(databasePath);
            }
            else
            {
                database.AppendChild(database.CreateElement("ProductDatabase"));
            }
        }

        /// <summary>
        /// Reads the value of the property; false when the database does not hold it
        /// </summary>
        public bool ReadPropertyValue(string path, ref string value)
        {
            XmlElement property = FindProperty(path);
            if (property != null)
            {
                value = property.InnerText;
            }
            return property != null;
        }

        /// <summary>
        /// Writes the value of the property, adding it when absent; false when the file can't be written
        /// </summary>
        public bool WritePropertyValue(string path, string value)
        {
            lock (database)
            {
                XmlElement property = FindProperty(path);
                if (property == null)
                {
                    property = database.CreateElement("Property");
                    property.SetAttribute("path", path);
                    database.DocumentElement.AppendChild(property);
                }
                property.InnerText = value;
                try
                {
                    database.Save(databasePath);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Values of the direct sub-properties of the property, by their paths
        /// </summary>
        public Dictionary<string, string> GetSubProperties(string path)
        {
            Dictionary<string, string> subProperties = new Dictionary<string, string>();
            string prefix = path.TrimEnd('\\') + "\\";
            foreach (XmlElement property in database.DocumentElement.SelectNodes("Property"))
            {
                string subPath = property.GetAttribute("path");
                if (subPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && subPath.IndexOf('\\', prefix.Length) < 0)
                {
                    subProperties[subPath] = property.InnerText;
                }
            }
            return subProperties;
        }

        /// <summary>
        /// Paths of the direct sub-properties of the property
        /// </summary>
        public List<string> GetSubPropertiesKeys(string path)
        {
            return new List<string>(GetSubProperties(path).Keys);
        }

        private XmlElement FindProperty(string path)
        {
            foreach (XmlElement property in database.DocumentElement.SelectNodes("Property"))
            {
                if (string.Equals(property.GetAttribute("path"), path, StringComparison.OrdinalIgnoreCase))
                {
                    return property;
                }
            }
            return null;
        }
    }
}
