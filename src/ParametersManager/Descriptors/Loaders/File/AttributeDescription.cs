using System.Collections.Generic;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;

namespace ParametersManager.Descriptors.Loaders.File
{
    /// <summary>
    /// Class holding the reference description of an attribute.
    /// </summary>
    sealed class AttributeDescription : ReferenceDescription
    {
        /// <summary>
        /// Full path to the attribute.
        /// </summary>
        private string fullPath;

        /// <summary>
        /// Constructor of the attribute description class.
        /// </summary>
        /// <param name="attributePath">Relative path to the attribute in parameters manager model.</param>
        public AttributeDescription(string attributePath)
        {
            lock (lockObject)
            {
                fullPath = attributePath;
            }
        }

        /// <summary>
        /// Create new element with the current description.
        /// </summary>
        /// <param name="model">Values model containing creation environement information.</param>
        /// <returns>List of element created.</returns>
        public override IEnumerable<FileContentElement> CreateNew(IModel model)
        {
            lock (lockObject)
            {
                // The path is resolved against the model each call; a missing or non-attribute
                // element makes the cast throw or wraps null.
                Valorizations.IElement attribute = model.GetChild(fullPath);
                IAttribute modelAttribute = (IAttribute) attribute;
                FileContentElement fileAttribute = new FileContentElement(modelAttribute, null, null);
                List<FileContentElement> result = new List<FileContentElement>();
                result.Add(fileAttribute);
                return result;
            }
        }
    }
}
