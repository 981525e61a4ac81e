/*
 * Reads a Parameters XML element and builds a parameter descriptor for each Parameter or
 * TemplateParameter child, in the same way AttributesLoader handles attributes. Templates are
 * looked up and added through the template methods of the model descriptor, and plain parameters
 * through the other methods. A descriptor already known by its id is updated in place instead of
 * being added twice.
 */
using System;
using System.Xml;

using ParametersManager.Descriptors.Parameters;

namespace ParametersManager.Descriptors.Loaders
{
    internal sealed class ParametersLoader : Loader
    {
		#region internal class constants:

        public const string _LOADER_NAME = "Parameters";

        private const string _XML_PARAMETERS_NODE_NAME		= "Parameters";
		#endregion

		#region instance fields

		private readonly ParameterLoader parameterLoader;
        private readonly TemplateParameterLoader templateParameterLoader;
        #endregion
        
        /// <summary>
        /// Registers the plain and template child loaders, which FindMatchingRegisteredLoader needs
        /// in order to recognize their elements.
        /// </summary>
        public ParametersLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName  = _XML_PARAMETERS_NODE_NAME;

                parameterLoader = new ParameterLoader(myLoadingContext);
                templateParameterLoader = new TemplateParameterLoader(myLoadingContext);

                RegisterLoader(parameterLoader);
                RegisterLoader(templateParameterLoader);
            }
        }

        #region Protected class methods

        #region XML Parameters Datas:

        public void LoadParameters(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                if (xmlReader != null)
                {
                    // Nodes are only read when CanLoad accepts the reader's current position.
                    bool canLoad = CanLoad(xmlReader);
                    if (canLoad)
                    {
						LoadParametersDatas(xmlReader);
                    }
                }
            }
        }

		private void LoadParametersDatas(XmlReader xmlReader)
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
					// Dispatches on the matched loader's Name; names other than "Parameter" and
					// "TemplateParameter" reach default and are passed over.
					switch (localName)
					{
						case "Parameter":
						case "TemplateParameter":
							{
								bool isParameterTemplate			 = localName.Equals("TemplateParameter");
								String itemId = elementReader.ReadItemId(xmlReader);
								if (itemId != null)
								{
									// An id that is null or empty leaves the element unloaded.
									bool idOk = !string.IsNullOrEmpty(itemId);
									if (idOk)
									{
										ParameterDescriptor parameterDescriptor;
										if (!isParameterTemplate)
										{
											parameterDescriptor = (ParameterDescriptor)Context.ModelDescriptor.GetParameterDescriptor(itemId);
										}
										else
										{
											parameterDescriptor = Context.ModelDescriptor.GetTemplateParameterDescriptor(itemId);
										}
										// A descriptor found here sets isNewDescriptor to false,
										// so after loading it is not added a second time.
										if (parameterDescriptor != null)
										{
											isNewDescriptor = false;
										}
										XmlReader xmlSubTree = xmlReader.ReadSubtree();
										// Places the subtree reader on the start element before
										// the child loader reads it.
										result = xmlSubTree.Read();
										if (result)
										{
											if (!isParameterTemplate)
											{
												parameterDescriptor = parameterLoader.LoadParameter(parameterDescriptor, xmlSubTree);
											}
											else
											{
												parameterDescriptor = templateParameterLoader.LoadParameter(parameterDescriptor, xmlSubTree);
											}
										}
										// Closing the subtree puts the outer reader at the end of
										// this element, so the loop's next Read continues after
										// it.
										xmlSubTree.Close();
										if (isNewDescriptor)
										{
											if (!isParameterTemplate)
											{
												Context.ModelDescriptor.AddParameterDescriptor(parameterDescriptor);
											}
											else
											{
												Context.ModelDescriptor.AddTemplateParameterDescriptor(parameterDescriptor);
											}
										}
									}
								}
							}
							break;
						default:
							{ }
							break;
					}
				}
			}
		}
		#endregion

		#endregion
	}
}
