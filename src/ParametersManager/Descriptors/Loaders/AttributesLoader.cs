/*
 * Reads an Attributes XML element and turns each Attribute or TemplateAttribute child into a
 * descriptor in the model descriptor of the loading context. The constructor registers one child
 * loader for each kind. LoadAttributes checks the reader with CanLoad and then walks the nodes.
 * For each matched element it lets the matching child loader parse a subtree, and it adds the
 * descriptor only when none with that id existed.
 */
using System;
using System.Xml;

using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Loaders
{
    internal sealed class AttributesLoader : Loader
    {
		#region internal class constants:

        public const string _LOADER_NAME = "Attributes";

        private const string _XML_ATTRIBUTES_NODE_NAME = "Attributes";
		#endregion

		#region instance fields

        private readonly AttributeLoader attributeLoader;
        private readonly TemplateAttributeLoader templateAttributeLoader;
        #endregion
        
        /// <summary>
        /// Both child loaders must be registered here, because FindMatchingRegisteredLoader only
        /// matches elements of registered loaders.
        /// </summary>
        public AttributesLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName  = _XML_ATTRIBUTES_NODE_NAME;

                attributeLoader = new AttributeLoader(myLoadingContext);
                templateAttributeLoader = new TemplateAttributeLoader(myLoadingContext);

                RegisterLoader(attributeLoader);
                RegisterLoader(templateAttributeLoader);

            }
        }

        #region Protected class methods

        #region XML Attributes Datas:

        public void LoadAttributes(XmlReader xmlReader)
        {
			lock (lockObject)
			{
				// A null reader is ignored rather than reported as an error.
				if (xmlReader != null)
				{
					bool canLoad = CanLoad(xmlReader);
					if (canLoad)
					{
						LoadAttributesDatas(xmlReader);
					}
				}
			}
        }

        private void LoadAttributesDatas(XmlReader xmlReader)
        {
            for (bool result = xmlReader.Read();
                    result;
                    result = xmlReader.Read())
            {
                Loader elementReader = FindMatchingRegisteredLoader(xmlReader);
                if (elementReader != null)
                {
					bool isNewDescriptor = true;
                    string localName = elementReader.Name;
                    // Only matched loaders named "Attribute" or "TemplateAttribute" are handled;
                    // any other name falls to default and its element is skipped.
                    switch (localName)
                    {
                        case "Attribute":
                        case "TemplateAttribute":
                            {
                                bool isAttributeTemplate			 = localName.Equals("TemplateAttribute");
								String itemId = elementReader.ReadItemId(xmlReader);
								if (itemId != null)
								{
									// Items with a null or empty id are skipped without being
									// loaded.
									bool idOk = !string.IsNullOrEmpty(itemId);
									if (idOk)
									{
										AttributeDescriptor attributeDescriptor;
										if (!isAttributeTemplate)
										{
											attributeDescriptor = (AttributeDescriptor)Context.ModelDescriptor.GetAttributeDescriptor(itemId);
										}
										else
										{
											attributeDescriptor = Context.ModelDescriptor.GetTemplateAttributeDescriptor(itemId);
										}
										// An existing descriptor is handed to the child loader to
										// be filled in and is not added again; for a new id the
										// loader receives null.
										if (attributeDescriptor != null)
										{
											isNewDescriptor = false;
										}
										// The subtree reader keeps the child loader inside this
										// element, and its first Read places it on the element
										// itself.
										XmlReader xmlSubTree = xmlReader.ReadSubtree();
										result = xmlSubTree.Read();
										if (result)
										{
											if (!isAttributeTemplate)
											{
												attributeDescriptor = attributeLoader.LoadAttribute(attributeDescriptor, xmlSubTree);
											}
											else
											{
												attributeDescriptor = templateAttributeLoader.LoadAttribute(attributeDescriptor, xmlSubTree);
											}
										}
										// Closing the subtree reader leaves the outer reader on
										// the element's end, so the next outer Read moves on past
										// this element.
										xmlSubTree.Close();
										if (isNewDescriptor)
										{
											if (!isAttributeTemplate)
											{
												Context.ModelDescriptor.AddAttributeDescriptor(attributeDescriptor);
											}
											else
											{
												Context.ModelDescriptor.AddTemplateAttributeDescriptor(attributeDescriptor);
											}
										}
									}
								}
                            }
                            break;
                        default:
                            {
                            }
                            break;
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
