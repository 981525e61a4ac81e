/*
 * Serves as the shared base for XML serializers of configurations: each instance carries a name,
 * the element name it reads and writes, the attribute holding an item id, and a context bundling
 * the XmlDocument, a parameters-manager port and an optional model descriptor. A serializer can
 * keep a list of other serializers and, given a node, pick the first registered one whose CanLoad
 * accepts it, so registration order decides which serializer handles a node. CanLoad matches
 * elements by name, ReadItemId reads the id attribute, and the Create helpers build nodes from the
 * context's document so they can be inserted into it.
 */
using System.Collections.Generic;
using System.Xml;

using ParametersManager.Architecture;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Valorizations.Serializers
{
    /// <summary>
    /// Base class of the serializers; contains a list of registered Serializer that can be used to serialize and deserialize a configuration
    /// </summary>
    internal class Serializer
    {
        #region SerializationContext
        /// <summary>
        /// Mutable holder behind ISerializationContext; the two-argument constructor leaves
        /// ModelDescriptor null until the setter is used.
        /// </summary>
        public class SerializationContext : ISerializationContext
        {
            private ModelDescriptor modelDescriptor;
            private IParametersManagerPort parametersManagerPort;
            private XmlDocument xmlDocument;

            public SerializationContext(XmlDocument myXmlDocument, IParametersManagerPort myParameterManagerPort)
            {
                this.xmlDocument = myXmlDocument;
                this.parametersManagerPort = myParameterManagerPort;
            }

            public SerializationContext(XmlDocument myXmlDocument, IParametersManagerPort myParameterManagerPort, ModelDescriptor myModelDescriptor)
            {
                this.xmlDocument = myXmlDocument;
                this.parametersManagerPort = myParameterManagerPort;
                this.modelDescriptor = myModelDescriptor;
            }

            #region ParameterManagerPort

            public IParametersManagerPort ParameterManagerPort
            {
                get
                {
                    return this.parametersManagerPort;
                }
                set
                {
                    this.parametersManagerPort = value;
                }
            }
            #endregion

            #region ModelDescriptor

            public ModelDescriptor ModelDescriptor
            {
                get
                {
                    return this.modelDescriptor;
                }
                set
                {
                    this.modelDescriptor = value;
                }
            }
            #endregion

            #region XmlDocument

            public XmlDocument XmlDocument
            {
                get
                {
                    return this.xmlDocument;
                }
                set
                {
                    this.xmlDocument = value;
                }
            }
            #endregion
        }

        #endregion

        #region ISerializationContext
        /// <summary>
        /// Exposes only getters, which is the view serializers receive through Context.
        /// </summary>
        public interface ISerializationContext
        {
            IParametersManagerPort ParameterManagerPort { get; }

            ModelDescriptor ModelDescriptor { get; }

            XmlDocument XmlDocument { get; }
        }
        #endregion

        #region lockObject
        /// <summary>
        /// Guards reads of serializerName, serializerXmlNodeName and itemXmlAttributeName in Name,
        /// CanLoad and ReadItemId.
        /// </summary>
        protected object lockObject = new object();
        #endregion

        #region serializerName
        protected readonly string serializerName = string.Empty;
        #endregion

        #region constructor
        protected Serializer(string myName, ISerializationContext mySerializationContext)
        {
            lock (this.lockObject)
            {
                this.serializerName = myName;
                // The context field is readonly, so it is fixed here for the serializer's
                // lifetime; every Create helper goes through it, and a null context makes them
                // throw.
                this.serializationContext = mySerializationContext;
            }
        }
        #endregion

        #region Context

        protected ISerializationContext Context
        {
            get
            {
                return this.serializationContext;
            }
        }

        #endregion

        #region registeredSerializers
        /// <summary>
        /// Each serializer has its own list, filled through RegisterSerializator, and the order of
        /// registration is the search order of FindMatchingRegisteredSerializer.
        /// </summary>
        private readonly IList<Serializer> registeredSerializers = new List<Serializer>();
        #endregion

        #region serializationContext
        private readonly ISerializationContext serializationContext;
        #endregion

        #region FindRegisteredSerializer

        /// <summary>
        /// Finds the matching <see cref="Serializer" /> among serializers stored in
        /// the registered list using the <see cref="Serializer.CanLoad" /> method of
        /// each <see cref="Serializer" />.
        /// </summary>
        /// <param name="xmlNode">A <see cref="XmlNode" />.</param>
        protected Serializer FindMatchingRegisteredSerializer(XmlNode xmlNode)
        {
            // Returns the first match in registration order, or null when the node is null or no
            // serializer accepts it. Example: if A and B both accept element "x" and A was
            // registered first, A is returned.
            Serializer result = null;
            if (xmlNode != null)
            {
                foreach (Serializer serializer in this.registeredSerializers)
                {
                    bool canLoad = serializer.CanLoad(xmlNode);
                    if (canLoad)
                    {
                        result = serializer;
                        break;
                    }
                }
            }
            return result;
        }

        #endregion

        #region RegisterSerializator

        /// <summary>
        /// Stores a <see cref="Serializer" /> into a list of <see cref="Serializer" />.
        /// </summary>
        /// <param name="serializer">A <see cref="Serializer" />.</param>
        protected void RegisterSerializator(Serializer serializer)
        {
            // Null and an already registered instance are ignored; List.Contains compares with
            // Equals, which is reference equality unless a subclass overrides it.
            if (serializer != null)
            {
                bool contains = this.registeredSerializers.Contains(serializer);
                if (!contains)
                {
                    this.registeredSerializers.Add(serializer);
                }
            }
        }
        #endregion

        #region Name

        public virtual string Name
        {
            get
            {
                string result;
                lock (this.lockObject)
                {
                    result = this.serializerName;
                }
                return result;
            }
        }

        #endregion Name

        #region serializerXmlNodeName
        /// <summary>
        /// Empty by default, which makes CanLoad return false for every node until a subclass sets
        /// it.
        /// </summary>
        protected string serializerXmlNodeName = string.Empty;
        #endregion

        #region SerializerXmlNodeName

        protected string SerializerXmlNodeName
        {
            get
            {
                return this.serializerXmlNodeName;
            }
            set
            {
                this.serializerXmlNodeName = value;
            }
        }

        #endregion SerializerXmlNodeName

        #region itemXmlAttributeName
        /// <summary>
        /// Empty by default, which makes ReadItemId return null.
        /// </summary>
        protected string itemXmlAttributeName = string.Empty;
        #endregion

        #region ItemXmlAttributeName

        protected string ItemXmlAttributeName
        {
            get
            {
                return this.itemXmlAttributeName;
            }
            set
            {
                this.itemXmlAttributeName = value;
            }
        }

        #endregion ItemXmlAttributeName

        #region CanLoad

        /// <summary>
        /// Gives a boolean indicating whether a xmlNode can be loaded using this serializer
        /// </summary>
        /// <param name="xmlNode"> A <see cref="XmlNode" /></param>
        /// <returns>true if the xmlNode can be loaded using this serializer, false otherwise.</returns>
        public virtual bool CanLoad(XmlNode xmlNode)
        {
            bool result = false;
            lock (this.lockObject)
            {
                if (xmlNode != null)
                {
                    // An empty or null element name means this serializer loads nothing.
                    // xmlNode.Name includes any namespace prefix and string.Equals compares
                    // ordinally, so "p:Config" does not match "Config" and case must match
                    // exactly.
                    bool canRead = !string.IsNullOrEmpty(this.serializerXmlNodeName);
                    if (canRead && xmlNode.NodeType == XmlNodeType.Element)
                    {
                        bool rightName = xmlNode.Name.Equals(this.serializerXmlNodeName);
                        if (rightName)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }


        #endregion

        #region ReadItemId

        protected static string _ReadAttributeValue(string attributeName, XmlNode xmlNode)
        {
            string result = null;
            if (attributeName != null && xmlNode != null)
            {
                // Returns null when either argument is null, when the name is empty or when the
                // node has no attribute by that name.
                bool canRead = !string.IsNullOrEmpty(attributeName);
                if (canRead)
                {
                    XmlAttributeCollection attributes = xmlNode.Attributes;
                    XmlAttribute attribute = attributes[attributeName];
                    if (attribute != null)
                    {
                        result = attribute.Value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the id from the xmlNode.
        /// </summary>
        /// <param name="xmlNode"> A <see cref="XmlNode" />.</param>
        /// <returns> a System.String. </returns>
        public virtual string ReadItemId(XmlNode xmlNode)
        {
            string result;
            lock (this.lockObject)
            {
                result = _ReadAttributeValue(this.itemXmlAttributeName, xmlNode);
            }
            return result;
        }
        #endregion

        #region CreateXmlSerializerElement
        protected System.Xml.XmlElement CreateXmlSerializerElement()
        {
            // Uses the same element name CanLoad accepts, so elements written this way are matched
            // again on load. Like the other helpers it creates a node owned by the context's
            // document without inserting it anywhere.
            return this.CreateXmlElement(this.SerializerXmlNodeName);
        }
        #endregion

        #region CreateXmlElement
        protected System.Xml.XmlElement CreateXmlElement(string name)
        {
            return this.Context.XmlDocument.CreateElement(name);
        }
        #endregion

        #region CreateXmlAttribute
        protected System.Xml.XmlAttribute CreateXmlAttribute(string name)
        {
            return this.Context.XmlDocument.CreateAttribute(name);
        }
        #endregion
    }
}
