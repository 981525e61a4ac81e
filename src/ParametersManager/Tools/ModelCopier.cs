/*
 * Copies values from one configuration tree into another whose element names differ only by a
 * suffix. CopyConfiguration is the entry point: it copies the configuration's attributes, then its
 * parameters, then recurses into its sub configurations. For each element it finds the destination
 * by renaming the id with GetDestinationElementName. Values travel as strings through AsString and
 * ChangeFromString, for attributes and their properties alike, with the copier passed as sender.
 * SourceKeyword and DestinationKeyword must be set before copying.
 */
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Tools
{
    public sealed class ModelCopier
    {
        private const string _ErrorMsgCantFindAttributeProperty = "{0}-{1} : the property \"{2}\" can't be found in attribute \"{3}\".";
        private const string _FunctionNameCopyAttribute = "CopyAttribute";

        private const string _ErrorMsgCantFindParameterAttribute = "{0}-{1} : the attribute \"{2}\" can't be found in parameter \"{3}\".";
        private const string _FunctionNameCopyParameter = "CopyParameter";

        private const string _ErrorMsgCantFindConfigurationAttribute = "{0}-{1} : the attribute \"{2}\" can't be found in configuration \"{3}\".";
        private const string _FunctionNameCopyConfiguration = "CopyConfiguration";

        private const string _ErrorMsgCantFindConfigurationParameter = "{0}-{1} : the parameter \"{2}\" can't be found in configuration \"{3}\".";

        private const string _ErrorMsgCantFindConfigurationSubConfiguration = "{0}-{1} : the sub configuration \"{2}\" can't be found in configuration \"{3}\".";

        private string sourceKeyword;
        private string destinationKeyword;

        /// <summary>
        /// Suffix that marks an element as belonging to the copy source; it is written after an
        /// underscore.
        /// </summary>
        public string SourceKeyword
        {
            get { return this.sourceKeyword; }
            set { this.sourceKeyword = value; }
        }

        /// <summary>
        /// Suffix written in place of SourceKeyword in the destination names, also after an
        /// underscore.
        /// </summary>
        public string DestinationKeyword
        {
            get { return this.destinationKeyword; }
            set { this.destinationKeyword = value; }
        }

        /// <summary>
        /// Returns the name of the element (attribute, configuration or parameter)
        /// after copy.
        /// </summary>
        /// <param name="elementId"> The element name before copy.</param>
        private string GetDestinationElementName(string elementId)
        {
            // Names without the source suffix stay unchanged, so the destination must hold an
            // element with the identical name.
            string destinationElementName = elementId;

            // Check if the element is involated in the copy.
            string sourceIdMap = elementId;
            bool elementNameEndsWithTheCopySource = sourceIdMap.EndsWith("_" + this.SourceKeyword);

            if (elementNameEndsWithTheCopySource == true)
            {
                // Change the elements name replacing the _XX suffix.
                int elementNameRelevantLength = sourceIdMap.Length - this.SourceKeyword.Length - "_".Length;
                // Example: with SourceKeyword "A" and DestinationKeyword "B", id "Speed_A" keeps 7
                // - 1 - 1 = 5 characters, "Speed", giving "Speed_B". Only the final suffix is
                // replaced, so "A_A" becomes "A_B".
                destinationElementName = sourceIdMap.Substring(0, elementNameRelevantLength)
                    + "_" + this.DestinationKeyword;
            }

            return destinationElementName;
        }

        private void CopyProperty(IAttribute sourceProperty
            , IAttribute destinationProperty)
        {
            destinationProperty.ChangeFromString(this, sourceProperty.AsString());
        }

        private void CopyAttribute(IExtendedAttribute sourceAttribute
            , IExtendedAttribute destinationAttribute)
        {
            // The attribute value is copied before its properties, and each property is looked up
            // on the destination under its renamed id.
            destinationAttribute.ChangeFromString(this, sourceAttribute.AsString());

            // Copy any property of attribute (Min, Max, Step, etc...).
            foreach (IAttribute sourcePropertyAsIAttribute in sourceAttribute.GetProperties())
            {
                string destinationPropertyName = this.GetDestinationElementName(sourcePropertyAsIAttribute.Id);
                IAttribute destinationPropertyAsIAttribute = destinationAttribute.GetProperty(destinationPropertyName);

                this.CopyProperty(sourcePropertyAsIAttribute, destinationPropertyAsIAttribute);
            }
        }

        private void CopyParameter(IParameter sourceParameter
            , IParameter destinationParameter)
        {
            // Copy parameter attributes.
            var sourceAttributeDictionary = sourceParameter.GetAttributes();
            if (sourceAttributeDictionary != null)
            {
                foreach (var sourceAttributeDictionaryElement in sourceParameter.GetAttributes())
                {
                    IExtendedAttribute sourceAttribute = sourceAttributeDictionaryElement.Value;
                    // Entries whose key differs from the attribute's own id are skipped, so each
                    // attribute is copied only through the entry keyed by its id.
                    if (sourceAttributeDictionaryElement.Key == sourceAttribute.Id)
                    {
                        // Get Parameter attribute name after copy.
                        string destinationAttributeName = this.GetDestinationElementName(sourceAttribute.Id);
                        IExtendedAttribute destinationAttribute = destinationParameter.GetAttribute(destinationAttributeName);

                        this.CopyAttribute(sourceAttribute, destinationAttribute);
                    }
                }
            }
        }
 
        public void CopyConfiguration(IConfiguration sourceConfiguration, IConfiguration destinationConfiguration)
        {
            string destinationElementName;

            // Copy configuration attributes.
            var sourceAttributeDictionary = sourceConfiguration.GetAttributes();
            if (sourceAttributeDictionary != null)
            {
                foreach (var sourceAttributeDictionaryElement in sourceAttributeDictionary)
                {
                    IExtendedAttribute sourceAttribute = sourceAttributeDictionaryElement.Value;
                    // As with parameters, only the entry keyed by the attribute's own id is
                    // copied.
                    if (sourceAttributeDictionaryElement.Key == sourceAttribute.Id)
                    {
                        // Get Configuration attribute name after copy.
                        destinationElementName = this.GetDestinationElementName(sourceAttribute.Id);
                        IExtendedAttribute destinationAttribute = destinationConfiguration.GetAttribute(destinationElementName);

                        this.CopyAttribute(sourceAttribute, destinationAttribute);
                    }
                }
            }

            // Copy configuration parameters.
            foreach (IParameter sourceParameter in sourceConfiguration.GetParameters())
            {
                // Get Parameter name after copy.
                destinationElementName = this.GetDestinationElementName(sourceParameter.Id);
                // Each source parameter needs a counterpart under its renamed id in the
                // destination configuration.
                IParameter destinationParameter = destinationConfiguration.GetParameter(destinationElementName);

                this.CopyParameter(sourceParameter, destinationParameter);
            }

            // Copy configuration sub configurations.
            foreach (IConfiguration sourceSubConfiguration in sourceConfiguration.GetSubConfigurations())
            {
                // Get Sub Configuration name after copy.
                destinationElementName = this.GetDestinationElementName(sourceSubConfiguration.Id);
                // The recursion pairs each source sub configuration with the destination one of
                // the renamed name, to any depth of the tree.
                IConfiguration destinationSubConfiguration = destinationConfiguration.GetSubConfiguration(destinationElementName);

                this.CopyConfiguration(sourceSubConfiguration, destinationSubConfiguration);
            }
        }
    }
}
