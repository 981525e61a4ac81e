/*
 * Produces the file content for one group of the model. CreateNew finds the element at the path
 * stored at construction and treats it as a group. It then yields one FileContentElement per
 * parameter, each wrapping that parameter's "Value" attribute together with the group. Both
 * members lock on the lockObject inherited from ReferenceDescription.
 */
namespace ParametersManager.Descriptors.Loaders.File
{
    using System.Collections.Generic;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Files;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Parameters;

    internal sealed class GroupDescription : ReferenceDescription
    {
        private string fullPath;

        public GroupDescription(string groupPath)
        {
            lock (this.lockObject)
            {
                this.fullPath = groupPath;
            }
        }

        public override IEnumerable<FileContentElement> CreateNew(IModel model)
        {
            lock (this.lockObject)
            {
                // The element found at the path must be an IGroup, otherwise the cast below throws
                // InvalidCastException.
                IElement elementFromModel = model.GetChild(this.fullPath);

                List<FileContentElement> elements = new List<FileContentElement>();

                // Add Group parameters to collection.
                IGroup groupToWrite = (IGroup)elementFromModel;

                IAttribute attribute = null;
                FileContentElement fileContentElement = null;
                foreach (IParameter param in groupToWrite.GetParameters())
                {
                    attribute = param.GetAttribute("Value");
                    fileContentElement = new FileContentElement(attribute, groupToWrite, null);
                    elements.Add(fileContentElement);
                }

                return elements;
            }
        }
    }
}
